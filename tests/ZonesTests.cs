/*
 * Tests trigger zones and scene settings, mostly by sending OnTriggerEnter or OnTriggerExit with
 * the player's CharacterController or with some other collider. AddFire gives the look object a
 * camera move animation that has a player ragdoll, which the fire tests need, and returns a fire
 * trigger. Other tests set the difficulty mode and check the settings it applies, pick an easter
 * egg by the player's name, and drag across zones that turn the look camera. Fades reads
 * MasterAudio's recorded requests to list the volumes a sound group was faded to.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Zones the player walks into (fire, messages, ambient sound, the ball catcher), the difficulty
/// settings, the easter eggs and the drag zones.
/// </summary>
public class ZonesTests
{
    public ZonesTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
    }

    static Collider PlayerCol
    {
        // Zones are expected to treat this controller as the player and to ignore any other
        // collider.
        get { return Scene.player.GetComponent<CharacterController>(); }
    }

    static FireTrigger AddFire(out CameraMoveAnimation cam)
    {
        cam = Scene.look.gameObject.AddComponent<CameraMoveAnimation>();
        cam.playerRagDoll = Scene.player.gameObject.AddComponent<PlayerRagDoll>();
        return Scene.Add<FireTrigger>("Fire");
    }

    [Fact]
    public void FireKillsThePlayerDroppingTheHeldItemButSparesTheBaby()
    {
        CameraMoveAnimation cam;
        var fire = AddFire(out cam);
        var ranking = Scene.Add<RankingManager>("Ranking");
        // The ranking is disabled so only the timer state set by the death is checked.
        ranking.enabled = false;
        var item = Scene.Add<TakeableObject>("Candle");
        item.gameObject.AddComponent<Rigidbody>();
        Scene.Start();
        // The candle is taken into the hand so the death has an item to drop.
        item.Touched();
        // A camera tween is running when the player dies, yet after the run the camera ends at (0,
        // 0.6, 0) rather than at the tween's target.
        cam.transform.DOLocalMove(new Vector3(0, 2, 0), 1);

        // With the baby flag on, the fire leaves the player unblocked.
        PlayersManager.instance.isBaby = true;
        fire.SendMessage("OnTriggerEnter", PlayerCol);
        Assert.False(Scene.player.blocked);

        PlayersManager.instance.isBaby = false;
        // recordMode is on only for the fatal entry and is turned off again at once, since the
        // flag is static and would carry over into other tests.
        VariablesGlobales.recordMode = true;
        fire.SendMessage("OnTriggerEnter", PlayerCol);
        VariablesGlobales.recordMode = false;
        // Running one second lets the death sequence finish before the asserts.
        Scene.Run(1);

        Assert.True(Scene.player.blocked);
        Assert.False(cam.canAnimate);
        Assert.False(Scene.look.canLook);
        Assert.Equal(new Vector3(0, 0.6f, 0), cam.transform.localPosition);
        Assert.False(Scene.player.hasObjectOnHand);
        Assert.Null(item.transform.parent);
        Assert.False(item.rb.isKinematic);
        Assert.Equal(RankingManager.TimerState.Finished, ranking.timerState);
    }

    [Fact]
    public void MessageZonesShowTheirMessageOnceAndOnlyToThePlayer()
    {
        var devs = Scene.Add<DevsMessageTrigger>("DevsZone");
        var window = Scene.Add<WindowMessageTrigger>("WindowZone");
        var box = Scene.Box(Scene.Add("Box"), Vector3.one);
        Scene.Start();

        // For each zone, a plain box is ignored, the player gets the text, and a second entry
        // after hiding shows nothing.
        foreach (var (zone, text) in new (Component, string)[] { (devs, "The developers are still working on this area."), (window, "Maybe something can get in through this window.") })
        {
            Scene.messages.HideMessage();
            zone.SendMessage("OnTriggerEnter", box);
            Assert.False(Scene.messages.messagePanel.activeSelf);
            zone.SendMessage("OnTriggerEnter", PlayerCol);
            Assert.Equal(text, Scene.messages.messageTxt.text);
            Scene.messages.HideMessage();
            zone.SendMessage("OnTriggerEnter", PlayerCol);
            Assert.False(Scene.messages.messagePanel.activeSelf);
        }
    }

    [Fact]
    public void BallCatcherDestroysGumBallsAndNothingElse()
    {
        var catcher = Scene.Add<DestroyBalls>("Catcher");
        var ball = Scene.Box(Scene.Add<ShootBehaviour>("GumBall").gameObject, Vector3.one);
        var box = Scene.Box(Scene.Add("Box"), Vector3.one);
        Scene.Start();

        catcher.SendMessage("OnTriggerEnter", ball);
        catcher.SendMessage("OnTriggerEnter", box);
        // The frame is needed because Unity removes destroyed objects only at the end of a frame;
        // the null checks use Unity's overloaded equality for destroyed objects.
        Engine.Step(0.02f);

        Assert.True(ball.gameObject == null);
        Assert.True(box.gameObject != null);
    }

    [Fact]
    public void AmbientSoundFadesInOnEnteringItsZonesAndOutOnLeavingTheLast()
    {
        var ambient = Scene.Add<CustomAmbientAudio>("Ambient");
        ambient.soundGroup = "rain";
        for (int i = 0; i < 2; i++)
        {
            var zone = Scene.Add<CustomAmbientAudioZone>("Zone" + i);
            // Start is expected to turn these colliders into triggers and these bodies kinematic.
            zone.gameObject.AddComponent<BoxCollider>();
            zone.gameObject.AddComponent<Rigidbody>();
            ambient.zones.Add(zone);
        }
        var zones = ambient.zones;
        Scene.Start();
        Assert.True(zones[0].GetComponent<BoxCollider>().isTrigger);
        Assert.True(zones[1].GetComponent<Rigidbody>().isKinematic);

        // Entering both zones and leaving one gives a single fade up to 1: a second entry adds no
        // fade, and leaving one while inside the other does not fade out.
        zones[0].SendMessage("OnTriggerEnter", PlayerCol);
        zones[1].SendMessage("OnTriggerEnter", PlayerCol);
        zones[0].SendMessage("OnTriggerExit", PlayerCol);
        Assert.Equal(new[] { 1f }, Fades("rain"));

        // Leaving the last zone adds the fade down to 0.
        zones[1].SendMessage("OnTriggerExit", PlayerCol);
        Assert.Equal(new[] { 1f, 0f }, Fades("rain"));
    }

    static float[] Fades(string group)
    {
        return MasterAudio.requests.Where(r => r.call == "FadeSoundGroupToVolume" && r.sound == group).Select(r => r.volume).ToArray();
    }

    [Fact]
    public void EachDifficultyModeSetsFarPlaneFogSightAndReachAndMovesEasyColliders()
    {
        // Each tuple holds a mode, its far clip plane and whether fog stays on; only mode 4 keeps
        // fog and the short far plane of 8.
        foreach (var (mode, far, fog) in new[] { (4, 8f, true), (3, 40f, false), (2, 40f, false), (1, 40f, false), (0, 40f, false) })
        {
            // Each mode starts from a fresh scene, and the static settings are set again before
            // Start.
            Scene.Begin();
            VariablesGlobales.difficultyMode = mode;
            VariablesGlobales.distanceToInteract = 3;
            RenderSettings.fog = true;
            var nuns = Scene.Add<NunsManager>("Nuns");
            nuns.distanceToSeePlayer = 0;
            var difficulty = Scene.Add<DifficultyManager>("Difficulty");
            difficulty.mainCamera = Scene.Add<Camera>("Camera");
            var easy = Scene.Add<EasyModeColliderBehaviour>("EasyCollider");
            easy.automatic = true;
            var easyBox = Scene.Box(easy.gameObject, Vector3.one);
            var cut = easy.gameObject.AddComponent<Pathfinding.NavmeshCut>();
            Scene.Start();

            Assert.Equal(far, difficulty.mainCamera.farClipPlane);
            Assert.Equal(fog, RenderSettings.fog);
            Assert.Equal(mode == 4 ? 8f : 5.5f, RenderSettings.fogEndDistance);
            // Reach becomes 1.6 in every mode, starting from 3, and nuns see 5 units in modes 2
            // and 4 and 15 otherwise.
            Assert.Equal(1.6f, VariablesGlobales.distanceToInteract);
            Assert.Equal(mode == 2 || mode == 4 ? 5f : 15f, nuns.distanceToSeePlayer);
            // Only mode 0 enables the easy collider and gives its navmesh cut a 1 by 1 rectangle.
            Assert.Equal(mode == 0, easyBox.enabled);
            Assert.Equal(mode == 0 ? new Vector2(1, 1) : Vector2.zero, cut.rectangleSize);
        }
    }

    [Fact]
    public void EasterEggNameShowsItsItemAndDropsItOnDeathAndHidesFunBabe()
    {
        var eggs = Scene.Add<EasterEggsManager>("EasterEggs");
        var hat = Scene.Add<Rigidbody>("Hat", new Vector3(5, 0, 0));
        hat.isKinematic = true;
        hat.gameObject.SetActive(false);
        eggs.easterEggs.Add(new EasterEggData { name = "Zbingz", item = hat.gameObject, releaseOnDead = true });
        var babe = Scene.Add<FunBabeBehaviour>("FunBabe");
        Scene.Add<AchievementsManager>("Achievements");
        CameraMoveAnimation cam;
        var fire = AddFire(out cam);
        // Naming the player Zbingz during Start matches the easter egg; ownName is turned off
        // again at once, since it is static and would carry over into other tests.
        VariablesGlobales.ownName = true;
        VariablesGlobales.playerOwnName = "Zbingz";
        Scene.Start();
        VariablesGlobales.ownName = false;

        // The match shows the hat, hides the fun babe and sends an easter_egg analytics event
        // carrying the name.
        Assert.True(hat.gameObject.activeSelf);
        Assert.False(babe.gameObject.activeSelf);
        Assert.Contains(Analytics.events, e => e.name == "easter_egg" && (string)e.data["name"] == "Zbingz");

        // The hat is hidden again so that its release on death can be seen.
        hat.gameObject.SetActive(false);
        fire.SendMessage("OnTriggerEnter", PlayerCol);

        // The death shows the hat again, makes it dynamic and places it at (0, 1.8, 0.2).
        Assert.True(hat.gameObject.activeSelf);
        Assert.False(hat.isKinematic);
        Assert.Equal(new Vector3(0, 1.8f, 0.2f), hat.transform.position);
    }

    [Fact]
    public void DraggingTurnsTheLookCameraButNotWhileLookingIsOff()
    {
        var zones = new IDragHandler[] { Scene.Add<DragZone>("DragZone"), Scene.Add<DraggingZone>("DraggingZone") };
        Scene.Start();
        var drag = new PointerEventData { delta = new Vector2(100, 0) };

        foreach (var zone in zones)
        {
            // The rotation is reset so that each zone's turn is measured from zero.
            Scene.look.transform.localRotation = Quaternion.identity;
            ((IBeginDragHandler)zone).OnBeginDrag(drag);
            zone.OnDrag(drag);
            ((IEndDragHandler)zone).OnEndDrag(drag);
            // A horizontal drag of 100 turns the camera 20 degrees, checked to two decimals.
            Assert.Equal(20f, Scene.look.transform.localEulerAngles.y, 2);

            Scene.look.canLook = false;
            // With looking off, a drag leaves the angle unchanged; canLook is turned back on so
            // the next zone can turn the camera.
            zone.OnDrag(drag);
            Assert.Equal(20f, Scene.look.transform.localEulerAngles.y, 2);
            Scene.look.canLook = true;
        }
    }
}
