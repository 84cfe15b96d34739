/*
 * Checks the on-screen debug and error log panels and the channel-gated special button. Each test
 * registers both scenes with the panel components bound to objects named DebugMsg and ErrorMsg and
 * starts at the menu. It then logs lines and reads a panel's text after one more frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LogPanelTests : Fresh
    {
        /// <summary>Registers the two scenes as the player does and starts at the menu.</summary>
        static void StartMenu()
        {
            // The names paired with the panel components are the ones PanelText later passes to
            // GameObject.Find.
            Engine.RegisterScene("Menu", typeof(MenuMain), typeof(SoundCtrl), (typeof(AlralioDebugMsg), "DebugMsg"), (typeof(AlralioErrorMsg), "ErrorMsg"), typeof(DianXinSpecialButton));
            Engine.RegisterScene("Game", typeof(GameMain), typeof(SoundCtrl), (typeof(AlralioDebugMsg), "DebugMsg"), (typeof(AlralioErrorMsg), "ErrorMsg"), typeof(DianXinSpecialButton));
            Engine.LoadScene("Menu");
            Engine.Step(1f / 30);
        }

        static string PanelText(string name)
        {
            // Steps a frame before reading, which gives the panel a frame to take in the lines
            // logged since the last step.
            Engine.Step(1f / 30);
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void DebugPanelListsAlralioDebugLines()
        {
            StartMenu();
            AlralioDebug.Log("debug line");

            Assert.Contains("debug line", PanelText("DebugMsg"));
        }

        [Fact]
        public void ErrorPanelListsErrorsInRedAndWarningsInYellowButNotPlainLines()
        {
            StartMenu();
            Debug.LogError("an error");
            Debug.LogWarning("a warning");
            Debug.Log("a plain line");

            string text = PanelText("ErrorMsg");
            Assert.Contains("<color=#FF0000FF>an error</color>", text);
            Assert.Contains("<color=#FFEB04FF>a warning</color>", text);
            Assert.DoesNotContain("a plain line", text);
        }

        [Fact]
        public void SpecialButtonsAreHiddenUnlessTheChannelIsDianXin3Wang()
        {
            StartMenu();
            // The default channel is checked first, so the hidden case runs under AndroidDefault.
            // The switch to DianXin3Wang is then seen in the Game scene that OnClickLevel loads.
            Assert.Equal("AndroidDefault", AlralioAppTool.cfg.chlName);
            Assert.Null(GameObject.Find("DianXinSpecialButton"));

            AlralioAppTool.cfg.chlName = "DianXin3Wang";
            MenuMain.inst.OnClickLevel(1);
            Engine.Step(1f / 30);
            Assert.Equal("Game", Engine.sceneName);
            Assert.NotNull(GameObject.Find("DianXinSpecialButton"));
        }
    }
}
