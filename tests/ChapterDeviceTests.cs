/*
 * Builds the bunker device and everything it touches, then drives chapters as a player would:
 * entering the platform trigger, taking the chalice, pressing action, running the intro,
 * collecting the mask piece and reading the message shown. Build takes keepPrefs, so calling it
 * again after Application.Quit checks what a restart restores from PlayerPrefs. The unlock array
 * holds six objects: five are wired to TV fields and the last to the tombs' opened cemetery, and
 * the tests assert which of them are shown. StartChapter seeds UnityEngine.Random, so the seed
 * passed to it picks the chapter that starts.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using VLB;
using Xunit;

/// <summary>The bunker's chapter device: platform, chalice, tape, recipes, mask pieces, saved progress.</summary>
public class ChapterDeviceTests
{
    TvBehaviour tv;
    TvPlatformBehaviour platform;
    TakeableObject cup;
    SecretDoorLockerWoodBehaviour locker;
    ElevatorDoorBehaviour elevator;
    MiniGameLogicBehaviour mini;
    GameObject[] unlock = new GameObject[6];
    GameObject gunCraft;

    static GameObject G(string name, Transform parent = null)
    {
        return Scene.Add(name, default(Vector3), parent);
    }

    static string Text()
    {
        return Scene.messages.messageTxt.text;
    }

    /// <summary>The device ahead of the player, six chapters and what UpdateSchool touches.</summary>
    void Build(bool keepPrefs = false)
    {
        Scene.Begin(keepPrefs);
        Scene.AddPlayer();
        tv = Scene.Add<TvBehaviour>("Tv", new Vector3(0, 0.6f, 1));
        Scene.Box(tv.gameObject, Vector3.one);
        // Both Animation components get all five clip names. The first test checks
        // IsPlaying("open") on tv.tv, and each chapter's animName is play.
        tv.tv = tv.gameObject.AddComponent<Animation>();
        tv.grialAnimation = G("GrialAnim").AddComponent<Animation>();
        G("Slot", tv.grialAnimation.transform);
        foreach (Animation a in new[] { tv.tv, tv.grialAnimation })
            foreach (string clip in new[] { "open", "put_cup", "spin", "play", "grial_movement" })
                a.AddClip(new AnimationClip(), clip);
        tv.table = G("Table").transform;
        tv.machine_cup = G("MachineCup");
        tv.flare = G("Flare");
        tv.vlb = Scene.Add<VolumetricLightBeam>("Beam");
        tv.picturesTrans = new Material();
        tv.noisePicture = new[] { G("Noise") };
        tv.vhsForTV = G("TvTape").transform;
        // One transform serves as both the tape's position and its end position.
        tv.vhsPosition = tv.vhsEndPosition = G("TapeSpot").transform;
        cup = Scene.Add<TakeableObject>("Cup", new Vector3(3, 0, 0));
        cup.id = 995;
        tv.grial_cup = cup.gameObject.AddComponent<GrialBehaviour>();
        cup.gameObject.AddComponent<TrailRenderer>();
        G("CupMesh", cup.transform);
        Scene.Add<ItemsManager>("Items").items = new[] { cup };
        tv.secretDoorLock = locker = Scene.Add<SecretDoorLockerWoodBehaviour>("Locker");
        // The locker starts opened; the third test sets CLOSED before Scene.Start to see a chapter
        // refused.
        locker.startingState = OpenCloseBehaviour.openState.OPENED;
        tv.blackDoor = Scene.Add<OpenCloseBehaviour>("BlackDoor");
        tv.pinkDoor = Scene.Add<OpenCloseBehaviour>("PinkDoor");
        for (int i = 0; i < 6; i++) unlock[i] = G("Unlock" + i);
        tv.usedBlackKey = unlock[0].transform;
        tv.recetaMunecaBomba = unlock[1].transform;
        tv.usedPinkKey = unlock[2].transform;
        tv.recetaPistolaChicles = unlock[3].transform;
        tv.recetaBotas = unlock[4].transform;
        var tombs = Scene.Add<TombsManager>("Tombs");
        tombs.openedCemetery = unlock[5];
        // unlock[5] starts hidden and the others start shown. After the restart with only
        // chapter_0 saved, only unlock[0] is expected to be shown.
        unlock[5].SetActive(false);
        tombs.stonesBehaviour = Scene.Add<StonesBehaviour>("Stones");
        tombs.stonesBehaviour.completedStones = G("DoneStones");
        tv.persianaElevador = Scene.Add<PersianaElevatorBehaviour>("Shutter");
        var cage = Scene.Add<ElevatorCageTrigger>("Cage");
        gunCraft = cage.gunCraft = G("GunCraft");
        // The gun craft stays hidden until the tape test sets chapter 3's recipe on the elevator.
        gunCraft.SetActive(false);
        cage.dollCraft = cage.bootsCraft = G("OtherCrafts");
        elevator = Scene.Add<ElevatorDoorBehaviour>("ElevatorDoor");
        Scene.Add<ShootMinigameCardBoardBehaviour>("CardBoard").pieceCompletedLine = G("PieceLine");
        mini = Scene.Add<MiniGameLogicBehaviour>("MiniGame");
        mini.scoreTxt = Scene.Add<TextMeshProUGUI>("Score");
        mini.timerTxt = Scene.Add<TextMeshProUGUI>("Timer");
        mini.maskPiece = Scene.Add<TakeableObject>("AimPiece");
        mini.maskPiece.gameObject.SetActive(false);
        Scene.Add<CinematicsManager>("Cinematics");
        platform = Scene.Add<TvPlatformBehaviour>("Platform");
        // Chapter 3's puzzle is of Skeleton type, with no steps and three items. While chapter 3
        // plays, the tape is expected to show the tips_skeleton_1 translation.
        Scene.tips.puzzles.Add(new Puzzle { chapterID = 3, type = PuzzleType.Skeleton, steps = new List<PuzzleStep>(),
            items = new List<PuzzleItem> { new PuzzleItem { id = 10 }, new PuzzleItem { id = 11 }, new PuzzleItem { id = 12 } } });
        for (int i = 0; i < 6; i++)
        {
            tv.pictures.Add(G("Picture" + i, Scene.Add<TouchableMessage>("Frame" + i).transform));
            tv.pictures[i].AddComponent<MeshRenderer>();
            tv.riverObjects.Add(G("River" + i));
            G("RiverPicture", tv.riverObjects[i].transform);
            var recipe = Scene.Add<CraftingRecipeBehaviour>("Recipe" + i);
            // Only the recipe in drawer 3 gets id 201, and the tape test takes that recipe to the
            // elevator while chapter 3 plays.
            recipe.id = i == 3 ? 201 : 0;
            tv.chapters.Add(new ChapterData { chapterID = i, chapterName = "chapter", animName = "play",
                drawer = G("Drawer" + i).transform, drawerButton = G("Button" + i).transform, drawerItem = recipe.gameObject,
                mask = G("Mask" + i), unlockObjects = new[] { G("Objects" + i) },
                maskPieceToCollect = i == 2 ? null : Scene.Add<TakeableObject>("Piece" + i).gameObject });
        }
    }

    void Enter()
    {
        // The trigger message is sent by name with the player's CharacterController, then a frame
        // is stepped before the asserts.
        platform.SendMessage("OnTriggerEnter", Scene.player.GetComponent<CharacterController>());
        Engine.Step(0.02f);
    }

    /// <summary>The chalice taken, the action on the device, then its intro.</summary>
    void StartChapter(int seed)
    {
        cup.Touched();
        // The seed is set after the chalice is taken and just before action, so the draws made
        // when action is pressed decide the chapter: 14 gives chapter 0 and 13 gives chapter 3 in
        // the tests below.
        Random.InitState(seed);
        Scene.ui.OnActionButton();
        Scene.Run(20f);
    }

    [Fact]
    public void ChapterStartsAtTheDeviceEndsWithItsMaskPieceAndIsKeptAfterARestart()
    {
        Build();
        Scene.Start();
        Enter();
        Assert.True(tv.tv.IsPlaying("open"));
        Scene.ui.OnActionButton();
        // Pressing action before the chalice is taken only gives the placement prompt.
        Assert.Equal("Something must be placed here.", Text());

        StartChapter(14);
        ChapterData chapter = tv.chapters[0];
        Assert.Same(chapter, tv.currentChapter);
        Assert.True(chapter.drawerItem.activeSelf && chapter.maskPieceToCollect.activeSelf && chapter.unlockObjects[0].activeSelf);
        Assert.False(cup.gameObject.activeSelf);
        // Once the intro has run, the player is free to move and act again.
        Assert.True(!Scene.player.blocked && Scene.player.canCheckAction && Scene.player.GetComponent<PlayerMovement>().enabled);

        chapter.maskPieceToCollect.GetComponent<TakeableObject>().Touched();
        // The chapter is saved as soon as the piece is touched, but the completion message only
        // appears after the 15 s run that follows.
        Assert.True(PlayerPrefs.HasKey("chapter_0"));
        Scene.Run(15f);
        Assert.Equal("Mask piece saved. 1 of 6 chapters completed.", Text());
        Assert.True(cup.gameObject.activeSelf);
        // Assert.Equal on Vector3 goes through its Equals, which accepts a squared difference
        // below 1e-10.
        Assert.Equal(new Vector3(3, 0, 0), cup.transform.position);
        Assert.False(Scene.player.blocked);

        Application.Quit();
        Build(true);
        Scene.Start();
        // With the scene built again and PlayerPrefs kept, Scene.Start is expected to restore
        // chapter 0 as completed, with its picture and mask shown.
        Assert.True(tv.chapters[0].completed && tv.pictures[0].activeSelf && tv.chapters[0].mask.activeSelf);
        // The black door is expected closed once chapter 0 is restored.
        Assert.Equal(OpenCloseBehaviour.openState.CLOSED, tv.blackDoor.state);
        for (int i = 0; i < 6; i++) Assert.Equal(i == 0, unlock[i].activeSelf);
    }

    [Fact]
    public void TapeGivesTheChapterTipAndTheRecipeSetOnTheElevatorUnlocksItsCraft()
    {
        Build();
        Scene.Start();
        tv.persianaElevador.Touched();
        // Touched before any recipe is set, the shutter refuses.
        Assert.Equal("The elevator shutter is locked.", Text());
        Enter();
        StartChapter(13);
        Assert.Same(tv.chapters[3], tv.currentChapter);

        Scene.Add<VhsBehaviour>("Tape").Touched();
        Scene.ui.OnActionButton();
        // The tape is taken, action is pressed at the device, and 2.5 s are run before the tip
        // text is compared.
        Scene.Run(2.5f);
        Assert.Equal(LocalizationManager.GetTranslation("tips_skeleton_1"), Text());

        Transform drawer = tv.currentChapter.drawer;
        // The drawer is expected 0.01 out, and back at 0 after the recipe is taken and 1.5 s are
        // run; both checks compare to four decimal places.
        Assert.Equal(-0.01f, drawer.localPosition.x, 4);
        tv.currentChapter.drawerItem.GetComponent<CraftingRecipeBehaviour>().Touched();
        Scene.Run(1.5f);
        Assert.Equal(0f, drawer.localPosition.x, 4);
        Assert.Equal("A recipe! Take it to the elevator.", Text());

        elevator.Touched();
        Assert.Equal("The recipe is set. A new craft is ready.", Text());
        Assert.True(gunCraft.activeSelf && unlock[3].activeSelf);
        // Setting the recipe leaves the player's hand empty, and the shutter then opens when
        // touched.
        Assert.False(Scene.player.hasObjectOnHand);
        tv.persianaElevador.Touched();
        Assert.Equal(OpenCloseBehaviour.openState.OPENED, tv.persianaElevador.state);
    }

    [Fact]
    public void LockerClosedRefusesAndTheAimGamePieceEndsTheLastChapter()
    {
        Build();
        // Chapters 0, 1, 3, 4 and 5 are saved before Scene.Start, which leaves chapter 2 as the
        // only one to play.
        foreach (int i in new[] { 0, 1, 3, 4, 5 }) PlayerPrefs.SetInt("chapter_" + i, 1);
        locker.startingState = OpenCloseBehaviour.openState.CLOSED;
        Scene.Start();
        Assert.True(cup.gameObject.activeSelf); // five done: the chalice stays for the last chapter
        Enter();
        StartChapter(0);
        Assert.Equal("Close the secret door behind you first.", Text());
        // With the locker closed, the chapter does not start.
        Assert.False(tv.playingChapter);

        locker.Touched();
        // After the locker is touched, the same action and a 20 s run start chapter 2.
        Scene.ui.OnActionButton();
        Scene.Run(20f);
        Assert.Same(tv.chapters[2], tv.currentChapter);
        mini.currentPoints = 100; // the aim game won: its piece shows
        mini.OnCompleteMinigame();
        mini.maskPiece.Touched();
        // Touching the aim game's piece saves chapter 2 straight away.
        Assert.True(PlayerPrefs.HasKey("chapter_2"));
        Scene.Run(15f);
        Assert.Equal("Congratulations! The mask is complete.", Text());
        // With all six chapters done, the chalice is hidden rather than returned.
        Assert.False(cup.gameObject.activeSelf);

        Enter();
        // Entering and pressing action again only gives the closing message.
        Scene.ui.OnActionButton();
        Assert.Equal("Every chapter is done. The end is coming soon.", Text());
    }
}
