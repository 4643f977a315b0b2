/*
 * Drives the Gallery scene and two level scenes through the Play helpers and checks how pictures
 * unlock. The checks cover the carousel's fade and lock marks, enlarging and how it is undone by
 * the exit button or by disabling and re-enabling the manager, the two ends of the carousel, the
 * thumbnails, and how a win in Level1 or Level2 marks the level done and unlocks the next one.
 * Tests whose outcome rests on saved progress set PlayerPrefs keys such as Level_1_Completed and
 * GenderPreference before Open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GalleryTests : Play
{
    /// <summary>
    /// A slot counts as locked when its first child is active; the helper reads only that child's
    /// activeSelf.
    /// </summary>
    private static bool Locked(string slot)
    {
        return Find(slot).transform.GetChild(0).gameObject.activeSelf;
    }

    [Fact]
    public void TheCarouselFadesBetweenPicturesAndEnlargesUnlockedOnes()
    {
        // With level 1 completed and the male preference saved, the first picture is expected to
        // be unlocked and to show its male variant.
        PlayerPrefs.SetInt("Level_1_Completed", 1);
        PlayerPrefs.SetString("GenderPreference", "male");
        Open("Gallery");
        RawImage center = Get<RawImage>("Center");
        Assert.Equal("picture1-male", center.texture.name);
        Assert.False(Locked("Center"));
        Assert.True(Get<Button>("EnlargeButton").interactable);

        Click("RightArrow");
        // 0.2 s after the arrow the centre is mid-fade with alpha below 1; by 0.6 s in all the
        // swap is done, alpha is back to 1 and picture 2 shows locked, since only level 1 is
        // completed.
        Wait(0.2f);
        Assert.True(center.color.a < 1f);
        Wait(0.4f);
        Assert.Equal("picture2-male", center.texture.name);
        Assert.Equal(1f, center.color.a);
        Assert.True(Locked("Center"));
        Assert.False(Get<Button>("EnlargeButton").interactable);

        Click("LeftArrow");
        Wait(0.6f);
        Click("EnlargeButton");
        Wait(0.5f);
        // Enlarged width is 880 against the normal 400, and the arrows are expected to be gone
        // while enlarged.
        Assert.Equal(880f, center.rectTransform.sizeDelta.x, 2);
        Assert.Null(Find("LeftArrow"));
        Click("ExitButton");
        Wait(0.5f);
        Assert.Equal(400f, center.rectTransform.sizeDelta.x, 2);
        Assert.NotNull(Find("LeftArrow"));
        Assert.True(Locked("Right1"));

        Click("EnlargeButton");
        Wait(0.5f);
        GameObject gallery = Find("GalleryManager");
        // Disabling and re-enabling the manager while enlarged is expected to restore the 400
        // width and the arrows.
        Frame(() => gallery.SetActive(false));
        Frame(() => gallery.SetActive(true));
        Assert.Equal(400f, center.rectTransform.sizeDelta.x, 2);
        Assert.NotNull(Find("LeftArrow"));
    }

    [Fact]
    public void TheCarouselStopsAtBothEndsAndKeepsLockedPicturesSmall()
    {
        Open("Gallery");
        RawImage center = Get<RawImage>("Center");
        // At the first picture a left click starts no fade, so alpha stays 1 after 0.1 s.
        Click("LeftArrow");
        Wait(0.1f);
        Assert.Equal(1f, center.color.a);
        // Four right moves go from picture 1 to picture 5; a fifth right click at that end starts
        // no fade either.
        for (int i = 0; i < 4; i++)
        {
            Click("RightArrow");
            Wait(0.6f);
        }
        Click("RightArrow");
        Wait(0.1f);
        Assert.Equal(1f, center.color.a);
        // No GenderPreference is saved in this test, so the female variant is expected, and there
        // is nothing to the right of the last picture.
        Assert.Equal("picture5-female", center.texture.name);
        Assert.Null(Get<RawImage>("Right1").texture);

        // Forcing the button interactable shows that enlarging still refuses a locked picture:
        // width stays 400 and no ExitButton appears.
        Get<Button>("EnlargeButton").interactable = true;
        Click("EnlargeButton");
        Wait(0.5f);
        Assert.Equal(400f, center.rectTransform.sizeDelta.x);
        Assert.Null(Find("ExitButton"));
    }

    [Fact]
    public void ThumbnailsUnlockByCompletedLevelAndShowTheFullImage()
    {
        PlayerPrefs.SetInt("Level_1_Completed", 1);
        Open("Gallery");
        Assert.Null(Find("Thumb1Lock"));
        Assert.NotNull(Find("Thumb2Lock"));
        Assert.False(Get<Button>("Thumb2").interactable);
        Click("Thumb1");
        Assert.NotNull(Find("FullImage"));
        Click("CloseButton");
        Assert.Null(Find("FullImage"));
        Assert.Null(Find("CloseButton"));
    }

    [Fact]
    public void TheNextButtonUnlocksTheLevelsPictureInTheGallery()
    {
        Open("Level2");
        // The win panel is shown directly inside a frame; the next frame after NextButton
        // completes the scene load, as the SceneManager stub loads at the end of a frame.
        Frame(() => Object.FindFirstObjectByType<GameManager>().winPanel.SetActive(true));
        Click("NextButton");
        Frame();
        Assert.Equal("Gallery", SceneManager.GetActiveScene().name);
        Assert.Null(Find("Thumb2Lock"));
    }

    [Fact]
    public void LevelManagerUnlocksTheLevelsPictureAndTheNextLevel()
    {
        Open("Level1");
        // SkipButton is expected to show the win panel at once and unlock level 2; the Gallery
        // then shows level 1's picture unlocked.
        Click("SkipButton");
        Assert.NotNull(Find("WinPanel"));
        Assert.True(LevelUnlockManager.IsLevelUnlocked(2));
        SceneManager.LoadScene("Gallery");
        Frame();
        Assert.Null(Find("Thumb1Lock"));
        Assert.True(Get<Button>("EnlargeButton").interactable);
    }

    [Fact]
    public void LevelWinManagerCompletesTheLevelAndUnlocksTheNext()
    {
        Open("Level2");
        Click("SkipButton");
        Assert.NotNull(Find("WinPanel"));
        // Level2 through the skip button saves Level_2_Completed as 1 and unlocks level 3.
        Assert.Equal(1, PlayerPrefs.GetInt("Level_2_Completed"));
        Assert.True(LevelUnlockManager.IsLevelUnlocked(3));
    }
}
