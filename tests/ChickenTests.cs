/*
 * Builds a small scene with the player, a chicken machine and its remote button. It then drives
 * chickens and a child through Scene.Run and Engine.Step, checking their states, parents,
 * animations and played sounds. xUnit makes a new instance for each test, so the constructor gives
 * every test a fresh scene with the same random seed. Chicken and Model assemble a chicken with
 * the child objects its behaviour switches on and off. Touch repeats the player's action press on
 * one chosen object.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The chickens (walking to food, carried, the chicken machine, gum, death) and the child.
/// </summary>
public class ChickenTests
{
    /// <summary>
    /// The machine and button are rebuilt for each test by the constructor.
    /// </summary>
    TouchableChickenMachine machine;
    ChickenMachineButtonBehaviour button;

    public ChickenTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
        // A fixed seed keeps any random choice made during the tests the same on every run.
        Random.InitState(7);
        machine = Scene.Add<TouchableChickenMachine>("Machine", new Vector3(6, 0, -4));
        // Scene.Box gives the machine a collider, so the player's action press can find it.
        Scene.Box(machine.gameObject, new Vector3(0.5f, 0.5f, 0.5f));
        machine.chickenPlace = Scene.Add("ChickenPlace", new Vector3(6, 0, -5)).transform;
        // The machine's food starts hidden; the first test expects it to show only after the
        // button feeds the machine.
        machine.food = Scene.Add("MachineFood");
        machine.food.SetActive(false);
        button = Scene.Add<ChickenMachineButtonBehaviour>("MachineButton", new Vector3(-6, 0, -4));
        Scene.Box(button.gameObject, new Vector3(0.3f, 0.3f, 0.3f));
    }

    /// <summary>
    /// Adds an Animation on a child named Model at the owner's position and registers one empty
    /// looping clip per name, so IsPlaying checks on those names work.
    /// </summary>
    static Animation Model(GameObject owner, params string[] clips)
    {
        var anim = Scene.Add<Animation>("Model", owner.transform.position, owner.transform);
        foreach (string clip in clips) anim.AddClip(new AnimationClip { wrapMode = WrapMode.Loop }, clip);
        return anim;
    }

    /// <summary>
    /// Returns an inactive child at the parent's position, for parts the behaviour shows later,
    /// such as gum, blood or the grilled chicken.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        var go = Scene.Add(name, parent.position, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The takeable component points back to the behaviour through ia. Home sits six units further
    /// on z, for example (0,0,9) for a chicken at (0,0,3).
    /// </summary>
    static ChickenBehaviour Chicken(Vector3 position)
    {
        var go = Scene.Add("Chicken", position);
        go.AddComponent<CharacterController>();
        var chicken = go.AddComponent<ChickenBehaviour>();
        go.AddComponent<ChickenTakeable>().ia = chicken;
        chicken.anim = Model(go, "walk", "idle1", "idle2", "eat", "has_gum");
        chicken.homePosition = Scene.Add("Home", position + new Vector3(0, 0, 6)).transform;
        chicken.gumObject = Hidden("Gum", go.transform);
        chicken.blood = Hidden("Blood", go.transform);
        chicken.particles = Hidden("Particles", go.transform);
        // Smoke is parented under the already hidden particles, so it stays inactive in the
        // hierarchy until the particles are shown.
        Scene.Add("Smoke", position, chicken.particles.transform);
        chicken.grilled_chicken = Hidden("Grilled", go.transform).AddComponent<TakeableObject>();
        return chicken;
    }

    /// <summary>The player steps one unit in front of the object, looks at it and presses action.</summary>
    static void Touch(Component c)
    {
        // The offset places the player one unit behind on z and 0.6 lower. The single 0.02 s step
        // lets the player settle on the object as action target before the press.
        Scene.player.transform.position = c.transform.position + new Vector3(0, -0.6f, -1);
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
    }

    [Fact]
    public void ChickenWalksToTheNearerFoodIsPutInTheMachineEatsAndWalksAgain()
    {
        // The far food is 8 units away and the near food is 3. The chicken should pick the nearer
        // one even though it is listed second.
        var chicken = Chicken(new Vector3(0, 0, 3));
        var near = Scene.Add("NearFood", new Vector3(3, 0, 3)).transform;
        chicken.foodPositions = new[] { Scene.Add("FarFood", new Vector3(-8, 0, 3)).transform, near };
        Scene.Start();

        Scene.Run(3f);
        Assert.Same(near, chicken.foodPosition);
        // After 3 s the chicken has moved more than 0.3 along x toward the near food.
        Assert.True(chicken.transform.position.x > 0.3f);

        // Clearing the sound requests makes the next Played check see only what the touch plays.
        DarkTonic.MasterAudio.MasterAudio.requests.Clear();
        Touch(chicken);
        Assert.True(Scene.Played("chicken_noise"));
        // Once carried, the chicken is idle and sits at its holder's origin.
        Scene.Run(2f);
        Assert.Equal(ChickenBehaviour.ChickenState.IDLE, chicken.state);
        Assert.Equal(Vector3.zero, chicken.transform.localPosition);

        // Touching the machine with the chicken in hand seats it on chickenPlace and empties the
        // hand.
        Touch(machine);
        Assert.Same(chicken, machine.currentChicken);
        Assert.Equal(machine.chickenPlace, chicken.transform.parent);
        Assert.False(Scene.player.hasObjectOnHand);

        // The button is at x -6, away from the machine, yet pressing it feeds the machine and
        // starts the chicken's eat clip.
        Touch(button);
        Assert.True(machine.hasFood && machine.food.activeSelf);
        Assert.True(chicken.anim.IsPlaying("eat"));

        // Touching the seated chicken takes it back into the hand and clears the machine's slot.
        Touch(chicken);
        Assert.False(machine.hasChicken);
        Assert.Null(machine.currentChicken);
        Assert.True(PlayersManager.instance.GetCurrentController().objectOnHand is ChickenTakeable);

        // After the drop the chicken runs, ending more than 0.3 away from where it fell within 3
        // s.
        Scene.ui.OnDropButton();
        Vector3 dropped = chicken.transform.position;
        Scene.Run(3f);
        Assert.Equal(ChickenBehaviour.ChickenState.RUNNING, chicken.state);
        Assert.True(Vector3.Distance(dropped, chicken.transform.position) > 0.3f);
    }

    [Fact]
    public void GumWearsOffCarriedOrDeadChickensSurviveAndABlastGrillsNearOnes()
    {
        // The three chickens stand 10 units apart, so the effects on one do not reach the others.
        var gummed = Chicken(new Vector3(0, 0, 3));
        var carried = Chicken(new Vector3(-10, 0, 3));
        var blasted = Chicken(new Vector3(10, 0, 3));
        Scene.Start();
        // Pressing the button with no chicken in the machine leaves it without food.
        Touch(button);
        Assert.False(machine.hasFood);
        Scene.Run(0.5f);

        // Gum holds the chicken for between 19.5 s and 20.5 s: the state is still GUM after 19.5 s
        // and gone one second later.
        gummed.OnBeHitByGum();
        Scene.Run(19.5f);
        Assert.Equal(ChickenBehaviour.ChickenState.GUM, gummed.state);
        Assert.True(gummed.gumObject.activeSelf);
        Scene.Run(1f);
        Assert.NotEqual(ChickenBehaviour.ChickenState.GUM, gummed.state);
        Assert.False(gummed.gumObject.activeSelf);

        // Picking up a gummed chicken removes the gum and cancels the pending QuitGum. While
        // carried, crunching, blasting and burning leave it alive and ungrilled.
        carried.OnBeHitByGum();
        Touch(carried);
        Assert.False(carried.gumObject.activeSelf);
        Assert.False(carried.IsInvoking("QuitGum"));
        carried.Crunch();
        carried.TryExplodeChicken(carried.transform.position);
        carried.BurnChicken();
        Assert.NotEqual(ChickenBehaviour.ChickenState.DIED, carried.state);
        Assert.False(carried.grilled_chicken.gameObject.activeSelf);

        // A free chicken that is crunched dies within 0.2 s and hides child 0, its Model. Once
        // dead, a blast no longer grills it.
        gummed.Crunch();
        Assert.True(Scene.Played("crunch_chicken"));
        Scene.Run(0.2f);
        Assert.Equal(ChickenBehaviour.ChickenState.DIED, gummed.state);
        Assert.False(gummed.transform.GetChild(0).gameObject.activeSelf);
        gummed.TryExplodeChicken(gummed.transform.position);
        Assert.False(gummed.grilled_chicken.gameObject.activeSelf);

        // A blast 2.5 units away spares the chicken but one 1.5 units away kills it, so the reach
        // lies between these. The kill grills the chicken, hides its model and makes it no longer
        // interactuable.
        blasted.TryExplodeChicken(blasted.transform.position + new Vector3(2.5f, 0, 0));
        Assert.NotEqual(ChickenBehaviour.ChickenState.DIED, blasted.state);
        blasted.TryExplodeChicken(blasted.transform.position + new Vector3(1.5f, 0, 0));
        Assert.Equal(ChickenBehaviour.ChickenState.DIED, blasted.state);
        Assert.True(blasted.grilled_chicken.gameObject.activeInHierarchy);
        Assert.False(blasted.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(blasted.GetComponent<ChickenTakeable>().interactuable);
    }

    [Fact]
    public void ChildWithAWayHomeWalksHomeAndIdlesThere()
    {
        // The child starts six units along x from its home.
        var go = Scene.Add("Child", new Vector3(-3, 0, 8));
        go.AddComponent<CharacterController>();
        var child = go.AddComponent<ChildBehaviour>();
        child.anim = Model(go, "idle", "walk");
        child.desiredPosition = Scene.Add("ChildHome", new Vector3(3, 0, 8)).transform;
        Scene.Start();

        // Runs up to 1200 frames of 0.05 s, that is 60 s of game time. It records whether the walk
        // clip ever played at a positive speed and stops once the child is idle within 0.3 of
        // home, measured on the ground plane.
        bool walked = false, home = false;
        for (int i = 0; i < 1200 && !home; i++)
        {
            Engine.Step(0.05f);
            walked |= child.anim.IsPlaying("walk") && child.maxSpeed > 0;
            Vector3 offset = child.GetFeetPosition() - child.desiredPosition.position;
            offset.y = 0;
            home = child.state == ChildBehaviour.ChildState.IDLE && offset.magnitude < 0.3f;
        }
        Assert.True(child.isWayHome);
        Assert.True(walked && home);
        Assert.True(child.anim.IsPlaying("idle"));
        Assert.Equal(0f, child.maxSpeed);
    }
}
