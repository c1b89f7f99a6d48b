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
    /// <summary>
    /// Set only by Application.quitting; once true it ends the command loop in Main and cuts short
    /// any wait in progress, so no command after a quit is read.
    /// </summary>
    static bool quit;

    static void Main(string[] args)
    {
        // Both the default and the current culture are set to invariant so every printout writes
        // numbers with a dot, as in "0.5", whatever the machine's locale; Number parses with the
        // invariant culture on its own as well.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The path has to be set before anything reads a key, since PlayerPrefs loads its file on
        // first use and keeps it; scene 0 is built only after this line.
        if (args.Length > 0) PlayerPrefs.path = args[0];
        // Hooked before the first scene loads, so a quit raised while that scene's scripts wake
        // also stops the loop.
        Application.quitting += () => quit = true;
        // The position in this list is the build index, so a script's SceneManager.LoadScene(2)
        // builds FirstEndingScene at the end of that frame.
        EngineLoop.scenes.AddRange(new Action[] { MainMenuScene, LevelScene, FirstEndingScene, FinalScene });
        // Builds the main menu and wakes its active scripts with Awake and OnEnable; no frame runs
        // here, so Start and Update wait for the first wait command.
        EngineLoop.Load(0);
        // Each input line is split on spaces with empty entries dropped, so "wait  1" and "wait 1"
        // are the same command; reading ends when standard input closes or the game quits.
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// Handles one command; a command that matches no case, has the wrong number of words or
    /// carries a word that is no number ends with "Unknown command".
    /// </summary>
    static void Command(string[] word)
    {
        // A blank line has no words and is passed over without a message.
        if (word.Length == 0) return;
        // Looked up for every command with a second word, even where that word is a control name
        // or a number; it is the first object of the loaded scene with that name, active or not,
        // and null when there is none.
        var target = word.Length > 1 ? EngineLoop.Find(word[1]) : null;
        // Throws FormatException on a word that is no number, which the catch below turns into
        // "Unknown command".
        float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
        try
        {
            switch (word[0])
            {
                // wait takes seconds and runs whole frames of EngineLoop.FrameTime: "wait 1" runs
                // 50 frames, "wait 0.5" runs 25, and zero or a negative number runs none. The
                // count is of frames, so with a time scale of 0 frames still run while
                // WaitForSeconds and tweens stand still. A scene load asked for in a frame happens
                // at that frame's end, so the next command already sees the new scene.
                case "wait" when word.Length == 2:
                    for (int frames = (int)Math.Round(Number(1) / EngineLoop.FrameTime); frames > 0 && !quit; frames--) EngineLoop.Frame();
                    return;
                // The when clause covers all three words: stick needs a control and two numbers,
                // press and release only a control; any other word count falls through to "Unknown
                // command".
                case "press" or "release" or "stick" when word.Length == (word[0] == "stick" ? 4 : 2):
                    // press sets the control to (1, 0) and release to zero, so a button counts as
                    // pressed while its value is not zero; stick sets both axes, as in "stick
                    // gamepad/leftStick 0 1".
                    var value = word[0] == "stick" ? new Vector2(Number(2), Number(3)) : new Vector2(word[0] == "press" ? 1 : 0, 0);
                    // Control names are device/control paths such as keyboard/space; angle
                    // brackets and letter case are ignored when they are matched.
                    if (!InputSystem.Actuate(word[1], value)) Console.WriteLine($"No control named {word[1]}");
                    return;
                // With no object name, show prints the scene's build index, the time scale and the
                // cursor state instead.
                case "show" when word.Length == 1:
                    Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}, time scale {Time.timeScale}, cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
                    return;
                // slide needs a value as its third word; show, click and use take only an object
                // name.
                case "show" or "click" or "slide" or "use" when word.Length == (word[0] == "slide" ? 3 : 2):
                    // The arms are tried in order: show and use come before the active check, so
                    // an inactive object can still be described and use leaves refusal to
                    // Usable.Use, which gives false for an inactive or disabled Usable; click and
                    // slide are refused on an object not active in the hierarchy. use reads as
                    // (Use() ?? false) ? "" : message, so an object with no Usable also gets
                    // "can't be used". A slider value is clamped to 0..1, and one equal to the
                    // current value calls no listener.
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
            // Exceptions thrown straight into this call, as from a button or slider listener, are
            // printed and no "Unknown command" follows; script messages sent through EngineLoop
            // catch and print their own.
            Debug.LogException(e);
            return;
        }
        // Reached when no case returned or a number failed to parse.
        Console.WriteLine($"Unknown command: {string.Join(' ', word)}");
    }

    /// <summary>
    /// Lets an action with no result stand in Command's string switch: it runs the action and gives
    /// empty output, so nothing is printed on success.
    /// </summary>
    static string Do(Action action)
    {
        action();
        return "";
    }

    /// <summary>
    /// Builds one line: name, active state, world position and Euler rotation, then a part for each
    /// recognised component in the order the components were added; other components, the Transform
    /// among them, add nothing. Newlines in a text are written as \n so a description never spans
    /// two lines.
    /// </summary>
    static string Describe(GameObject o) => $"{o.name}: {(o.activeInHierarchy ? "active" : "inactive")}, position {Numbers(o.transform.position)}, rotation {Numbers(o.transform.rotation.eulerAngles)}"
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

    /// <summary>
    /// Up to four decimals with trailing zeros dropped, so the player's start (0, 1.1, 0) prints as
    /// "(0, 1.1, 0)" rather than F2's "1.10".
    /// </summary>
    static string Numbers(Vector3 v) => $"({v.x:0.####}, {v.y:0.####}, {v.z:0.####})";

    /// <summary>
    /// The parent is set before the local position so that the position is taken relative to it.
    /// While a scene is being built EngineLoop is not live, so SetActive and AddComponent send no
    /// messages; an object made inactive here keeps its scripts asleep until something activates
    /// it.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = position;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// A CanvasGroup on a new root object at the given alpha: 0 for a panel that starts
    /// transparent, 1 for one that starts opaque.
    /// </summary>
    static CanvasGroup Group(string name, float alpha)
    {
        var group = Make(name).AddComponent<CanvasGroup>();
        group.alpha = alpha;
        return group;
    }

    /// <summary>
    /// Texts that start inactive are made with active false and are woken only when activated.
    /// </summary>
    static TMP_Text Text(string name, string text, Transform parent = null, bool active = true)
    {
        var t = Make(name, parent, default, active).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The button object is made active under its parent, so click reaches it only while every
    /// object above it is active.
    /// </summary>
    static void Button(string name, Action onClick, Transform parent = null) => Make(name, parent).AddComponent<Button>().onClick.AddListener(() => onClick());

    /// <summary>
    /// The object sits at the box's centre and the collider's size is max - min, so with no parent
    /// the box spans min to max exactly in world space. GroundFloor, for example, gets centre (0,
    /// -0.5, 0) and size (12, 1, 24), its top at y = 0. The layer is looked up by name: Ground,
    /// Rock and Metal are 6, 7 and 8, and an unknown name gives -1.
    /// </summary>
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

    /// <summary>
    /// The four digit texts and both name objects sit under Panel, so deactivating Panel
    /// deactivates them too.
    /// </summary>
    static void MainMenuScene()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.panelUI = Group("Panel", 1);
        menu.fadePanel = Group("FadePanel", 0);
        menu.nameFirst = Make("NameFirst", menu.panelUI.transform);
        menu.nameDistorted = Make("NameDistorted", menu.panelUI.transform);
        menu.digits = Enumerable.Range(1, 4).Select(i => Text("Digit" + i, "", menu.panelUI.transform)).ToArray();
        menu.fadeText = Group("Caption", 0);
        // The caption's TMP_Text sits on the same object as its CanvasGroup, so show Caption
        // prints both its alpha and its text.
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
        // The centre is 1.1 up; with the CharacterController's default height of 2 its bottom is
        // at 0.1, just above floors whose top is y = 0.
        var player = Make("Player", null, new Vector3(0, 1.1f, 0));
        player.AddComponent<CharacterController>();
        // PlayerInput comes before PlayerController in the component list, so when the scene goes
        // live its Awake and OnEnable, which enable the actions, run before PlayerController's
        // Awake. Each Player call makes a fresh PlayerInputActions.
        player.AddComponent<PlayerInput>().actions = new PlayerInputActions().asset;
        var controller = player.AddComponent<PlayerController>();
        // The camera is a child 0.7 above the player's centre, 1.8 above the floor at the start,
        // and its world position moves with the player.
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
        // The three floors all have their top at y = 0, run z from -12 to 12 and meet edge to edge
        // at x = 6 and x = 12, each on the layer of its name.
        Box("GroundFloor", new Vector3(-6, -1, -12), new Vector3(6, 0, 12), "Ground");
        Box("RockFloor", new Vector3(6, -1, -12), new Vector3(12, 0, 12), "Rock");
        Box("MetalFloor", new Vector3(12, -1, -12), new Vector3(18, 0, 12), "Metal");
        // The ledge fills x -3..3 and z 12..16 up to y = 3, far more than the 0.3 stepOffset above
        // the floor, so walking into it stops the player.
        Box("Ledge", new Vector3(-3, -1, 12), new Vector3(3, 3, 16), "Rock");
        // A trigger on the Default layer, 0.05 thick against the ledge's face at z = 12 and 2
        // wide; Move reports OnTriggerEnter, OnTriggerStay and OnTriggerExit on it to the player,
        // and raycasts pass through it.
        Box("Ladder", new Vector3(-1, 0, 11.95f), new Vector3(1, 3, 12), trigger: true).tag = "Ladder";
        // The beam's underside is at y = 1.4; a standing controller of height 2 on the floor
        // reaches y = 2, overlaps it and is stopped, while one whose top is at or below 1.4 passes
        // under.
        Box("Beam", new Vector3(-6, 1.4f, -4), new Vector3(6, 1.8f, -3));

        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.panel = Group("BlackPanel", 0);
        manager.rumbleAudio = Make("Rumble");
        manager.playerScript = player;

        var settings = Make("SettingsMenu").AddComponent<SettingsMenu>();
        settings.playerScript = player;
        settings.settingsPanel = Make("SettingsPanel");
        // QuitPanel starts inactive, so its No and Yes buttons can't be clicked and their scripts
        // stay asleep until it is activated.
        settings.quitPanel = Make("QuitPanel", settings.settingsPanel.transform, default, false);
        settings.sensSlider = Make("Sensitivity", settings.settingsPanel.transform).AddComponent<Slider>();
        // The listener drops the new value and calls SensChange with no argument.
        settings.sensSlider.onValueChanged.AddListener(_ => settings.SensChange());
        settings.audioSlider = Make("Volume", settings.settingsPanel.transform).AddComponent<Slider>();
        // Set to 1 before its listener is added, so AudioChange is not called here; 1 is also
        // AudioManager.masterVolume's starting value.
        settings.audioSlider.value = 1;
        settings.audioSlider.onValueChanged.AddListener(_ => settings.AudioChange());
        Button("Quit", settings.AskQuit, settings.settingsPanel.transform);
        Button("No", settings.NoQuit, settings.quitPanel.transform);
        Button("Yes", settings.QuitGame, settings.quitPanel.transform);
        Make("AudioManager").AddComponent<AudioManager>();
        Make("FMODEvents").AddComponent<FMODEvents>();
        Puzzle(player);
    }

    /// <summary>
    /// The Usable is added before T, so it comes first on the object and
    /// GetComponent&lt;Usable&gt;() from T finds it; Usable.Use sends OnUse to every script there,
    /// T included.
    /// </summary>
    static T Usable<T>(string name, Vector3 position = default) where T : Component, new()
    {
        var o = Make(name, null, position);
        o.AddComponent<Usable>();
        return o.AddComponent<T>();
    }

    /// <summary>The level's interactive objects, each with a Usable.</summary>
    static void Puzzle(PlayerController player)
    {
        // One fade panel, shared by the lever and the exit.
        var fade = Group("FadePanel", 0);
        var timer = Make("Timer").AddComponent<Timer>();
        timer.timerUIPanel = Make("TimerPanel");
        timer.timerUIText = Text("TimerText", "", timer.timerUIPanel.transform);
        timer.timerDisplayText = Text("TimerDisplay", "");
        timer.remainingT = 90;
        timer.whiteFade = Group("WhiteFade", 0);
        timer.explosionAudio = Event("event:/SFX/Explosion");

        var display = Make("LockDisplay");
        // Three slot texts under LockDisplay, each starting as a dash.
        var slots = Enumerable.Range(1, 3).Select(i => Text("Slot" + i, "\u2014", display.transform)).ToArray();
        // Four locks in a row along x at 0.2, 0.4, 0.6 and 0.8, at y = 1 and z = 8.
        var locks = Enumerable.Range(1, 4).Select(i => Usable<LockButton>("Lock" + i, new Vector3(i * 0.2f, 1, 8))).ToArray();
        // Select's index starts at 0, so the texts are named Digit1 to Digit4, one under each
        // lock, each starting at "0".
        var digits = locks.Select((l, i) => Text("Digit" + (i + 1), "0", l.transform)).ToArray();
        foreach (var l in locks)
        {
            l.usableComp = l.GetComponent<Usable>();
            l.audioButtonDigit = Event("event:/SFX/LockDigit");
        }

        var generator = Usable<Generator>("Generator");
        generator.timerScript = timer;
        generator.buttonCylinder = Make("GeneratorButton").transform;
        // The one new Material is given to both the button's Renderer and the generator, so a
        // change the generator makes to buttonMat shows in the renderer's colour.
        generator.buttonMat = generator.buttonCylinder.gameObject.AddComponent<Renderer>().material = new Material();
        generator.generatorAudio = Make("GeneratorAudio");
        generator.generatorDisplayText = Text("GeneratorDisplay", "");
        generator.smokeParticles = new[] { Make("GeneratorSmoke").AddComponent<ParticleSystem>() };
        // LockDisplay first, then the four digit objects.
        generator.objectsTurnOn = digits.Select(d => d.gameObject).Prepend(display).ToArray();
        generator.audioButton = Event("event:/SFX/GeneratorButton");

        var secretDoor = Make("SecretDoor").transform;
        // Starts inactive; the lever holds it as a text and the card box as an object.
        var codeBehindDoor = Text("CodeBehindDoor", "", null, false);
        var lever = Usable<Lever>("Lever");
        lever.audioLever = Event("event:/SFX/Lever");
        lever.audioFail = Event("event:/SFX/LockFail");
        lever.audioSuccess = Event("event:/SFX/LockSuccess");
        lever.codeBehindDoor = codeBehindDoor;
        lever.timerScript = timer;
        lever.displayActive = display;
        // Five Usables: the four locks' in order, then the lever's own.
        lever.usables = locks.Select(l => l.usableComp).Append(lever.GetComponent<Usable>()).ToArray();
        lever.digitsTexts = digits;
        lever.displayTexts = slots;
        lever.secretDoor = secretDoor;
        lever.fadePanel = fade;

        var card = Make("Card");
        // The card has only a Usable; using it hides the card.
        card.AddComponent<Usable>().onUse.AddListener(() => card.SetActive(false));
        var box = Usable<UnlockBoxLevel>("CardBox");
        box.card = card;
        box.secretDoor = secretDoor;
        box.generatorScript = generator;
        box.planeDoor = Make("PlaneDoor");
        box.codeBehindDoor = codeBehindDoor.gameObject;
        box.audioCard = Event("event:/SFX/Card");
        box.doorRumble = Event("event:/SFX/DoorRumble");
        box.smokeDoors = Make("DoorSmoke").AddComponent<ParticleSystem>();
        box.timerScript = timer;

        // Two drawers made from one list of name, axisX flag and position.
        foreach (var (name, axisX, position) in new[] { ("Drawer1", false, new Vector3(0, 0.0085f, 0)), ("Drawer2", true, new Vector3(0.006f, 0, 0)) })
        {
            var drawer = Usable<DrawerPull>(name, position);
            drawer.usableComp = drawer.GetComponent<Usable>();
            drawer.axisX = axisX;
        }

        var door = Usable<OpenRotate>("Door");
        door.usableComp = door.GetComponent<Usable>();
        door.openRotationValue = 90;
        door.lockedAudioEvent = Event("event:/SFX/DoorLocked");
        door.interactAudioEvent = Event("event:/SFX/DoorMove");
        door.unlockAudioEvent = Event("event:/SFX/DoorUnlock");
        var key = Make("Key");
        // The key has only a Usable; using it unlocks the door, then hides the key.
        key.AddComponent<Usable>().onUse.AddListener(() =>
        {
            door.Unlock();
            key.SetActive(false);
        });

        var note = Usable<PaperPickup>("Note");
        note.img = Make("NoteImage");
        note.audioPickUp = Event("event:/SFX/Paper");
        note.usableComp = note.GetComponent<Usable>();
        // The zone spans x -3..3, y 0..3 and z -2..2, so the player starts inside it and its first
        // Move sends OnTriggerEnter to the zone's PaperDistance.
        Box("NoteZone", new Vector3(-3, 0, -2), new Vector3(3, 3, 2), trigger: true).AddComponent<PaperDistance>().paperScript = note;

        var lens = Usable<LensZoom>("Lens");
        lens.playerScript = player;
        lens.fadePanel = Group("LensFade", 0);
        lens.lensImageFade = Group("LensImage", 0);
        lens.usableComp = lens.GetComponent<Usable>();
        lens.audioZoom = Event("event:/SFX/LensZoom");

        Usable<EndGame>("Exit").fadePanel = fade;
    }

    static void FirstEndingScene()
    {
        var ending = Make("FirstEnding").AddComponent<FirstEnding>();
        ending.fadeText = Group("Caption", 0);
        ending.text = ending.fadeText.gameObject.AddComponent<TMP_Text>();
    }

    /// <summary>The player in a room with the chair that ends the game.</summary>
    static void FinalScene()
    {
        // The room's floor is 12 by 12 around the origin with its top at y = 0.
        var player = Player();
        Box("Floor", new Vector3(-6, -1, -6), new Vector3(6, 0, 6), "Ground");
        var manager = Make("FinishManager").AddComponent<FinishManager>();
        manager.panelBlack = Group("BlackPanel", 0);
        manager.stepsAudio = Event("event:/Player/EnterSteps");
        manager.playerScript = player;
        manager.player = player.transform;
        // StartPanel starts at alpha 1, fully opaque.
        Make("StartFinish").AddComponent<StartFinish>().panel = Group("StartPanel", 1);

        // The chair stands 3 ahead of the player's start along +z.
        var chair = Usable<ChairEnd>("Chair", new Vector3(0, 0, 3));
        chair.endPoint = Make("EndPoint", null, new Vector3(0, 1.2f, 3)).transform;
        // Turned 180 degrees about y, facing -z back toward the origin, and pitched 20 degrees
        // down by the x angle.
        chair.endPoint.rotation = Quaternion.Euler(20, 180, 0);
        chair.player = player.transform;
        chair.cam = player.cameraTransform;
        chair.playerScript = player;
        chair.characterController = player.GetComponent<CharacterController>();
        chair.crosshair = Make("Crosshair");
        // The monitor's renderer and the chair share this one Material.
        chair.monitorMat = Make("Monitor").AddComponent<Renderer>().material = new Material();
        chair.fadePanel = Group("FadePanel", 0);
        // As in the other scenes, the caption's text sits on the same object as its CanvasGroup.
        chair.text = Group("Caption", 0);
        chair.textText = chair.text.gameObject.AddComponent<TMP_Text>();
    }
}
