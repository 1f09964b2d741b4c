/*
 * Places the player in front of one object per test and presses the UI's action and drop buttons.
 * It checks what ends up in the hand, the seen and taken flags of the tips puzzle, door states and
 * angles, and the message panel. Each test starts a fresh scene with one puzzle holding item id 7,
 * which the key's id matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's hand and touch, doors and messages, as the game UI's action and drop buttons
/// drive them.
/// </summary>
public class CoreTests
{
    TakeableObject item;
    PuzzleItem tipItem;

    public CoreTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
        // The tip item shares id 7 with the key, so seeing and taking the key marks it.
        tipItem = new PuzzleItem { id = 7 };
        Scene.tips.puzzles.Add(new Puzzle { items = new List<PuzzleItem> { tipItem }, steps = new List<PuzzleStep>() });
    }

    [Fact]
    public void ActionTakesTheItemLookedAtAndDropReleasesIt()
    {
        // Ahead places the key at distance 1, within reach; the 2.5 used in the last test is out
        // of reach.
        item = Scene.Ahead<TakeableObject>("Key", 1f, 0.4f);
        item.id = 7;
        item.gameObject.AddComponent<Rigidbody>();
        Scene.Start();

        // Start already marks the key as seen, before any press, because the player is looking at
        // it.
        Assert.True(tipItem.hasSeen);
        Scene.ui.OnActionButton();

        Assert.True(PlayersManager.instance.HasObject(7));
        Assert.True(tipItem.hasTaken);
        Assert.Equal(Scene.player.hand, item.transform.parent);
        // While held, the item's body is kinematic, and the next step finds no action target
        // because the item is now in the hand.
        Assert.True(item.rb.isKinematic);
        Engine.Step(0.02f);
        Assert.Null(Scene.player.actionTarget);

        Scene.ui.OnDropButton();

        Assert.False(PlayersManager.instance.HasObject(7));
        Assert.Null(item.transform.parent);
        Assert.False(item.rb.isKinematic);
    }

    [Fact]
    public void ActionOpensAndClosesADoorButNotOneClosedForever()
    {
        var door = Scene.Ahead<OpenCloseBehaviour>("Door", 1f, 0.4f);
        Scene.Start();

        // Each press swings the door, to 90 degrees open after one second and back to 0 after the
        // next.
        Scene.ui.OnActionButton();
        Scene.Run(1f);
        Assert.Equal(OpenCloseBehaviour.openState.OPENED, door.state);
        Assert.Equal(90f, door.transform.localEulerAngles.y, 2);

        Scene.ui.OnActionButton();
        Scene.Run(1f);
        Assert.Equal(OpenCloseBehaviour.openState.CLOSED, door.state);
        Assert.Equal(0f, door.transform.localEulerAngles.y, 2);

        // A door closed forever stays at 0 degrees and shows a message instead; the panel has
        // hidden again 2.5 s later.
        door.state = OpenCloseBehaviour.openState.CLOSED_FOREVER;
        Scene.ui.OnActionButton();
        Scene.Run(1f);
        Assert.Equal(0f, door.transform.localEulerAngles.y, 2);
        Assert.True(Scene.messages.messagePanel.activeSelf);
        Assert.Equal("This door won't open.", Scene.messages.messageTxt.text);

        Scene.Run(2.5f);
        Assert.False(Scene.messages.messagePanel.activeSelf);
    }

    [Fact]
    public void ElementsOutOfReachOrNotInteractuableAreNotTouched()
    {
        var far = Scene.Ahead<OpenCloseBehaviour>("FarDoor", 2.5f, 0.4f);
        Scene.Start();
        Scene.ui.OnActionButton();
        Assert.Equal(OpenCloseBehaviour.openState.CLOSED, far.state);

        // The door is moved back into reach, but it is still skipped while not interactuable, and
        // again while the player cannot check actions.
        far.transform.position = new Vector3(0, 0.6f, 1f);
        far.interactuable = false;
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
        Assert.Equal(OpenCloseBehaviour.openState.CLOSED, far.state);

        far.interactuable = true;
        Scene.player.canCheckAction = false;
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
        Assert.Equal(OpenCloseBehaviour.openState.CLOSED, far.state);
    }
}
