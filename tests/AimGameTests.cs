/*
 * Plays the aim minigame through the player's look direction and the UI buttons, in a scene the
 * constructor builds anew for each test: an inactive TV, a chicken machine with food, a two-line
 * score board, five lanes and five targets, and a boxed gun with its resting place. TakeGun and
 * Shoot point the look transform at an object before pressing a button. Play steps 0.05 s frames
 * while the game is playing. On each frame it shoots the active, unhit targets its filter accepts
 * and checks that at most four targets are in use at once.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The aim game: the gun taken and fired with the fire button, the start target, rounds of
/// targets, the score, the bonus time and the cardboard board.
/// </summary>
public class AimGameTests
{
    MiniGameLogicBehaviour game;
    MiniGameGunBehaviour gun;
    TouchableChickenMachine machine;
    ShootMinigameCardBoardBehaviour board;

    public AimGameTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
        // UnityEngine.Random is seeded before the game objects are added, so whatever the game
        // draws from it repeats on every run and the round and score assertions stay stable.
        Random.InitState(3);
        var tv = Scene.Add("Tv");
        tv.SetActive(false);
        TvBehaviour.instance = tv.AddComponent<TvBehaviour>();
        machine = Scene.Add<TouchableChickenMachine>("Machine", new Vector3(20, 0, 0));
        machine.food = Scene.Add("Food");
        // Both flags start true so the start target can be accepted; the second test clears them
        // one at a time to see the refusals.
        machine.hasChicken = machine.hasFood = true;
        board = Scene.Add<ShootMinigameCardBoardBehaviour>("Board");
        board.pieceCompletedLine = Hidden("PieceLine");
        board.lines = new TMP_Text[] { Scene.Add<TextMeshProUGUI>("Line1"), Scene.Add<TextMeshProUGUI>("Line2") };

        game = Scene.Add<MiniGameLogicBehaviour>("Game");
        game.durationInSeconds = 20;
        game.chickenMachine = machine;
        game.scoreTxt = Scene.Add<TextMeshProUGUI>("Score");
        game.timerTxt = Scene.Add<TextMeshProUGUI>("Timer");
        game.finishButton = Hidden("FinishButton");
        game.maskPiece = Hidden("MaskPiece").AddComponent<TakeableObject>();
        game.startButton = Target("Start", new Vector3(-4, 0.6f, 2));
        // This builds five lanes, one unit apart in height from 0.6 to 4.6 at z 8, each with a
        // start, an end and a resting point.
        for (int i = 0; i < 5; i++)
        {
            float y = 0.6f + i;
            game.movements.Add(new MovementData
            {
                start = Scene.Add("From", new Vector3(-3, y, 8)).transform,
                end = Scene.Add("To", new Vector3(3, y, 8)).transform,
                staticPosition = Scene.Add("Stand", new Vector3(0, y, 8)).transform
            });
            // Trace of the five targets: i 0 and 1 are Points, 2 and 3 are Penalty, and 4 is Time.
            // The even indices (0, 2, 4) are dynamic. Points and Penalty targets carry 50, and the
            // Time target carries 5.
            var type = i < 2 ? MiniGameTargetType.Points : i < 4 ? MiniGameTargetType.Penalty : MiniGameTargetType.Time;
            var target = Target("Target", Vector3.zero);
            // Targets start hidden; Play only fires at those the game has made active.
            target.gameObject.SetActive(false);
            game.targets.Add(new TargetData { obj = target, type = type, dynamic = i % 2 == 0, value = i < 4 ? 50 : 5 });
        }
        gun = Scene.Add<MiniGameGunBehaviour>("Gun", new Vector3(0, 0.6f, 1));
        // The box gives the gun the Collider whose enabled flag the second test checks after the
        // drop.
        Scene.Box(gun.gameObject, new Vector3(0.2f, 0.2f, 0.2f));
        gun.place = Scene.Add("GunPlace", new Vector3(0, 0.6f, 1)).transform;
    }

    static GameObject Hidden(string name)
    {
        var go = Scene.Add(name);
        go.SetActive(false);
        return go;
    }

    static MinigameTargetComponent Target(string name, Vector3 position)
    {
        var target = Scene.Add<MinigameTargetComponent>(name, position);
        Scene.Box(target.gameObject, new Vector3(0.5f, 0.5f, 0.5f));
        return target;
    }

    /// <summary>Looks at the object and presses the fire button.</summary>
    static void Shoot(Component c)
    {
        Scene.look.transform.LookAt(c.transform.position);
        Scene.ui.OnStartButton();
    }

    static void TakeGun()
    {
        Scene.look.transform.LookAt(MiniGameGunBehaviour.instance.transform.position);
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
    }

    /// <summary>Runs frames while the game plays, shooting each fresh target the filter picks.</summary>
    void Play(System.Func<TargetData, bool> shoot)
    {
        // 1200 frames of 0.05 s cap the loop at 60 s of game time, well past the 20 s duration
        // plus bonus time, so a game that never ends fails the asserts instead of hanging.
        for (int i = 0; i < 1200 && game.isPlaying; i++)
        {
            Engine.Step(0.05f);
            foreach (TargetData t in game.targets)
                if (t.obj.gameObject.activeSelf && !t.obj.hit && shoot(t)) Shoot(t.obj);
            // This is checked every frame, so a round that puts more than four targets in use
            // fails at the frame where it happens.
            Assert.True(game.targets.Count(t => t.inUse) <= 4);
        }
    }

    [Fact]
    public void PlayerTakesTheGunStartsTheGameAndTheScoreGoesOnTheBoard()
    {
        Scene.Start();
        TakeGun();
        Assert.True(game.minigameEnabled && game.finishButton.activeSelf);

        Shoot(game.startButton);
        Assert.True(game.isPlaying);
        Assert.False(game.finishButton.activeSelf);
        float started = Time.time;
        bool bonus = false;
        Play(t =>
        {
            bonus |= t.type == MiniGameTargetType.Time;
            // Trace: two Points hits of 50 reach 100, after which Points targets are let through.
            // The Time target is always shot and no Penalty target is, so the final score is
            // exactly 100.
            return t.type == MiniGameTargetType.Time || t.type == MiniGameTargetType.Points && game.currentPoints < 100;
        });

        Assert.False(game.isPlaying);
        Assert.True(bonus);
        // The game is expected to run past its 20 s duration, to more than 25.5 s, with Time
        // targets shot along the way.
        Assert.True(Time.time - started > 25.5f);
        Assert.True(game.rounds >= 3);
        Assert.Equal(100, game.currentPoints);
        Assert.Equal("100", game.scoreTxt.text);
        Assert.Equal("100", board.lines[0].text);
        Assert.True(game.maskPiece.gameObject.activeSelf && board.pieceCompletedLine.activeSelf);
        Assert.True(game.finishButton.activeSelf);
        // The game uses up the machine's food: hasFood is expected false once it ends.
        Assert.False(machine.hasFood);
        Assert.True(game.targets.All(t => !t.inUse && !t.obj.gameObject.activeSelf) && game.movements.All(m => !m.inUse));
    }

    [Fact]
    public void StartIsRefusedUntilTheMachineIsReadyPointsStayAboveZeroAndFinishOrDropEndsHolding()
    {
        machine.hasChicken = false;
        Scene.Start();
        TakeGun();
        Shoot(game.startButton);
        // The start is refused while the machine has no chicken, and the message is read back from
        // the player's message text.
        Assert.False(game.isPlaying);
        Assert.Equal("The machine needs a chicken and its food first.", Scene.messages.messageTxt.text);
        machine.hasChicken = true;
        machine.hasFood = false;
        Scene.Run(0.5f);
        Shoot(game.startButton);
        // The start is refused again with a chicken but no food; only the third shot, with both
        // flags true, starts the game.
        Assert.False(game.isPlaying);

        machine.hasFood = true;
        Scene.Run(0.5f);
        Shoot(game.startButton);
        Assert.True(game.isPlaying);
        // Only Penalty targets are shot, at 50 each, yet the score is expected at 0, not below it.
        Play(t => t.type == MiniGameTargetType.Penalty);
        Assert.True(Scene.Played("minigame_lose_points"));
        Assert.Equal(0, game.currentPoints);
        board.AddNewScore(40);
        // The new 40 goes on the first line, and the 0 the game just ended with moves to the
        // second line.
        Assert.Equal(new[] { "40", "0" }, board.lines.Select(l => l.text));

        game.OnFinishButtonClicked();
        Assert.False(game.minigameEnabled || game.finishButton.activeSelf || Scene.player.hasObjectOnHand);
        // Finishing puts the gun back under gun.place and leaves the player's hand empty.
        Assert.Equal(gun.place, gun.transform.parent);

        TakeGun();
        Assert.True(game.minigameEnabled && Scene.player.objectOnHand == gun);
        Scene.ui.OnDropButton();
        Assert.False(game.minigameEnabled || game.finishButton.activeSelf);
        Assert.Equal(gun.place, gun.transform.parent);
        // Dropping the gun ends the game's hold the same way and turns its collider back on.
        Assert.True(gun.GetComponent<Collider>().enabled);
    }
}
