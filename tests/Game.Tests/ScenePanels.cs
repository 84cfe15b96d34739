using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// The scenes as the player registers them, and the panels that only a scene would hold (tiers, layout toggles,
    /// stage buttons, achievement entries, star rows). A panel is built as the scene holds it, inside an inactive
    /// holder that is then activated, so that its Awake, OnEnable and Start run as when the scene loads.
    /// </summary>
    public static class ScenePanels
    {
        /// <summary>The free-mode scene as player/Program.cs registers it; its root panels are blank (no tiers, toggles or stage buttons).</summary>
        public static void LoadFree()
        {
            Engine.RegisterScene("FreeSelect", typeof(FreeSelectMain), typeof(FreeLevelShowMenu), typeof(FreeLevelSelectMenu), typeof(FreeStageSelectMenu), typeof(SoundCtrl));
            Engine.RegisterScene("Game", typeof(GameMain), typeof(SoundCtrl));
            Engine.LoadScene("FreeSelect");
        }

        public static MenuMain LoadMenu()
        {
            Engine.RegisterScene("Menu", typeof(MenuMain), typeof(SoundCtrl));
            Engine.RegisterScene("Game", typeof(GameMain), typeof(SoundCtrl));
            Engine.LoadScene("Menu");
            Engine.Step(1f / 30);
            return MenuMain.inst;
        }

        /// <summary>Five tiers of three quests (star off, star on, label), and a select button per tier.</summary>
        public static FreeLevelShowMenu Tiers()
        {
            GameObject canvas = Holder();
            FreeLevelShowMenu menu = Add(canvas, "FreeLevelMenu").AddComponent<FreeLevelShowMenu>();
            menu.Levels = new Transform[5];
            menu.levelSelectButtons = new FreeLevelSelectButton[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject tier = Add(menu.gameObject, "Level" + i, typeof(Image));
                for (int q = 0; q < 3; q++)
                {
                    GameObject quest = Add(tier, "Quest" + q, typeof(FreeLevelQuest));
                    Add(quest, "StarOff", typeof(Image));
                    Add(quest, "StarOn", typeof(Image));
                    Label(quest, "Text").text = "<color=#_S_>Quest</color>";
                }
                menu.Levels[i] = tier.transform;
                GameObject button = Add(menu.gameObject, "LevelButton" + i, typeof(Image), typeof(FreeLevelSelectButton));
                Label(button, "Text");
                menu.levelSelectButtons[i] = button.GetComponent<FreeLevelSelectButton>();
                menu.levelSelectButtons[i].menu = menu;
                menu.levelSelectButtons[i].levelIdx = i;
            }
            canvas.SetActive(true);
            return menu;
        }

        /// <summary>
        /// The start panel: both sides (difficulty slider wired to OnDiffcultChanged), the six layout toggles in their group
        /// (wired to OnSelectChanged), and the stage select menu with its button prefab, hidden after its first wake as
        /// FreeSelectMain.Awake leaves it.
        /// </summary>
        public static FreeLevelSelectMenu Select()
        {
            GameObject canvas = Holder();
            FreeLevelSelectMenu menu = Add(canvas, "FreeLevelSelectMenu").AddComponent<FreeLevelSelectMenu>();
            menu.loading = Add(menu.gameObject, "Loading");
            FreeStageSelectMenu stages = Add(canvas, "StageSelectMenu").AddComponent<FreeStageSelectMenu>();
            stages.frame = Add(stages.gameObject, "Frame").AddComponent<FreeStageSelectFrame>();
            stages.frame.buttonType = Prefabs.Blank(typeof(FreeStageButton));
            stages.frame.selectStageNameText = Label(stages.gameObject, "Name");
            stages.frame.selectStageLevelText = Label(stages.gameObject, "Level");
            stages.frame.okButton = Add(stages.gameObject, "OK");
            menu.left = Side(menu, stages, true);
            menu.right = Side(menu, stages, false);

            FreeLevelLayout layout = Add(menu.gameObject, "Layout", typeof(ToggleGroup), typeof(FreeLevelLayout)).GetComponent<FreeLevelLayout>();
            layout.LayoutDiffcultText = Label(layout.gameObject, "LayoutText");
            layout.layoutToggles = new Toggle[6];
            for (int i = 0; i < 6; i++)
            {
                GameObject go = Add(layout.gameObject, "L" + i, typeof(Image), typeof(Toggle), typeof(FreeLevelLayoutToggle));
                Add(go, "Background", typeof(Image));
                Label(go, "Label");
                Toggle toggle = go.GetComponent<Toggle>();
                toggle.group = layout.GetComponent<ToggleGroup>();
                toggle.onValueChanged.AddListener(go.GetComponent<FreeLevelLayoutToggle>().OnSelectChanged);
                toggle.onValueChanged.AddListener(on => layout.OnSelectChanged());
                layout.layoutToggles[i] = toggle;
            }
            menu.layout = layout;
            canvas.SetActive(true);
            stages.gameObject.SetActive(false);
            return menu;
        }

        static FreeLevelSideSetting Side(FreeLevelSelectMenu menu, FreeStageSelectMenu stages, bool leftOrRight)
        {
            FreeLevelSideSetting side = Add(menu.gameObject, leftOrRight ? "Left" : "Right").AddComponent<FreeLevelSideSetting>();
            side.diffcultSlider = Add(side.gameObject, "Slider").AddComponent<Slider>();
            side.diffcultSlider.maxValue = 7;
            side.diffcultSlider.wholeNumbers = true;
            side.diffcultSlider.onValueChanged.AddListener(v => side.OnDiffcultChanged());
            side.diffcultText = Label(side.gameObject, "Diffcult");
            side.stageName = Label(side.gameObject, "StageName");
            side.stageLevel = Label(side.gameObject, "StageLevel");
            side.stageSelectMenu = stages;
            side.levelSelectMenu = menu;
            side.leftOrRight = leftOrRight;
            return side;
        }

        /// <summary>
        /// The Menu's achievement panel, hidden until MenuMain.OnClickAchivement opens it: one entry per name (icon with its
        /// unlocked and locked images, stars, label), each with its AchivementButton.
        /// </summary>
        public static AchivementFrame Achivements(MenuMain main, params string[] entries)
        {
            GameObject canvas = Holder();
            AchivementFrame frame = Add(canvas, "AchivementFrame").AddComponent<AchivementFrame>();
            frame.dateText = Label(canvas, "Date");
            frame.descText = Label(canvas, "Desc");
            frame.unlockText = Label(canvas, "UnlockText");
            frame.unlockImage = Add(canvas, "UnlockImage").AddComponent<Image>();
            frame.loading = Add(canvas, "Loading");
            foreach (string name in entries)
            {
                GameObject entry = Add(frame.gameObject, name, typeof(Image), typeof(AchivementButton));
                GameObject icon = Add(entry, "Icon", typeof(Image));
                Add(icon, "Unlocked", typeof(Image));
                Add(icon, "Locked", typeof(Image));
                Add(entry, "Stars");
                Label(entry, "Label");
            }
            main.achivementMenu = canvas;
            main.achivementFrame = frame;
            return frame;
        }

        /// <summary>The Menu's no-ad test panel (button, texts, the level's frame, three stars and best score) and its fading hint.</summary>
        public static BuyNoAdTest NoAdTest()
        {
            GameObject canvas = Holder();
            BuyNoAdTest panel = Add(canvas, "BuyNoAdTest").AddComponent<BuyNoAdTest>();
            panel.button = Add(canvas, "Button", typeof(Button));
            panel.buttonText = Label(panel.button, "Text");
            panel.desc = Label(canvas, "Desc");
            GameObject level = Add(canvas, "Level");
            Add(level, "Frame", typeof(Image));
            GameObject stars = Add(level, "Stars");
            for (int j = 0; j < 3; j++)
                Add(stars, "Star" + j, typeof(Image));
            Label(level, "Best");
            panel.level = level.transform;
            panel.starSprite = Resources.Load<Sprite>("UI/Star");
            panel.starSpriteEmpty = Resources.Load<Sprite>("UI/StarEmpty");
            GameObject hint = Add(canvas, "BuyNoAdText", typeof(Text));
            Add(hint, "Arrow", typeof(Image));
            hint.AddComponent<BuyNoAdText>();
            canvas.SetActive(true);
            return panel;
        }

        static GameObject Holder()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.SetActive(false);
            return canvas;
        }

        static GameObject Add(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        static Text Label(GameObject parent, string name)
        {
            return Add(parent, name, typeof(Text)).GetComponent<Text>();
        }
    }
}
