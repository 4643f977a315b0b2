// The host's scenes: each builder makes the objects that the game's Unity scene holds, with the
// project's components wired as the scene wires them. Art and clips are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Registers the scenes in build order.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("LevelSelect", LevelSelect);
        // Level1 gets two pairs, four cards; Level2 gets three pairs, six cards.
        Engine.RegisterScene("Level1", () => Level(1, 2));
        Engine.RegisterScene("Level2", () => Level(2, 3));
        Engine.RegisterScene("Gallery", Gallery);
        Engine.RegisterScene("Samples", Samples);
    }

    private static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        // SetParent with false keeps the local position, rotation and scale as they are, and a
        // null parent leaves the object a root; deactivation comes after parenting, so active
        // false hides the object and any children added later.
        GameObject node = new GameObject(name);
        node.transform.SetParent(parent, false);
        node.SetActive(active);
        return node;
    }

    /// <summary>
    /// Adds a component and sets its fields by name, as the scene file does.
    /// </summary>
    private static T Add<T>(GameObject node, params (string field, object value)[] fields) where T : Component
    {
        // Fields are set one by one in the order given, after the component has been added.
        T component = node.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Engine.SetField(component, field, value);
        }
        return component;
    }

    private static GameObject Image(string name, Transform parent, string sprite)
    {
        // Returns the GameObject, not the Image, so callers that need the component fetch it
        // again.
        return Add<Image>(Node(name, parent), ("sprite", new Sprite(sprite))).gameObject;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        return Add<TextMeshProUGUI>(Node(name, parent), ("text", text));
    }

    private static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        // The Image goes on the button's own object; a listener is added only when one is given,
        // and most callers add their own afterwards.
        GameObject node = Node(name, parent);
        node.AddComponent<Image>();
        Button button = node.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    private static Button Loader(string name, Transform parent, string scene)
    {
        Button button = Button(name, parent);
        // The scene name goes into a SceneLoaderByName on the same object, and that component's
        // LoadScene becomes the click listener.
        button.onClick.AddListener(Add<SceneLoaderByName>(button.gameObject, ("sceneName", scene)).LoadScene);
        return button;
    }

    private static Slider Slider(string name, Transform parent, float min, float max, bool wholeNumbers = false)
    {
        // The bounds are set before wholeNumbers, in the order listed.
        return Add<Slider>(Node(name, parent), ("minValue", min), ("maxValue", max), ("wholeNumbers", wholeNumbers));
    }

    private static GameObject Canvas()
    {
        GameObject canvas = Node("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        return canvas;
    }

    private static void MainMenu()
    {
        // SaveManager is the first root object built in the main menu, before any component that
        // uses saves.
        Add<SaveManager>(Node("SaveManager"));
        GameObject audio = Node("GlobalAudio");
        AudioSource music = Add<AudioSource>(Node("Music", audio.transform), ("clip", new AudioClip("menu-music")), ("loop", true));
        music.gameObject.AddComponent<CheckMusicVolume>();
        AudioSource sfx = Node("SFX", audio.transform).AddComponent<AudioSource>();
        sfx.gameObject.AddComponent<CheckSFXVolume>();
        // The controller sits on the parent of both sources; if a later main menu builds another,
        // that copy's Awake destroys its whole GlobalAudio object with both children, and the
        // first copy, kept by DontDestroyOnLoad, remains.
        Add<GlobalAudioController>(audio, ("musicSource", music), ("sfxSource", sfx));
        // Play On Awake
        music.Play();

        GameObject canvas = Canvas();
        Transform c = canvas.transform;
        // The background Image gets no sprite of its own; BackgroundImageManager beside it is
        // given both the male and the female sprite.
        Add<BackgroundImageManager>(Add<Image>(Node("Background", c)).gameObject,
            ("maleImage", new Sprite("background-male")), ("femaleImage", new Sprite("background-female")));
        // The title text also carries a ColorChanger.
        Text("Title", c, "Memory Match").gameObject.AddComponent<ColorChanger>();

        GameObject main = Node("MainPanel", c);
        GameObject settings = Node("SettingsPanel", c, false);
        // PanelManager sits on the canvas and holds both panels; the settings panel starts
        // inactive, so only the main panel shows at first.
        PanelManager panels = Add<PanelManager>(canvas, ("allPanels", new[] { main, settings }));
        Transform m = main.transform;
        Loader("PlayButton", m, "LevelSelect");
        Loader("GalleryButton", m, "Gallery");
        Loader("SamplesButton", m, "Samples");
        // The lambda captures panels and settings; BackButton at the end does the same with main,
        // so these two buttons switch between the panels.
        Button("SettingsButton", m, () => panels.ShowPanel(settings));

        GameObject credits = Node("CreditsPanel", c, false);
        Text("CreditsText", credits.transform, "A memory card game");
        Button creditsButton = Button("CreditsButton", m);
        // ObjectUnhider gets the inactive credits panel and CloseCreditsButton, which is built
        // inside the argument list as a child of that panel.
        creditsButton.onClick.AddListener(Add<ObjectUnhider>(creditsButton.gameObject, ("objectToUnhide", credits),
            ("buttonsToHideOn", new[] { Button("CloseCreditsButton", credits.transform) })).UnhideObject);

        GameObject info = Node("InfoPopup", c, false);
        Text("InfoText", info.transform, "Flip two cards to find a pair before the time runs out.");
        Button infoButton = Button("InfoButton", m);
        // PopupController sits on InfoButton; ShowPopup is InfoButton's listener and HidePopup is
        // wired to the close button inside the inactive popup.
        PopupController popup = Add<PopupController>(infoButton.gameObject, ("popupPanel", info));
        infoButton.onClick.AddListener(popup.ShowPopup);
        Button("ClosePopupButton", info.transform, popup.HidePopup);

        Button tutorialButton = Button("TutorialButton", m);
        GameObject tutorial = Text("TutorialText", m, "Match every pair. A second match in a row adds time.").gameObject;
        // The tutorial text is a sibling of its button on the main panel and starts hidden;
        // TutorialToggle is given both.
        tutorial.SetActive(false);
        Add<TutorialToggle>(tutorialButton.gameObject, ("tutorialButton", tutorialButton), ("textBox", tutorial));
        Button save = Button("SaveButton", m);
        // SaveGameManager and QuitGame get no fields; only their click methods are wired.
        save.onClick.AddListener(save.gameObject.AddComponent<SaveGameManager>().OnSaveButtonClick);
        Button quit = Button("QuitButton", m);
        quit.onClick.AddListener(quit.gameObject.AddComponent<QuitGame>().ExitGame);

        Transform s = settings.transform;
        // BrightnessManager has its own root object, while its 0 to 1 slider sits in the settings
        // panel; ResetBrightnessButton calls it directly.
        BrightnessManager brightness = Add<BrightnessManager>(Node("Brightness"), ("brightnessSlider", Slider("BrightnessSlider", s, 0f, 1f)));
        Button("ResetBrightnessButton", s, brightness.ResetBrightness);
        // With whole numbers on, the difficulty slider can hold only 0, 1 and 2; DifficultyText
        // starts empty.
        Add<DifficultyManager>(canvas, ("difficultySlider", Slider("DifficultySlider", s, 0f, 2f, true)), ("difficultyText", Text("DifficultyText", s, "")));
        // The canvas also carries PanelManager, DifficultyManager and later FullscreenToggle; all
        // four sliders given here run from 0 to 1.
        UISettingsManager ui = Add<UISettingsManager>(canvas, ("musicSlider", Slider("MusicSlider", s, 0f, 1f)),
            ("sensitivityXSlider", Slider("SensitivityXSlider", s, 0f, 1f)), ("sensitivityYSlider", Slider("SensitivityYSlider", s, 0f, 1f)),
            ("smoothingSlider", Slider("SmoothingSlider", s, 0f, 1f)));
        // Each entry pairs a button name with its listener; the buttons are built under the
        // settings panel in list order below.
        var uiButtons = new List<(string, UnityAction)>
        {
            ("ToggleHUDButton", ui.ToggleHUD), ("ToggleMobileSFXButton", ui.ToggleMobileSFX), ("ToggleMobileMusicButton", ui.ToggleMobileMusic),
            ("ToggleTooltipsButton", ui.ToggleTooltips), ("NormalDifficultyButton", ui.SetNormalDifficulty), ("HardcoreDifficultyButton", ui.SetHardcoreDifficulty),
            ("ToggleInvertYButton", ui.ToggleInvertY), ("ToggleMotionBlurButton", ui.ToggleMotionBlur),
            ("ToggleAmbientOcclusionButton", ui.ToggleAmbientOcclusion), ("ToggleCameraEffectsButton", ui.ToggleCameraEffects)
        };
        for (int level = 0; level <= 2; level++)
        {
            // quality is copied inside the loop because the lambdas would otherwise share level,
            // which is 3 once the loop ends; with the copy, Shadows0Button passes 0 and
            // Shadows2Button passes 2.
            int quality = level;
            uiButtons.Add(($"Shadows{quality}Button", () => ui.SetShadowsQuality(quality)));
            uiButtons.Add(($"MobileShadows{quality}Button", () => ui.SetMobileShadowsQuality(quality)));
            uiButtons.Add(($"Textures{quality}Button", () => ui.SetTextureQuality(quality)));
        }
        // The ten toggles come first, then for each quality from 0 to 2 a Shadows, a MobileShadows
        // and a Textures button: nineteen buttons in all.
        foreach ((string name, UnityAction onClick) in uiButtons)
        {
            Button(name, s, onClick);
        }
        // FullscreenToggle gets two buttons that have no listeners of their own.
        Add<FullscreenToggle>(canvas, ("fullscreenButton", Button("FullscreenButton", s)), ("windowedButton", Button("WindowedButton", s)));
        // MaleButton and FemaleButton are bare objects whose GenderPreferenceButton differs only
        // in isMale.
        Add<GenderPreferenceButton>(Node("MaleButton", s), ("isMale", true));
        Add<GenderPreferenceButton>(Node("FemaleButton", s), ("isMale", false));
        Button reset = Button("ResetButton", s);
        // ResetProgress is given the button it sits on rather than being wired as a click
        // listener.
        Add<ResetProgress>(reset.gameObject, ("resetButton", reset));
        Button("BackButton", s, () => panels.ShowPanel(main));
    }

    private static void LevelSelect()
    {
        Transform c = Canvas().transform;
        // Level 1 has no lock overlay.
        Button level1 = LevelButton(c, 1, null);
        // Level2Button is built first so its lock image can be its child; LevelButton then reuses
        // that button instead of building another.
        Button level2 = Button("Level2Button", c);
        GameObject lock2 = Image("Level2Lock", level2.transform, "lock");
        LevelButton(c, 2, lock2, level2);
        // LevelSelectManager gets both buttons but only one lock overlay, Level2Lock.
        Add<LevelSelectManager>(c.gameObject, ("levelButtons", new[] { level1, level2 }), ("lockOverlays", new[] { lock2 }));
        Loader("BackButton", c, "MainMenu");
    }

    private static Button LevelButton(Transform parent, int id, GameObject lockOverlay, Button button = null)
    {
        // A button is built only when none is passed in.
        button ??= Button($"Level{id}Button", parent);
        // The scene name Level{id} matches the names registered above; lockSprite receives the
        // overlay object, which is null for level 1.
        button.onClick.AddListener(Add<LevelButton>(button.gameObject, ("levelId", id), ("levelSceneName", $"Level{id}"),
            ("lockSprite", lockOverlay), ("levelButton", button)).LoadLevel);
        return button;
    }

    /// <summary>
    /// Level id with the given number of pairs: cards Card1A, Card1B, Card2A, ...
    /// </summary>
    public static void Level(int id, int pairs)
    {
        // The inactive Prefabs root keeps the TimeChange text out of sight; GameManager gets it as
        // timeChangePrefab.
        GameObject prefabs = Node("Prefabs", null, false);
        GameObject timeChange = Text("TimeChange", prefabs.transform, "").gameObject;
        Transform c = Canvas().transform;
        TextMeshProUGUI timer = Text("Timer", c, "");
        TextMeshProUGUI attempts = Text("Attempts", c, "");
        Transform grid = Node("Grid", c).transform;
        Sprite cover = new Sprite("cover");
        List<GameObject> cards = new List<GameObject>();
        // For two pairs, the grid holds Card1A, Card1B, Card2A and Card2B in that order, and both
        // cards of a pair share a cardID.
        for (int pair = 1; pair <= pairs; pair++)
        {
            Sprite picture = new Sprite($"picture{pair}");
            foreach (string side in new[] { "A", "B" })
            {
                GameObject card = Node($"Card{pair}{side}", grid);
                card.AddComponent<Image>();
                card.AddComponent<Button>();
                // frontSprite is the cover shared by all cards, and backSprite is the picture
                // shared by the pair.
                Add<Flipper>(card, ("cardID", pair), ("frontSprite", cover), ("backSprite", picture));
                cards.Add(card);
            }
        }

        // Both result panels are built active, and each carries a CanvasGroup whose alpha look
        // prints.
        GameObject win = Node("WinPanel", c);
        win.AddComponent<CanvasGroup>();
        Text("WinText", win.transform, "Level complete!");
        GameObject unlock = Node("Unlock", win.transform);
        // UnlockAnimation gets the Locked and Unlocked images, both children of Unlock.
        Add<UnlockAnimation>(unlock, ("lockedObject", Image("Locked", unlock.transform, "lock")), ("unlockedObject", Image("Unlocked", unlock.transform, "unlocked")));
        Button next = Button("NextButton", win.transform);
        // LevelWinController on NextButton is given only the level number.
        next.onClick.AddListener(Add<LevelWinController>(next.gameObject, ("levelNumber", id)).OnWinButtonPressed);
        Loader("MenuButton", win.transform, "LevelSelect");
        GameObject lose = Node("LosePanel", c);
        lose.AddComponent<CanvasGroup>();
        Text("LoseText", lose.transform, "Out of luck!");
        Button retry = Button("RetryButton", lose.transform);
        retry.onClick.AddListener(retry.gameObject.AddComponent<SceneReset>().ResetScene);

        // GameManager gets the panels, texts, TimeChange template and five clips; RestartButton
        // below calls its RestartGame.
        GameManager game = Add<GameManager>(Node("GameManager"), ("levelId", id), ("winPanel", win), ("losePanel", lose),
            ("timerText", timer), ("attemptsText", attempts), ("timeChangePrefab", timeChange),
            ("winSound", new AudioClip("win")), ("loseSound", new AudioClip("lose")), ("timerWarningSound", new AudioClip("timer-warning")),
            ("matchSound", new AudioClip("match")), ("mismatchSound", new AudioClip("mismatch")));
        Button("RestartButton", c, game.RestartGame);
        // Level 1 gives galleryImageToUnlock 1 and levelToUnlock 2; Level 2 gives 2 and 3.
        LevelManager levelManager = Add<LevelManager>(Node("LevelManager"), ("galleryImageToUnlock", id), ("levelToUnlock", id + 1), ("winPanel", win));
        // SkipButton's target depends on the level: level 1 uses LevelManager.ShowWinPanel, while
        // a later level uses a LevelWinManager on its own root with currentLevel id and nextLevel
        // id + 1, and its LevelManager is still built.
        if (id == 1)
        {
            Button("SkipButton", c, levelManager.ShowWinPanel);
        }
        else
        {
            Button("SkipButton", c, Add<LevelWinManager>(Node("LevelWinManager"), ("currentLevel", id), ("nextLevel", id + 1), ("winPanel", win)).ShowWinPanel);
        }
        // CardRandomizer gets the cards in the order they were built.
        Add<CardRandomizer>(Node("CardRandomizer"), ("cardObjects", cards));
        Node("LeafDecayModifier").AddComponent<LeafDecayModifier>();
        // The pause brightness slider runs from 0.5 to 1.5, and its SettingsManager sits on the
        // slider itself.
        Slider pause = Slider("PauseBrightnessSlider", c, 0.5f, 1.5f);
        Add<SettingsManager>(pause.gameObject, ("brightnessSlider", pause));
    }

    private static void Gallery()
    {
        // An inactive Prefabs root holds the lock template that GalleryManager receives.
        GameObject prefabs = Node("Prefabs", null, false);
        GameObject lockPrefab = Image("Lock", prefabs.transform, "lock");
        Transform c = Canvas().transform;
        // Five pictures, ids 1 to 5, each with a male and a female sprite; unlockedByDefault stays
        // false for all of them.
        GalleryImageData[] images = Enumerable.Range(1, 5).Select(n => new GalleryImageData
        {
            imageId = n,
            maleImage = new Sprite($"picture{n}-male"),
            femaleImage = new Sprite($"picture{n}-female")
        }).ToArray();
        RawImage center = Add<RawImage>(Node("Center", c));
        // The centre image is sized 400 by 300 before GalleryManager gets it, so look shows size
        // 400x300.
        center.rectTransform.sizeDelta = new Vector2(400f, 300f);
        // ReturnButton is built by Loader, so it already has a listener that loads MainMenu.
        Add<GalleryManager>(Node("GalleryManager"), ("galleryImages", images), ("lockPrefab", lockPrefab), ("displayImage", center),
            ("secondLeftImage", Add<RawImage>(Node("Left1", c))), ("secondRightImage", Add<RawImage>(Node("Right1", c))),
            ("thirdLeftImage", Add<RawImage>(Node("Left2", c))), ("thirdRightImage", Add<RawImage>(Node("Right2", c))),
            ("enlargeButton", Button("EnlargeButton", c)), ("exitButton", Button("ExitButton", c)),
            ("arrowLeft", Button("LeftArrow", c)), ("arrowRight", Button("RightArrow", c)), ("returnButton", Loader("ReturnButton", c, "MainMenu")));

        // FullImage and CloseButton are shared by both thumbnails.
        Image full = Image("FullImage", c, "picture-full").GetComponent<Image>();
        Button close = Button("CloseButton", c);
        // Thumb1 and Thumb2 each get a GalleryUnlocker with the level they need and a lock image
        // as a child; ShowFullImage gets that same image as lockObject.
        for (int level = 1; level <= 2; level++)
        {
            Button thumb = Button($"Thumb{level}", c);
            GameObject overlay = Image($"Thumb{level}Lock", thumb.transform, "lock");
            Add<GalleryUnlocker>(thumb.gameObject, ("requiredLevel", level), ("lockedOverlay", overlay));
            Add<ShowFullImage>(thumb.gameObject, ("triggerButton", thumb), ("closeButton", close), ("fullScreenImage", full), ("lockObject", overlay));
        }
    }

    private static void Samples()
    {
        GameObject plane = Node("BlurPlane");
        // look lists the float values of this Renderer's material.
        plane.AddComponent<Renderer>();
        plane.AddComponent<BlurControl>();
        Transform c = Canvas().transform;
        // DropdownA keeps its default value, while DropdownB's value is set to -1 by field.
        TMP_Dropdown first = Node("DropdownA", c).AddComponent<TMP_Dropdown>();
        TMP_Dropdown second = Add<TMP_Dropdown>(Node("DropdownB", c), ("value", -1));
        Button show = Button("ShowButton", c);
        // DropdownSample on ShowButton gets the result text and both dropdowns, and its
        // OnButtonClick is the click listener.
        show.onClick.AddListener(Add<DropdownSample>(show.gameObject, ("text", Text("Result", c, "")),
            ("dropdownWithoutPlaceholder", first), ("dropdownWithPlaceholder", second)).OnButtonClick);
        Loader("BackButton", c, "MainMenu");
    }
}
