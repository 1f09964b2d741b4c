/*
 * Tests trap-like objects driven by hand-made collisions and by the player's action, drop and
 * touch calls. The constructor adds a player, a main nun with a character controller and a single
 * rigidbody ragdoll joint, and a 20 by 20 floor tagged "Floor" that the tests use as the thing
 * struck. Hit sends OnCollisionEnter with an upward impulse and one contact at the component's own
 * position. Throw picks the box up, drops it, holds it at a chosen peak height for one frame and
 * then strikes it against the floor near the ground, so the outcome turns on how high it was
 * before landing.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>
/// The cookies box, the wooden trap door, the nails and the collectibles, touched by the player.
/// </summary>
public class TrapsTests
{
    ZombieBehaviour nun;
    BoxCollider floor;

    public TrapsTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
        // The nun is registered as the manager's main nun and placed behind the player at z -10.
        Scene.Add<NunsManager>("Nuns").mainNun = nun = Scene.Add<ZombieBehaviour>("Nun", new Vector3(0, 0, -10));
        nun.gameObject.AddComponent<CharacterController>();
        var joint = Scene.Add<Rigidbody>("NunHead", new Vector3(0, 1, -10));
        Scene.Box(joint.gameObject, Vector3.one);
        nun.ragdollJoints.Add(new RagDollElement { rb = joint });
        floor = Scene.Box(Scene.Add("Floor", new Vector3(0, -0.5f, 0)), new Vector3(20, 1, 20));
        floor.tag = "Floor";
    }

    static void Hit(Component c, Collider other, float impulse)
    {
        // Only the collider, the impulse and a single contact point are filled in; the impulse
        // points straight up with the given size.
        c.SendMessage("OnCollisionEnter", new Collision { collider = other, impulse = new Vector3(0, impulse, 0), contacts = new[] { new ContactPoint { point = c.transform.position } } });
    }

    void Throw(CookiesBoxBehaviour box, float peak)
    {
        // The box is first moved in front of the player and given a frame so the action press
        // picks it up.
        box.transform.position = new Vector3(0, 0.6f, 1);
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
        Scene.ui.OnDropButton();
        // One frame at the peak lets the box record that height before it is set down at 0.2 and
        // struck.
        box.transform.position = new Vector3(0, peak, 2);
        Engine.Step(0.02f);
        box.transform.position = new Vector3(0, 0.2f, 2);
        Hit(box, floor, 3);
    }

    [Fact]
    public void CookiesBoxBreaksDroppedFromFiveAndOnlyHintsFromTwo()
    {
        var box = Scene.Ahead<CookiesBoxBehaviour>("CookiesBox", 1f, 0.2f);
        box.gameObject.AddComponent<Rigidbody>();
        box.fallSound = "box_fall";
        box.tapa = Scene.Add("Lid", default(Vector3), box.transform).transform;
        // The lid starts with its collider off and its body kinematic, and the asserts after the
        // break check that both are switched.
        Scene.Box(box.tapa.gameObject, Vector3.one).enabled = false;
        box.tapa.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        box.masterKey = Scene.Add("MasterKey", default(Vector3), box.transform);
        box.masterKey.AddComponent<Rigidbody>().isKinematic = true;
        box.masterKey.SetActive(false);
        Scene.Start();

        // From a peak of 2 the box only hints, plays its fall sound and keeps the master key
        // hidden.
        Throw(box, 2f);
        Assert.Equal("It didn't break. Try dropping it from higher up.", Scene.messages.messageTxt.text);
        Assert.False(box.masterKey.activeSelf);
        Assert.True(Scene.Played("box_fall"));

        // From a peak of 5 it breaks: the key is unparented, shown and made dynamic, the lid is
        // released, and a solve_puzzle analytics event names CookiesBox.
        Throw(box, 5f);
        Assert.Equal("The box broke open!", Scene.messages.messageTxt.text);
        Assert.True(box.masterKey.activeSelf);
        Assert.Null(box.masterKey.transform.parent);
        Assert.False(box.masterKey.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(box.tapa.parent);
        Assert.True(box.tapa.GetComponent<BoxCollider>().enabled);
        Assert.False(box.tapa.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains(Analytics.events, e => e.name == "solve_puzzle" && (string)e.data["puzzle"] == "CookiesBox");
    }

    [Fact]
    public void TrapDoorTouchedFallsAndSwitchesOnTriggerAndLinkAndResetRestoresIt()
    {
        var door = Scene.Ahead<WoodTrapDoorBehaviour>("TrapDoor", 1f, 0.2f);
        var body = door.gameObject.AddComponent<Rigidbody>();
        door.forceVector = new Vector3(0, 0, 2);
        door.nunEntranceTrigger = Scene.Add("NunEntrance");
        door.seeCollider = Scene.Add<EasyModeColliderBehaviour>("SeeCollider", new Vector3(5, 0, 0));
        var seeBox = Scene.Box(door.seeCollider.gameObject, Vector3.one);
        door.seeCollider.gameObject.AddComponent<Pathfinding.NavmeshCut>();
        door.ladder = Scene.Add<LadderBehaviour>("Ladder");
        door.ladder.nodelink = Scene.Add("NodeLink", default(Vector3), door.ladder.transform).transform;
        var box = door.GetComponent<BoxCollider>();
        var nunController = nun.GetComponent<CharacterController>();
        Scene.Start();
        // The ladder's node link starts inactive and is expected to switch on only when the door
        // falls.
        Assert.False(door.ladder.nodelink.gameObject.activeSelf);

        // One action press releases the door: it stops being interactable, turns dynamic with its
        // velocity set to forceVector (0, 0, 2), enables the nun entrance and the node link,
        // disables the see collider, and ignores collisions with the nun's controller.
        Scene.ui.OnActionButton();

        Assert.False(door.interactuable);
        Assert.False(body.isKinematic);
        Assert.Equal(door.forceVector, body.velocity);
        Assert.True(door.nunEntranceTrigger.activeSelf);
        Assert.True(door.ladder.nodelink.gameObject.activeSelf);
        Assert.False(seeBox.enabled);
        Assert.True(Physics.GetIgnoreCollision(box, nunController));
        // The fall sound plays when the door strikes the floor.
        Hit(door, floor, 1);
        Assert.True(Scene.Played("wood_trapdoor"));

        // The door is moved away first so the reset can be seen returning it to its start
        // position.
        door.transform.position = new Vector3(0, 0, 2);
        door.Reset();

        Assert.Equal(new Vector3(0, 0.6f, 1), door.transform.position);
        Assert.True(door.interactuable);
        Assert.True(body.isKinematic);
        Assert.False(door.nunEntranceTrigger.activeSelf);
        Assert.True(seeBox.enabled);
        Assert.False(Physics.GetIgnoreCollision(box, nunController));
    }

    [Fact]
    public void NailsComeOutOnlyWithTheHammerAndTheLastFreesTheDoor()
    {
        var door = Scene.Add<OpenCloseBehaviour>("Door", new Vector3(3, 0, 0));
        // The door starts locked and the nails hold the planks to it.
        door.startInteractuable = false;
        var blocker = Scene.Add<TrapDoorBlockerBehaviour>("Planks", default(Vector3), door.transform);
        var planks = blocker.gameObject.AddComponent<Rigidbody>();
        planks.isKinematic = true;
        blocker.door = door;
        var nails = new List<ClavoBehaviour> { Scene.Ahead<ClavoBehaviour>("Nail1", 1f, 0.2f), Scene.Ahead<ClavoBehaviour>("Nail2", 1.2f, 0.2f) };
        nails.ForEach(n => { n.blocker = blocker; blocker.clavos.Add(n.transform); });
        // The hammer has id 30 and sits below the floor, out of view, until touched.
        var hammer = Scene.Add<TakeableObject>("Hammer", new Vector3(0, -3, 0));
        hammer.id = 30;
        Scene.Start();

        // Without a hammer the action on the first nail only shows a message and leaves the nail
        // in place.
        Scene.ui.OnActionButton();
        Assert.Equal("You need a hammer to pull this nail out.", Scene.messages.messageTxt.text);
        Assert.True(nails[0].gameObject.activeSelf);

        // Touching the hammer puts it in the player's hand, after which the action removes the
        // first nail.
        hammer.Touched();
        Scene.ui.OnActionButton();
        Assert.False(nails[0].gameObject.activeSelf);
        Assert.True(Scene.Played("remove_nail"));
        // The door stays locked while one nail remains.
        Assert.False(door.interactuable);

        // A frame lets the view move on to the second nail, which sits slightly further ahead,
        // once the first is hidden.
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
        Assert.False(nails[1].gameObject.activeSelf);
        // Removing the last nail unlocks the door and lets the planks fall free of it.
        Assert.True(door.interactuable);
        Assert.False(planks.isKinematic);
        Assert.Null(blocker.transform.parent);
    }

    [Fact]
    public void CollectiblesTouchedHideAndPlayTheirFallSound()
    {
        var items = new List<TouchableElement>
        {
            Scene.Ahead<DenisItemBehaviour>("Denis", 1f, 0.2f), Scene.Ahead<DisowskyItemBehaviour>("Disowsky", 1f, 0.2f),
            Scene.Ahead<FebatistaItemBehaviour>("Febatista", 1f, 0.2f), Scene.Ahead<FeromonasItemBehaviour>("Feromonas", 1f, 0.2f),
            Scene.Ahead<FunHouseItemBehaviour>("FunHouse", 1f, 0.2f), Scene.Ahead<zbingzItemBehaviour>("zbingz", 1f, 0.2f),
        };
        var underwear = Scene.Ahead<UnderWearBehaviour>("UnderWear", 1f, 0.2f);
        underwear.totakeItem = Scene.Add<TakeableObject>("Pants", new Vector3(4, 0, 0));
        Scene.Start();

        foreach (var item in items)
        {
            // Requests are cleared for each item so Played only sees the sounds of the current
            // item.
            MasterAudio.requests.Clear();
            // Even an impulse of 0.01 is enough for the fall sound to play.
            Hit(item, floor, 0.01f);
            Assert.True(Scene.Played("caer_objeto_03"), item.name);
            item.Touched();
            Assert.False(item.gameObject.activeSelf, item.name);
            Assert.True(Scene.Played("hide"), item.name);
        }

        // Touching the underwear hides it and places its totakeItem in the player's hand.
        underwear.Touched();
        Assert.False(underwear.gameObject.activeSelf);
        Assert.Same(underwear.totakeItem, Scene.player.objectOnHand);
    }
}
