/*
 * Tests the tip button by pressing it through the ui and comparing the shown message with the
 * localized text of an expected key. The constructor builds a player, two puzzles and a disabled
 * TV whose chapter fields the tests set by hand. The first test walks the order the asserts fix:
 * basic puzzle tips as items are seen, taken and destroyed and steps completed, then the bunker
 * tip until its lights are on and it is entered, then the playing chapter's tips. The second
 * checks that unknown item ids log errors and read as false, and that chapter tips stop once a
 * step completes.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>
/// The tip button: the basic puzzle's tips, the bunker's, then the playing chapter's.
/// </summary>
public class TipsTests
{
    TvBehaviour tv;

    public TipsTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
        // The Basic puzzle belongs to chapter 0 and the AimGame puzzle to chapter 12, the id later
        // given to the TV's current chapter; the remaining numbers become item ids.
        Scene.tips.puzzles.Add(NewPuzzle(PuzzleType.Basic, 0, 1, 2, 3));
        Scene.tips.puzzles.Add(NewPuzzle(PuzzleType.AimGame, 12, 20, 21));
        // The chapter device only lends its current chapter here, so it is kept from starting.
        tv = Scene.Add<TvBehaviour>("Tv");
        tv.enabled = false;
    }

    static Puzzle NewPuzzle(PuzzleType type, int chapter, params int[] ids)
    {
        // Items come only from the ids passed, while every puzzle gets exactly four steps with ids
        // 0 to 3.
        var p = new Puzzle { type = type, chapterID = chapter, items = new List<PuzzleItem>(), steps = new List<PuzzleStep>() };
        foreach (int id in ids)
        {
            p.items.Add(new PuzzleItem { id = id });
        }
        for (int s = 0; s < 4; s++)
        {
            p.steps.Add(new PuzzleStep { id = s });
        }
        return p;
    }

    /// <summary>Presses the tip button and checks the message it shows (none for an empty key).</summary>
    static void Tip(string key)
    {
        // Clearing the text first means an empty text afterwards shows that no tip appeared, which
        // is what Tip("") relies on.
        Scene.messages.messageTxt.text = "";
        Scene.ui.OnTipButton();
        string text = key == "" ? "" : LocalizationManager.GetTranslation(key);
        // A translation equal to its own key fails here, so a key with no text is reported before
        // the comparison.
        Assert.True(key == "" || text != key, "no text for " + key);
        Assert.Equal(text, Scene.messages.messageTxt.text);
    }

    /// <summary>An item off to the side of the player's view.</summary>
    static TakeableObject Item(int id)
    {
        // At x 3 the item sits outside the player's view, so it counts as not seen until Look
        // moves it.
        var item = Scene.Add<TakeableObject>("Item" + id, new Vector3(3, 0.6f, 1));
        item.id = id;
        Scene.Box(item.gameObject, new Vector3(0.4f, 0.4f, 0.4f));
        return item;
    }

    /// <summary>Brings the item before the player's eyes for a frame.</summary>
    static void Look(TakeableObject item)
    {
        // One frame at this position in front of the player lets the view register the item before
        // any action press.
        item.transform.position = new Vector3(0, 0.6f, 1);
        Engine.Step(0.02f);
    }

    [Fact]
    public void TipButtonFollowsTheBasicPuzzleThenTheBunkerThenThePlayingChapter()
    {
        TakeableObject item = Item(1), other = Item(3);
        var museum = Scene.Add<MuseumBehaviour>("Bunker", new Vector3(0, 0, 10));
        var zone = Scene.Box(museum.gameObject, new Vector3(4, 3, 4));
        zone.isTrigger = true;
        var light = Scene.Add("Light", default(Vector3), museum.transform);
        light.SetActive(false);
        museum.lights = new[] { light };
        var lightSwitch = Scene.Add<MuseumLightsSwitch>("Switch", new Vector3(0, 0.6f, 1.5f));
        Scene.Box(lightSwitch.gameObject, new Vector3(0.2f, 0.2f, 0.2f));
        Scene.Start();

        Tip("tips_firststeps_1");
        Tip("tips_firststeps_2");
        // Seeing item 1 moves the tip from step 2 to step 3, and taking then destroying it leads
        // to step 4.
        Look(item);
        Tip("tips_firststeps_3");
        Scene.ui.OnActionButton();
        item.OnDestroyItem();
        Tip("tips_firststeps_4");
        Scene.tips.OnCompleteStep(PuzzleType.Basic, 0);
        Tip("tips_firststeps_5");
        // Completing steps 1 and 2 together skips straight to tip 9.
        Scene.tips.OnCompleteStep(PuzzleType.Basic, 1);
        Scene.tips.OnCompleteStep(PuzzleType.Basic, 2);
        Tip("tips_firststeps_9");
        Look(other);
        Scene.ui.OnActionButton();
        Tip("tips_firststeps_10");
        other.OnDestroyItem();
        Tip("tips_firststeps_11");

        Scene.tips.OnCompletePuzzle(PuzzleType.Basic);
        Tip("tips_bunker_1");
        // After the basic puzzle completes, the bunker tip repeats on every press until the lights
        // are on.
        Tip("tips_bunker_1");

        // The frame lets the view reach the light switch, which sits just ahead of the player,
        // before the action press.
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
        Assert.Equal(1, museum.turnedOnLights);
        Assert.True(light.activeSelf);
        // The first press after the lights come on still shows the bunker tip, and the press after
        // it shows none.
        Tip("tips_bunker_1");
        Tip("");

        museum.SendMessage("OnTriggerEnter", Scene.player.GetComponent<CharacterController>());
        Assert.True(museum.entered);
        Tip("");

        // With chapter 12 playing, the AimGame puzzle's tips begin at tip 2.
        tv.currentChapter = new ChapterData { chapterID = 12 };
        tv.playingChapter = true;
        Tip("tips_minigame_2");
        Tip("tips_minigame_3");
    }

    [Fact]
    public void ChapterTipsRunOutAndUnknownItemsReadAsNotSeen()
    {
        var museum = Scene.Add<MuseumBehaviour>("Bunker");
        Scene.Start();
        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        Puzzle aim = Scene.tips.puzzles[1];
        try
        {
            // Id 99 is not among the AimGame items 20 and 21, so each of the three queries returns
            // false and logs one error naming the id.
            Assert.False(aim.ItemHasSeen(99));
            Assert.False(aim.ItemHasTaken(99));
            Assert.False(aim.ItemHasUsed(99));
            Assert.Equal(3, errors.Count);
            Assert.Contains("99", errors[0]);
        }
        finally
        {
            // The handler is removed in finally so that errors from later code are not collected.
            Application.logMessageReceived -= log;
        }

        Scene.tips.OnCompletePuzzle(PuzzleType.Basic);
        // The bunker is marked done through its fields rather than played through, leaving the
        // chapter tips next.
        museum.turnedOnLights = 1;
        museum.entered = true;
        tv.currentChapter = new ChapterData { chapterID = 12 };
        tv.playingChapter = true;
        foreach (int id in new[] { 20, 21 })
        {
            Scene.tips.OnSeenItem(id);
            Scene.tips.OnUsedItem(id);
        }
        // Seeing and using both items gives tip 6, which repeats, and completing step 0 leaves no
        // tip at all.
        Tip("tips_minigame_6");
        Tip("tips_minigame_6");
        Scene.tips.OnCompleteStep(PuzzleType.AimGame, 0);
        Tip("");
    }
}
