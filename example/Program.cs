// The start: does Unity's part for the game's scripts. It builds the scene of each build index as
// the game's scenes wire it (0 main menu, 1 level, 2 first ending, 3 final scene), loads scene 0,
// then reads the player's commands from standard input (see README.md) until input ends or the
// game quits. An optional argument names the PlayerPrefs file.
using System;
using System.Globalization;
using System.Linq;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static bool quit;

    static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length > 0) PlayerPrefs.path = args[0];
        Application.quitting += () => quit = true;
        EngineLoop.scenes.AddRange(new Action[] { MainMenuScene, LevelScene, EmptyScene, EmptyScene });
        EngineLoop.Load(0);
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    static void Command(string[] word)
    {
        if (word.Length == 0) return;
        var target = word.Length > 1 ? EngineLoop.Find(word[1]) : null;
        float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
        try
        {
            switch (word[0])
            {
                case "wait" when word.Length == 2:
                    for (int frames = (int)Math.Round(Number(1) / EngineLoop.FrameTime); frames > 0 && !quit; frames--) EngineLoop.Frame();
                    return;
                case "press" or "release" or "stick" when word.Length == (word[0] == "stick" ? 4 : 2):
                    var value = word[0] == "stick" ? new Vector2(Number(2), Number(3)) : new Vector2(word[0] == "press" ? 1 : 0, 0);
                    if (!InputSystem.Actuate(word[1], value)) Console.WriteLine($"No control named {word[1]}");
                    return;
                case "show" when word.Length == 1:
                    Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}, time scale {Time.timeScale}, cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
                    return;
                case "show" or "click" or "slide" or "use" when word.Length == (word[0] == "slide" ? 3 : 2):
                    Console.Write(target == null ? $"No object named {word[1]}\n" : word[0] switch
                    {
                        "show" => Describe(target) + "\n",
                        "use" => target.GetComponent<Usable>()?.Use() ?? false ? "" : $"{word[1]} can't be used\n",
                        _ when !target.activeInHierarchy => $"{word[1]} is not shown\n",
                        "click" when target.GetComponent<Button>() is Button button => Do(button.onClick.Invoke),
                        "slide" when target.GetComponent<Slider>() is Slider slider => Do(() => slider.value = Number(2)),
                        _ => $"{word[1]} is no {(word[0] == "click" ? "button" : "slider")}\n",
                    });
                    return;
            }
        }
        catch (FormatException)
        {
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }
        Console.WriteLine($"Unknown command: {string.Join(' ', word)}");
    }

    static string Do(Action action)
    {
        action();
        return "";
    }

    static string Describe(GameObject o) => $"{o.name}: {(o.activeInHierarchy ? "active" : "inactive")}, position {o.transform.position}, rotation {o.transform.rotation.eulerAngles}"
        + string.Concat(o.GetComponents<Component>().Select(part => part switch
        {
            TMP_Text t => $", text \"{t.text.Replace("\n", "\\n")}\" {t.color}{(t.enabled ? "" : " hidden")}",
            CanvasGroup g => $", alpha {g.alpha:F2}",
            Renderer r => $", material {r.material.color}",
            Camera c => $", field of view {c.fieldOfView:F2}",
            CharacterController c => $", height {c.height:F2}",
            ParticleSystem p => $", particles {(p.isPlaying ? "playing" : "stopped")}",
            Slider s => $", value {s.value:F2}",
            Usable u => $", usable {(u.enabled ? "on" : "off")}",
            PlayerController p => $", controls {p.controlScheme}",
            _ => "",
        }));

    static GameObject Make(string name, Transform parent = null, Vector3 position = default, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = position;
        o.SetActive(active);
        return o;
    }

    static CanvasGroup Group(string name, float alpha, Transform parent = null)
    {
        var group = Make(name, parent).AddComponent<CanvasGroup>();
        group.alpha = alpha;
        return group;
    }

    static TMP_Text Text(string name, string text, Transform parent = null, bool active = true)
    {
        var t = Make(name, parent, default, active).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    static void Button(string name, Action onClick, Transform parent = null) => Make(name, parent).AddComponent<Button>().onClick.AddListener(() => onClick());

    static GameObject Box(string name, Vector3 min, Vector3 max, string layer = "Default", bool trigger = false)
    {
        var o = Make(name, null, (min + max) / 2);
        o.layer = LayerMask.NameToLayer(layer);
        var box = o.AddComponent<BoxCollider>();
        box.size = max - min;
        box.isTrigger = trigger;
        return o;
    }

    static EventReference Event(string path) => new EventReference { Path = path };

    static void EmptyScene() => Console.WriteLine("This scene is empty.");

    static void MainMenuScene()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.panelUI = Group("Panel", 1);
        menu.fadePanel = Group("FadePanel", 0);
        menu.nameFirst = Make("NameFirst", menu.panelUI.transform);
        menu.nameDistorted = Make("NameDistorted", menu.panelUI.transform);
        menu.digits = Enumerable.Range(1, 4).Select(i => Text("Digit" + i, "", menu.panelUI.transform)).ToArray();
        menu.fadeText = Group("Caption", 0);
        menu.text = menu.fadeText.gameObject.AddComponent<TMP_Text>();
        menu.firstMusic = Event("event:/Music/FirstVisit");
        menu.secondMusic = Event("event:/Music/SecondVisit");
        menu.cam = Make("Camera", null, new Vector3(0, 1.705f, 0.68f)).AddComponent<Camera>();
        menu.secretDoor = Make("SecretDoor").transform;
        Button("Play", menu.PlayButton, menu.panelUI.transform);
        Button("Quit", menu.QuitGame, menu.panelUI.transform);
    }

    /// <summary>The player, standing at the origin and facing +z, as scenes 1 and 3 hold it.</summary>
    static PlayerController Player()
    {
        var player = Make("Player", null, new Vector3(0, 1.1f, 0));
        player.AddComponent<CharacterController>();
        player.AddComponent<PlayerInput>().actions = new PlayerInputActions().asset;
        var controller = player.AddComponent<PlayerController>();
        controller.cameraTransform = Make("PlayerCamera", player.transform, new Vector3(0, 0.7f, 0)).AddComponent<Camera>().transform;
        var steps = player.AddComponent<PlayerMovementAudio>();
        steps.footstepsEvent = Event("event:/Player/Footsteps");
        steps.surfaceParameter = "Surface";
        steps.playerController = controller;
        steps.playerTransform = player.transform;
        return controller;
    }

    /// <summary>
    /// The cave: floors of Ground, Rock and Metal side by side along +x, a ledge ahead with a
    /// ladder up its face, and a low beam behind the start.
    /// </summary>
    static void LevelScene()
    {
        var player = Player();
        Box("GroundFloor", new Vector3(-6, -1, -12), new Vector3(6, 0, 12), "Ground");
        Box("RockFloor", new Vector3(6, -1, -12), new Vector3(12, 0, 12), "Rock");
        Box("MetalFloor", new Vector3(12, -1, -12), new Vector3(18, 0, 12), "Metal");
        Box("Ledge", new Vector3(-3, -1, 12), new Vector3(3, 3, 16), "Rock");
        Box("Ladder", new Vector3(-1, 0, 11.95f), new Vector3(1, 3, 12), trigger: true).tag = "Ladder";
        Box("Beam", new Vector3(-6, 1.4f, -4), new Vector3(6, 1.8f, -3));

        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.panel = Group("BlackPanel", 0);
        manager.rumbleAudio = Make("Rumble");
        manager.playerScript = player;

        var settings = Make("SettingsMenu").AddComponent<SettingsMenu>();
        settings.playerScript = player;
        settings.settingsPanel = Make("SettingsPanel");
        settings.quitPanel = Make("QuitPanel", settings.settingsPanel.transform, default, false);
        settings.sensSlider = Make("Sensitivity", settings.settingsPanel.transform).AddComponent<Slider>();
        settings.sensSlider.onValueChanged.AddListener(_ => settings.SensChange());
        settings.audioSlider = Make("Volume", settings.settingsPanel.transform).AddComponent<Slider>();
        settings.audioSlider.value = 1;
        settings.audioSlider.onValueChanged.AddListener(_ => settings.AudioChange());
        Button("Quit", settings.AskQuit, settings.settingsPanel.transform);
        Button("No", settings.NoQuit, settings.quitPanel.transform);
        Button("Yes", settings.QuitGame, settings.quitPanel.transform);
        Make("AudioManager").AddComponent<AudioManager>();
        Make("FMODEvents").AddComponent<FMODEvents>();
    }
}
