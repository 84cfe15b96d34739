using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One half of the screen: a mini-game that GameMain creates, starts, stops and respawns.
/// </summary>
public interface IStage
{
    IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer);
    void StartGame();
    void StopGame();
    void Respawn();
    bool IsStart();
    bool IsOver();
    GameTimer GetTimer();
    InputCtrlMode GetInputCtrlMode();
}
