/*
 * Checks the menu scenes, the save and unlock helpers and the settings through the Play helpers.
 * The settings checks cover the sliders and buttons, their PlayerPrefs keys, and their effect on
 * the brightness overlay, the audio sources, QualitySettings and Screen. Other tests cover level
 * select locks, the gender switch, panel navigation, the title's colour cycle and the Samples
 * scene. Settings opens MainMenu and the settings panel, which is where the settings tests start.
 * Two tests call Engine.Clear and Scenes.Register and then open a scene again to act as a new run,
 * so they can check what was saved.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    private static void Settings()
    {
        Open("MainMenu");
        Click("SettingsButton");
    }

    private static Color Overlay()
    {
        return Get<Image>("BrightnessOverlay").color;
    }

    [Fact]
    public void LockedLevelsStayShutAndUnlockedOnesLoad()
    {
        Open("LevelSelect");
        Assert.NotNull(Find("Level2Lock"));
        // LoadLevel on the button of a locked level is expected to leave the active scene as
        // LevelSelect after the frame.
        Frame(() => Get<LevelButton>("Level2Button").LoadLevel());
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);

        LevelUnlockManager.UnlockLevel(2);
        // The scene is loaded again so that the lock reflects the unlock; the Frame lets the load
        // happen.
        SceneManager.LoadScene("LevelSelect");
        Frame();
        Assert.Null(Find("Level2Lock"));
        Click("Level2Button");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelSelectManagerShiftsOverlaysPastLevelOne()
    {
        Button[] buttons = new Button[3];
        GameObject[] overlays = new GameObject[2];
        // Builds a scene in code with three buttons, all set non-interactable, and lock overlays
        // for levels 2 and 3 only, so overlay index is the level number minus 2.
        Engine.RegisterScene("Select", () =>
        {
            overlays[0] = new GameObject("Level2Lock");
            overlays[1] = new GameObject("Level3Lock");
            for (int i = 0; i < 3; i++)
            {
                buttons[i] = new GameObject($"Level{i + 1}Button").AddComponent<Button>();
                buttons[i].interactable = false;
            }
            LevelSelectManager manager = new GameObject("LevelSelectManager").AddComponent<LevelSelectManager>();
            manager.levelButtons = buttons;
            manager.lockOverlays = overlays;
        });
        LevelUnlockManager.UnlockLevel(3);
        Open("Select");
        // With only level 3 unlocked, buttons 1 and 3 become interactable; level 2's overlay stays
        // active and level 3's is hidden.
        Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(buttons, button => button.interactable));
        Assert.True(overlays[0].activeSelf);
        Assert.False(overlays[1].activeSelf);
    }

    [Fact]
    public void LevelOneIsAlwaysUnlockedAndResetClearsTheRest()
    {
        // Level 1 counts as unlocked with no key saved.
        Assert.True(LevelUnlockManager.IsLevelUnlocked(1));
        Assert.False(LevelUnlockManager.IsLevelUnlocked(2));
        LevelUnlockManager.UnlockLevel(2);
        LevelUnlockManager.UnlockLevel(50);
        // The reset is expected to clear level 2 but leave level 50 unlocked, and to save
        // LevelUnlocked_1 as 1.
        LevelUnlockManager.ResetAllLevels();
        Assert.False(LevelUnlockManager.IsLevelUnlocked(2));
        Assert.True(LevelUnlockManager.IsLevelUnlocked(50));
        Assert.Equal(1, SaveManager.GetInt("LevelUnlocked_1"));
    }

    [Fact]
    public void SaveManagerGivesTheDefaultOnlyForAbsentKeys()
    {
        Assert.Equal(7, SaveManager.GetInt("Missing", 7));
        Assert.Equal("female", SaveManager.GetString("Missing", "female"));
        // A stored 0 wins over the default 7, and after DeleteKey the float default is returned
        // again.
        SaveManager.SetInt("Stored", 0);
        Assert.Equal(0, SaveManager.GetInt("Stored", 7));
        Assert.True(SaveManager.HasKey("Stored"));
        SaveManager.DeleteKey("Stored");
        Assert.Equal(0.5f, SaveManager.GetFloat("Stored", 0.5f));
    }

    [Fact]
    public void BrightnessSlidersTintTheOverlayAndAreSaved()
    {
        Settings();
        // Slider 0 gives a black overlay at alpha 0.25 and saves 0.5; slider 1 gives a white one
        // at 0.25; the reset clears the alpha, puts the slider at 0.5 and saves 1.
        Slide("BrightnessSlider", 0f);
        Assert.Equal(new Color(0f, 0f, 0f, 0.25f), Overlay());
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Brightness"));
        Slide("BrightnessSlider", 1f);
        Assert.Equal(new Color(1f, 1f, 1f, 0.25f), Overlay());
        Click("ResetBrightnessButton");
        Assert.Equal(new Color(0f, 0f, 0f, 0f), Overlay());
        Assert.Equal(0.5f, Get<Slider>("BrightnessSlider").value);
        Assert.Equal(1f, PlayerPrefs.GetFloat("Brightness"));

        SceneManager.LoadScene("Level1");
        Frame();
        Frame();
        // The pause slider is set straight to the saved value: 0.5 there gives the same overlay
        // and saved value as 0 on the menu slider.
        Slide("PauseBrightnessSlider", 0.5f);
        Assert.Equal(new Color(0f, 0f, 0f, 0.25f), Overlay());
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Brightness"));
    }

    [Fact]
    public void DifficultyShowsItsNameAndSetsTheLevelsTime()
    {
        Settings();
        Assert.Equal("Normal", Text("DifficultyText"));
        GameObject manager = Object.FindFirstObjectByType<DifficultyManager>().gameObject;
        // Disabling and re-enabling the manager comes before the slide, which must still update
        // the label.
        Frame(() => manager.SetActive(false));
        Frame(() => manager.SetActive(true));
        Slide("DifficultySlider", 2f);
        Assert.Equal("Hard", Text("DifficultyText"));
        Assert.Equal(Color.red, Get<TextMeshProUGUI>("DifficultyText").color);
        SceneManager.LoadScene("Level1");
        Frame();
        Frame();
        // Hard saves a TimeMultiplier of 0.75, so Level1's 60 s becomes 45 s, and with time
        // already running it shows 00:44.
        Assert.Equal("00:44", Text("Timer"));
    }

    [Fact]
    public void ASavedDifficultyOutOfRangeIsClamped()
    {
        // A saved level of 5 is expected to be clamped to 2 (Hard) and written back together with
        // its multiplier.
        PlayerPrefs.SetInt("DifficultyLevel", 5);
        Settings();
        Assert.Equal("Hard", Text("DifficultyText"));
        Assert.Equal(2, PlayerPrefs.GetInt("DifficultyLevel"));
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("TimeMultiplier"));
    }

    [Fact]
    public void VolumesApplyAndGameSoundsPlayThroughTheGlobalController()
    {
        // The saved SFX volume is applied when settings open; moving the music slider sets the
        // music volume and saves it.
        PlayerPrefs.SetFloat("SFXVolume", 0.5f);
        Settings();
        Assert.Equal(0.5f, Get<AudioSource>("SFX").volume);
        Slide("MusicSlider", 0.3f);
        Assert.Equal(0.3f, Get<AudioSource>("Music").volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));

        SceneManager.LoadScene("Level1");
        Frame();
        Wait(0.5f);
        // The match sound is expected on the SFX source with a 0.5 scale, which the AudioSource
        // stub records as the last one-shot.
        Pair("Card1A", "Card1B");
        AudioSource sfx = Get<AudioSource>("SFX");
        Assert.Equal("match", sfx.lastOneShot.name);
        Assert.Equal(0.5f, sfx.lastOneShotScale);
    }

    [Fact]
    public void QualityButtonsAndSlidersAreSavedAndShadowsApply()
    {
        Settings();
        // Two cascades are expected once settings open, although the QualitySettings stub starts
        // at 4.
        Assert.Equal(2, QualitySettings.shadowCascades);
        // Shadows0 gives 0 cascades and 0 distance, while Shadows2 sets a distance of 500.
        Click("Shadows0Button");
        Assert.Equal(0, QualitySettings.shadowCascades);
        Assert.Equal(0f, QualitySettings.shadowDistance);
        Click("Shadows2Button");
        Assert.Equal(500f, QualitySettings.shadowDistance);
        Click("ToggleHUDButton");
        Assert.Equal(0, PlayerPrefs.GetInt("ShowHUD"));
        Click("HardcoreDifficultyButton");
        Assert.Equal(1, PlayerPrefs.GetInt("HardCoreDifficulty"));
        Slide("SensitivityXSlider", 0.4f);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("XSensitivity"));
    }

    [Fact]
    public void WindowedModeIsSavedForTheNextRun()
    {
        Settings();
        // Windowed mode must still hold after a new run, and FullscreenButton saves Fullscreen as
        // 1.
        Click("WindowedButton");
        Assert.False(Screen.fullScreen);
        Engine.Clear();
        Scenes.Register();
        Open("MainMenu");
        Assert.False(Screen.fullScreen);
        Click("SettingsButton");
        Click("FullscreenButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Fullscreen"));
    }

    [Fact]
    public void GenderButtonsSwitchTheBackgroundAndBlockClicksWhileTheyPulse()
    {
        Settings();
        Assert.Equal("background-female", Get<Image>("Background").sprite.name);
        // Choosing male swaps the background, tints the button to red 0.7, makes it
        // non-interactable and scales it up while it pulses.
        Click("MaleButton");
        Assert.Equal("background-male", Get<Image>("Background").sprite.name);
        Assert.Equal(0.7f, Get<Image>("MaleButton").color.r, 3);
        Assert.False(Get<Button>("MaleButton").interactable);
        Assert.Equal(Color.white, Get<Image>("FemaleButton").color);
        Assert.True(Find("MaleButton").transform.localScale.x > 1f);

        // A click on Female during the pulse is refused, so the preference stays male; after 1 s
        // the pulse has ended and Female works.
        Click("FemaleButton");
        Assert.Equal("male", PlayerPrefs.GetString("GenderPreference"));
        Wait(1f);
        Assert.Equal(1f, Find("MaleButton").transform.localScale.x);
        Click("FemaleButton");
        Assert.Equal("background-female", Get<Image>("Background").sprite.name);

        Wait(1f);
        // Leaving settings in the middle of a pulse is expected to reset the scale to 1, so Female
        // responds at once on return.
        Click("MaleButton");
        Click("BackButton");
        Click("SettingsButton");
        Assert.Equal(1f, Find("MaleButton").transform.localScale.x);
        Click("FemaleButton");
        Assert.Equal("background-female", Get<Image>("Background").sprite.name);
    }

    [Fact]
    public void ProgressIsKeptAcrossRunsUntilReset()
    {
        Open("MainMenu");
        PlayerPrefs.SetInt("LevelUnlocked_2", 1);
        // Progress saved with SaveButton survives the new run; ResetButton clears it and loads
        // MainMenu again after a frame.
        Click("SaveButton");
        Engine.Clear();
        Scenes.Register();
        Open("LevelSelect");
        Assert.Null(Find("Level2Lock"));

        SceneManager.LoadScene("MainMenu");
        Frame();
        Click("SettingsButton");
        Click("ResetButton");
        Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.False(PlayerPrefs.HasKey("LevelUnlocked_2"));
    }

    [Fact]
    public void MenuButtonsOpenPanelsPopupsAndScenesAndQuit()
    {
        Open("MainMenu");
        // Each entry names the button that opens a panel, the object it shows and the button that
        // hides it; TutorialButton both opens and closes its text.
        foreach ((string open, string shown, string close) in new[]
        {
            ("InfoButton", "InfoPopup", "ClosePopupButton"),
            ("CreditsButton", "CreditsPanel", "CloseCreditsButton"),
            ("TutorialButton", "TutorialText", "TutorialButton"),
            ("SettingsButton", "SettingsPanel", "BackButton")
        })
        {
            Click(open);
            Assert.NotNull(Find(shown));
            Click(close);
            Assert.Null(Find(shown));
        }
        Assert.NotNull(Find("MainPanel"));
        // The back button in Samples returns to the menu, where QuitButton sets
        // Engine.QuitRequested through Application.Quit.
        Click("SamplesButton");
        Assert.Equal("Samples", SceneManager.GetActiveScene().name);
        Click("BackButton");
        Click("QuitButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheTitleCyclesItsColours()
    {
        Open("MainMenu");
        TextMeshProUGUI title = Get<TextMeshProUGUI>("Title");
        // The title is expected to go from red to green to blue, about one second apart.
        Assert.Equal(Color.red, title.color);
        Wait(1.1f);
        Assert.Equal(Color.green, title.color);
        Wait(1f);
        Assert.Equal(Color.blue, title.color);
    }

    [Fact]
    public void TheDropdownSampleShowsBothValuesOrAsksForASelection()
    {
        Open("Samples");
        Click("ShowButton");
        // With DropdownB not yet chosen the result asks for a selection; once it is set to 2, both
        // values show, with DropdownA's as 0.
        Assert.Equal("Error: Please make a selection", Text("Result"));
        Frame(() => Get<TMP_Dropdown>("DropdownB").value = 2);
        Click("ShowButton");
        Assert.Equal("Selected values:\n0 - 2", Text("Result"));
    }

    [Fact]
    public void TheBlurPlaneFollowsUpAndDown()
    {
        Open("Samples");
        Material material = Get<Renderer>("BlurPlane").material;
        // Holding Up for 2 s raises _blurSizeXY to about 2, which is about one unit a second, and
        // the GUI text ends with that value.
        Engine.Hold("Up", true);
        Wait(2f);
        Engine.Hold("Up", false);
        float blur = material.GetFloat("_blurSizeXY");
        Assert.InRange(blur, 1.9f, 2.1f);
        Assert.EndsWith("Current value: " + blur, Engine.GuiText[0]);
        // Holding Down for 3 s brings the value to exactly 0, so it is expected not to go below
        // zero.
        Engine.Hold("Down", true);
        Wait(3f);
        Assert.Equal(0f, material.GetFloat("_blurSizeXY"));
    }
}
