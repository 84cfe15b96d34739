/*
 * A do-nothing IStage. It never reports started or over, keeps only the timer given to Init so
 * GetTimer can return it, and hands back a default InputCtrlMode.
 */
using UnityEngine;

public class StageEmpty : MonoBehaviour, IStage {
  GameTimer gameTimer;

  public void Respawn() {
  }

  public bool IsStart() {
    return false;
  }
  public bool IsOver() {
    return false;
  }
  public GameTimer GetTimer() {
    return gameTimer;
  }

  public IStage Init(bool leftOrRight, UnityEngine.Camera ca, UnityEngine.UI.Text topText, UnityEngine.UI.Text bottomText, int diffcult, GameTimer timer) {
    this.gameTimer = timer;
    return this;
  }

  public InputCtrlMode GetInputCtrlMode() {
    InputCtrlMode mode = new InputCtrlMode();
    return mode;
  }

  public void StartGame() {
  }
  public void StopGame() {
  }

  void Update () {
  }
}
