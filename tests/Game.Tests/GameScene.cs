using System;
using System.IO;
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

        /// <summary>
        /// Plays a free-mode round of the given stages through GameMain, as FreeLevelSelectMenu starts one
        /// (its level file, then the Game scene), on the stage prefabs that the game ships.
        /// </summary>
        public static GameMain Play(string left, string right = "StageEmpty", int diffcult = 0, string layout = "Normal")
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "TempLevel.xml"),
                "<Root><FreeLevel left=\"" + left + "\" right=\"" + right + "\" leftDiffcult=\"" + diffcult + "\" rightDiffcult=\"" + diffcult
                + "\" time=\"60\" layout=\"" + layout + "\"/></Root>");
            return Load(LevelMode.Free, 0);
        }

        /// <summary>The stage prefab that Resources gives for a stage name, for a test to set a value that its rule needs.</summary>
        public static T Prefab<T>() where T : Component
        {
            return ((GameObject)Resources.Load("Stage/" + typeof(T).Name)).GetComponent<T>();
        }

        /// <summary>The ball of a StageBallDrop hits its Trap bound, as the physics engine would report.</summary>
        public static void CrashBall(GameObject stageGO)
        {
            Engine.Collide(stageGO.GetComponentInChildren<BallDrop>().gameObject, stageGO.GetComponent<StageBallDrop>().boundTop);
        }
    }
}
