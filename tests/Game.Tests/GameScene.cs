using System;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The Game scene as the player registers it, loaded with the mode and level that the menus would set.
    /// </summary>
    public static class GameScene
    {
        public static GameMain Load(LevelMode mode, int level)
        {
            PlayerPrefs.SetInt("LevelMode", (int)mode);
            PlayerPrefs.SetInt("CurrentLevel", level);
            Engine.RegisterScene("Game", typeof(GameMain), typeof(SoundCtrl));
            Engine.RegisterScene("Menu");
            Engine.LoadScene("Game");
            Engine.Step(1f / 30);
            return GameMain.inst;
        }

        /// <summary>The prefab values that level 1's stages need: StagePingPong's blocks; StageBallDrop's one ball and its top bound tagged Trap.</summary>
        public static void SetUpBallDrop()
        {
            ((GameObject)Resources.Load("Stage/StagePingPong")).GetComponent<StagePingPong>().blocks = new[] { Prefabs.Blank(typeof(Quad)) };
            StageBallDrop stage = ((GameObject)Resources.Load("Stage/StageBallDrop")).GetComponent<StageBallDrop>();
            stage.ballCount = 1;
            stage.ballTypes = new[] { Prefabs.Blank(typeof(BallDrop)) };
            stage.boundTop.tag = "Trap";
        }

        /// <summary>The ball of a StageBallDrop hits its Trap bound, as the physics engine would report.</summary>
        public static void CrashBall(GameObject stageGO)
        {
            Engine.Collide(stageGO.GetComponentInChildren<BallDrop>().gameObject, stageGO.GetComponent<StageBallDrop>().boundTop);
        }
    }
}
