/*
 * Checks Menu panels that ScenePanels builds and attaches to the loaded Menu. One test reads the
 * achievement frame's BQ label before and after earning BallCrash in a real round. The other reads
 * the no-ad test panel's stars, button text and owned state. Both read UI through fixed child
 * indices, so they depend on the order in which ScenePanels adds children.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PanelTests : Fresh
    {
        const float Dt = 1f / 30;

        static string Label(AchivementFrame frame, string entry)
        {
            // Child 2 of an entry is its Label, after Icon and Stars.
            return frame.transform.Find(entry).GetChild(2).GetComponent<Text>().text;
        }

        [Fact]
        public void AchivementLevelStartedFromItsEntryAddsItsStarToTheBrainScoreShown()
        {
            MenuMain menu = ScenePanels.LoadMenu();
            AchivementFrame frame = ScenePanels.Achivements(menu, "BQ", "BallCrash");
            menu.OnClickAchivement();
            Engine.Step(Dt);
            Assert.EndsWith("0/120</size>", Label(frame, "BQ"));

            // Starting from the BallCrash entry plays that level in the Game scene. There the ball
            // crash on the right stage earns it, and back at Menu the frame is built again for the
            // newly loaded scene.
            frame.transform.Find("BallCrash").GetComponent<AchivementButton>().OnClick();
            frame.OnClickStart();
            Engine.Run(62);
            GameScene.CrashBall(GameMain.inst.rightStageGO);
            Engine.Run(1);
            GameMain.inst.OnClickMenu();
            Engine.Step(Dt);
            frame = ScenePanels.Achivements(MenuMain.inst, "BQ", "BallCrash");
            MenuMain.inst.OnClickAchivement();

            // CurrentLevel holds the achievement's type number, which ties the round to BallCrash.
            Assert.Equal((int)AchivementType.BallCrash, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.EndsWith("1/120</size>", Label(frame, "BQ"));
        }

        static bool[] Stars(BuyNoAdTest panel)
        {
            bool[] full = new bool[3];
            for (int j = 0; j < 3; j++)
                full[j] = panel.level.GetChild(1).GetChild(j).GetComponent<Image>().sprite == panel.starSprite;
            return full;
        }

        [Fact]
        public void NoAdTestPanelShowsTheTestsStarsThenOffersNoAdThenShowsItOwned()
        {
            PlayerPrefs.SetInt("BuyNoAdTestStar", 2);
            PlayerPrefs.SetInt("BuyNoAdTestRecord", 250);
            MenuMain menu = ScenePanels.LoadMenu();
            BuyNoAdTest panel = ScenePanels.NoAdTest();
            Assert.Equal("Start", panel.buttonText.text);
            Assert.Equal(new[] { true, true, false }, Stars(panel));
            Assert.Equal("<size=4>Best:</size> 250", panel.level.GetChild(2).GetComponent<Text>().text);

            PlayerPrefs.SetInt("BuyNoAdTestStar", 3);
            // Turning the panel off and on reruns its OnEnable, so it rereads the star count, now
            // 3.
            panel.gameObject.SetActive(false);
            panel.gameObject.SetActive(true);
            Assert.Equal("Take it", panel.buttonText.text);
            Assert.NotNull(GameObject.Find("BuyNoAdText"));

            // With three stars, OnClickNoAdTest grants No Ads. After that the panel disables its
            // button, shows the owned text and removes the hint.
            menu.OnClickNoAdTest();
            Engine.Step(Dt);

            Assert.False(panel.button.GetComponent<Button>().interactable);
            Assert.Equal("You already have No Ads.", panel.desc.text);
            Assert.Null(GameObject.Find("BuyNoAdText"));
        }
    }
}
