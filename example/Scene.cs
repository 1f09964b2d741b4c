using System;
using System.IO;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// The host's part of building a scene in code, as Unity would load it: objects are made under an
/// inactive root, their fields set, then Start wakes them all. The example and the tests use it.
/// </summary>
public static class Scene
{
    public static GameObject root;
    public static PlayerController player;
    public static SimpleSmoothMouseLook look;
    public static GameUIController ui;
    public static MessagesManager messages;
    public static TipsManager tips;

    /// <summary>Unloads the last scene and clears what the stand-ins recorded; PlayerPrefs start empty unless kept.</summary>
    public static void Begin(bool keepPrefs = false)
    {
        Engine.Reset();
        if (!keepPrefs)
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-scene-" + Environment.ProcessId);
            PlayerPrefs.DeleteAll();
        }
        MasterAudio.requests.Clear();
        Analytics.events.Clear();
        VariablesGlobales.distanceToInteract = 1.6f;
        root = new GameObject("scene");
        root.SetActive(false);
    }

    public static GameObject Add(string name, Vector3 position = default(Vector3), Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent ?? root.transform;
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component
    {
        return Add(name, position, parent).AddComponent<T>();
    }

    /// <summary>A box collider of the given size on a new object, or on the component's own object.</summary>
    public static BoxCollider Box(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>An object with a box of the given size straight ahead of the player's eyes, at distance z.</summary>
    public static T Ahead<T>(string name, float z, float size) where T : Component
    {
        T c = Add<T>(name, new Vector3(0, 0.6f, z));
        Box(c.gameObject, new Vector3(size, size, size));
        return c;
    }

    /// <summary>
    /// The player standing at the origin looking along +z from eye height, its hand, the look
    /// camera, the messages, the tips and the game UI with its buttons.
    /// </summary>
    public static void AddPlayer()
    {
        var playersManager = Add<PlayersManager>("PlayersManager");
        player = Add<PlayerController>("Player");
        player.tag = "Player";
        player.gameObject.AddComponent<CharacterController>();
        player.gameObject.AddComponent<PlayerMovement>();
        playersManager.player = player;
        player.feetPosition = Add("Feet", new Vector3(0, -1, 0), player.transform).transform;
        look = Add<SimpleSmoothMouseLook>("LookCamera", new Vector3(0, 0.6f, 0), player.transform);
        look.tag = "MainCamera";
        look.gameObject.AddComponent<Camera>();
        player.eyesTrans = look.transform;
        player.hand = Add("Hand", new Vector3(0.3f, 0.4f, 0.4f), look.transform).transform;

        messages = Add<MessagesManager>("Messages");
        messages.messagePanel = Add("MessagePanel");
        messages.messageTxt = messages.messagePanel.AddComponent<TextMeshProUGUI>();
        tips = Add<TipsManager>("Tips");
        Add<AnalyticsController>("Analytics");

        ui = Add<GameUIController>("GameUI");
        ui.startDollButton = Add("StartDollButton");
        Add("Label", default(Vector3), ui.startDollButton.transform);
        ui.rechargeGunButton = Add("RechargeButton");
        ui.explodeButton = Add("ExplodeButton");
        ui.standupButton = Add("StandUpButton");
        ui.centerPoint = Add("CenterPoint");
        ui.joystickUI = Add("Joystick");
        ui.schoolLeftTimeMessage = Add("SchoolLeftTime");
        ui.schoolLeftTimeMessage.AddComponent<TextMeshProUGUI>();
        ui.recordModeTimerTxt = Add<TextMeshProUGUI>("RecordTimer");
        ui.chapterNamePanel = Add("ChapterName");
        ui.chapterNameTxt = ui.chapterNamePanel.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>Wakes the scene and runs its first frame.</summary>
    public static void Start()
    {
        root.SetActive(true);
        Engine.Step(0.02f);
    }

    public static void Run(float seconds)
    {
        Engine.Run(seconds, 0.05f);
    }

    public static bool Played(string sound)
    {
        return MasterAudio.requests.Exists(r => r.sound == sound && r.call.StartsWith("Play"));
    }
}
