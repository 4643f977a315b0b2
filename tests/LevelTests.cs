/*
 * Plays the Level1 and Level2 card scenes through the Play helpers and judges the rules by what
 * the scene shows. The checks cover the attempts and timer texts and colours, the time labels that
 * Pair returns, the win and lose panels, the saved completion and unlock keys, the refusal of
 * early or overlapping clicks, the hover effect, the shuffle and the fading of a shown picture.
 * After Open, tests wait 0.5 s before clicking cards, because clicks made sooner are expected to
 * be refused. OpenLevel hands the GameManager to a callback that changes settings such as
 * maxAttempts and startingTime.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void MatchingEveryPairWinsTheLevel()
    {
        Open("Level1");
        // In Level1 the first match returns no time label and leaves 14 of the 15 attempts shown;
        // the matched card is no longer interactable and fades to alpha 0.2 or less.
        Wait(0.5f);
        Assert.Null(Pair("Card1A", "Card1B"));
        Assert.Equal("Attempts: 14", Text("Attempts"));
        Assert.False(Get<Button>("Card1A").interactable);
        Assert.True(Get<Image>("Card1B").color.a <= 0.2f);

        // A second match in a row earns +3.0s; with every pair matched the win panel is fully
        // shown and the completion and unlock keys are saved.
        Assert.Equal("+3.0s", Pair("Card2A", "Card2B"));
        Wait(2f);
        Assert.Equal(1f, Get<CanvasGroup>("WinPanel").alpha);
        Assert.NotNull(Find("Unlocked"));
        Assert.Null(Find("Locked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level_1_Completed"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlocked_2"));
    }

    [Fact]
    public void MissesCostAttemptsAndTimeUntilTheLevelIsLost()
    {
        Open("Level1");
        Wait(0.5f);
        // The expected counts: the first miss still shows 15 attempts, the second shows 14, and
        // the third carries a -2.0s penalty.
        Assert.Null(Pair("Card1A", "Card2A"));
        Assert.Equal("Attempts: 15", Text("Attempts"));
        Assert.Null(Pair("Card1A", "Card2B"));
        Assert.Equal("Attempts: 14", Text("Attempts"));
        Assert.Equal("-2.0s", Pair("Card1B", "Card2A"));
        Assert.Matches(@"^00:[45]\d$", Text("Timer"));

        // After the restart the count is back at 15, and letting the 60 s run out shows 00:00 and
        // the lose panel.
        Click("RestartButton");
        Frame();
        Assert.Equal("Attempts: 15", Text("Attempts"));
        Wait(61f);
        Assert.Equal("00:00", Text("Timer"));
        Assert.Equal(1f, Get<CanvasGroup>("LosePanel").alpha);

        Click("RetryButton");
        Assert.Null(Find("LosePanel"));
        Assert.Equal("01:00", Text("Timer"));
    }

    [Fact]
    public void RewardsAndPenaltiesGrowWithTheStreak()
    {
        Open("Level2");
        Wait(0.5f);
        // Penalties grow by a second along a streak of misses (-2.0s, then -3.0s) and rewards
        // along a streak of matches (+3.0s, then +4.0s); the first miss and the first match after
        // a change of streak give no label.
        Pair("Card1A", "Card2A");
        Assert.Null(Pair("Card1A", "Card3A"));
        Assert.Equal("-2.0s", Pair("Card2A", "Card3B"));
        Assert.Equal("-3.0s", Pair("Card1A", "Card2B"));
        Assert.Null(Pair("Card1A", "Card1B"));
        Assert.Equal("+3.0s", Pair("Card2A", "Card2B"));
        Assert.Equal("+4.0s", Pair("Card3A", "Card3B"));
    }

    [Fact]
    public void RunningOutOfAttemptsLosesWithoutAPenalty()
    {
        // With two attempts, the third miss ends the level: no penalty label, 0 attempts shown in
        // red, and the lose panel.
        OpenLevel(game => game.maxAttempts = 2);
        Pair("Card1A", "Card2A");
        Pair("Card1A", "Card2B");
        Assert.Null(Pair("Card1B", "Card2A"));
        Assert.Equal("Attempts: 0", Text("Attempts"));
        Assert.Equal(Color.red, Get<TMPro.TextMeshProUGUI>("Attempts").color);
        Assert.NotNull(Find("LosePanel"));
    }

    [Fact]
    public void AMatchThatUsesTheLastAttemptLosesWhilePairsRemain()
    {
        // A match that spends the only attempt still loses, because pairs remain unmatched.
        OpenLevel(game => game.maxAttempts = 1);
        Pair("Card1A", "Card1B");
        Assert.Equal("Attempts: 0", Text("Attempts"));
        Assert.NotNull(Find("LosePanel"));
    }

    [Fact]
    public void TimerFloorsSecondsAndWarnsUnderTheThreshold()
    {
        // At the first check the time left lies between 75.5 and 76, so it is floored to 75 s and
        // shown as 01:15, still white; 0.5 s later it is under the 75.5 threshold, so the text
        // turns red and the warning clip loops.
        GameManager game = OpenLevel(settings =>
        {
            settings.startingTime = 76.4f;
            settings.timerWarningThreshold = 75.5f;
        });
        Assert.Equal("01:15", Text("Timer"));
        Assert.Equal(Color.white, Get<TMPro.TextMeshProUGUI>("Timer").color);
        Wait(0.5f);
        Assert.Equal(Color.red, Get<TMPro.TextMeshProUGUI>("Timer").color);
        AudioSource warning = game.GetComponent<AudioSource>();
        Assert.True(warning.isPlaying && warning.loop);
        Assert.Equal("timer-warning", warning.clip.name);
    }

    [Fact]
    public void CardsRefuseClicksTooSoonAndWhileAPairResolves()
    {
        Open("Level1");
        Wait(0.5f);
        // Card2A, clicked right after Card1A, is expected to stay covered.
        Click("Card1A");
        Click("Card2A");
        Wait(0.6f);
        Assert.Equal("cover", Get<Image>("Card2A").sprite.name);
        // Card1B, clicked while the Card1A and Card2A pair is still resolving, is also expected to
        // stay covered.
        Click("Card2A");
        Wait(0.6f);
        Click("Card1B");
        Wait(0.6f);
        Assert.Equal("cover", Get<Image>("Card1B").sprite.name);
    }

    [Fact]
    public void NoCardIsLeftStuckByQuickClicksOrARestartMidPair()
    {
        Open("Level1");
        Wait(0.5f);
        // The click delay is switched off so that three cards can be clicked in a row; finally
        // switches it back on so that later tests keep the delay.
        Flipper.ToggleClickDelay(false);
        try
        {
            Click("Card1A");
            Click("Card2A");
            Click("Card1B");
            Wait(3f);
            Assert.Equal("cover", Get<Image>("Card1B").sprite.name);
        }
        finally
        {
            Flipper.ToggleClickDelay(true);
        }

        // The match of Card1A and Card1B is followed by a restart, after which Card2A must still
        // turn and show its picture.
        Click("Card1A");
        Wait(0.6f);
        Click("Card1B");
        Wait(0.6f);
        Click("RestartButton");
        Wait(0.5f);
        Click("Card2A");
        Wait(0.6f);
        Assert.Equal("picture2", Get<Image>("Card2A").sprite.name);
    }

    [Fact]
    public void HoveringACardRaisesItsFrameAndLeavingResetsIt()
    {
        Open("Level1");
        Transform card = Find("Card1A").transform;
        Image top = card.Find("CardFrame").Find("Top").GetComponent<Image>();
        // Hovering is expected to grow the card to at least 1.05 scale, tilt it off identity and
        // show the frame's top at alpha 1, with its colour still changing 0.2 s later; leaving
        // resets all three.
        Frame(() => card.GetComponent<Flipper>().OnPointerEnter(new PointerEventData()));
        Wait(0.3f);
        Assert.True(card.localScale.x >= 1.05f);
        Assert.True(card.rotation.w < 0.9999f);
        Color shown = top.color;
        Assert.Equal(1f, shown.a);
        Wait(0.2f);
        Assert.NotEqual(shown, top.color);

        Frame(() => card.GetComponent<Flipper>().OnPointerExit(new PointerEventData()));
        Wait(0.3f);
        Assert.Equal(1f, card.localScale.x);
        Assert.Equal(1f, card.rotation.w);
        Assert.Equal(0f, top.color.a);
    }

    [Fact]
    public void CardsAreShuffledAtLevelStart()
    {
        // The seed makes the shuffle repeat from run to run; the order must differ from the build
        // order yet hold the same six cards.
        UnityEngine.Random.InitState(7);
        Open("Level2");
        Transform grid = Find("Grid").transform;
        string[] order = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject.name).ToArray();
        string[] built = { "Card1A", "Card1B", "Card2A", "Card2B", "Card3A", "Card3B" };
        Assert.NotEqual(built, order);
        Assert.Equal(built, order.OrderBy(name => name));
    }

    [Fact]
    public void AShownPictureFadesAndIsWholeAgainWhenCovered()
    {
        Open("Level1");
        Wait(0.5f);
        Image card = Get<Image>("Card1A");
        Click("Card1A");
        // After 1.5 s the shown picture is partly faded; once a mismatch is resolved the card is
        // covered again and its colour is back to plain white.
        Wait(1.5f);
        Assert.Equal("picture1", card.sprite.name);
        Assert.InRange(card.color.a, 0.2f, 0.8f);
        Click("Card2A");
        Wait(2.2f);
        Assert.Equal("cover", card.sprite.name);
        Assert.Equal(Color.white, card.color);
    }
}
