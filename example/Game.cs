// The host's part: builds the game's scene out of src/'s classes, as the scene file would, and
// plays what the player, the screen and physics do on typed commands (see README.md). Art is a
// blank placeholder with a name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Starts the player as a new process would: the engine's and the game's static state afresh,
    /// PlayerPrefs in the given file, scene 0 built and its first frame run.
    /// </summary>
    public static void Start(string prefsFile)
    {
        foreach (var field in typeof(GameObject).Assembly.GetTypes().Concat(typeof(LevelManager).Assembly.GetTypes())
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly))
        {
            if (field.GetValue(null) is IList list)
            {
                list.Clear();
            }
            else
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        // The engine's start values that aren't zero.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        PlayerPrefs.path = prefsFile;
        SceneManager.scenes.Add(BuildScene);
        BuildScene();
        PlayerLoop.Step();
    }

    static void BuildScene()
    {
        // Roots stay inactive while they are built, so that Awake finds their fields set.
        var roots = new List<GameObject>();
        GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            var gameObject = new GameObject(name);
            if (parent != null)
            {
                gameObject.transform.parent = parent.transform;
            }
            else
            {
                gameObject.SetActive(false);
                if (active)
                {
                    roots.Add(gameObject);
                }
            }
            return gameObject;
        }
        Text Label(string name, GameObject parent = null, bool active = true) => Make(name, parent, active).AddComponent<Text>();

        var gameController = Make("GameController");
        gameController.tag = "GameController";
        gameController.AddComponent<GameController>().collectGarbage = true;
        var barrierPrefab = PlayerLoop.Prefab("Barrier");
        barrierPrefab.AddComponent<Joint>();
        barrierPrefab.AddComponent<JointPrefabRespawner>();
        var respawnerParent = gameController.AddComponent<JointPrefabRespawnerParent>();
        respawnerParent.spawnPrefabs = new[] { barrierPrefab.GetComponent<JointPrefabRespawner>() };
        respawnerParent.container = Make("Barriers").transform;
        var barrier = Make("Barrier", respawnerParent.container.gameObject);
        barrier.transform.position = new Vector3(5, 0, 40);
        barrier.AddComponent<Joint>();
        barrier.AddComponent<JointPrefabRespawner>();

        var levelManager = Make("LevelManager").AddComponent<LevelManager>();
        levelManager.levels = new Level[3];
        for (int i = 0; i < levelManager.levels.Length; i++)
        {
            var level = Make("Level" + (i + 1));
            level.AddComponent<LevelGizmos>();
            var points = new[] { "Start", "Waypoint", "End" }.Select((point, n) => Make(point + (i + 1), level).transform).ToArray();
            for (int n = 0; n < points.Length; n++)
            {
                points[n].position = new Vector3(100 * (i + 1), 0, 50 * n);
            }
            points[2].gameObject.AddComponent<Collider>();
            points[2].gameObject.AddComponent<LevelComplete>();
            levelManager.levels[i] = new Level { level = level, start = points[0], end = points[2], levelReward = 500 * (i + 1) };
        }
        var buttonPrefab = PlayerLoop.Prefab("LevelButton");
        buttonPrefab.AddComponent<Button>();
        levelManager.levelButtonPrefab = buttonPrefab.AddComponent<LevelButton>();
        levelManager.levelButtonPrefab.image = buttonPrefab.AddComponent<Image>();
        levelManager.levelButtonPrefab.levelText = Label("Text", buttonPrefab);
        levelManager.levelSelectGUI = Make("LevelSelectGUI");
        levelManager.levelButtonParent = Make("LevelButtons", levelManager.levelSelectGUI).transform;
        levelManager.locked = new Sprite { name = "Locked" };
        levelManager.unLocked = new Sprite { name = "Unlocked" };
        levelManager.gamePlayGUI = Make("GamePlayGUI", active: false);
        levelManager.rewardGUI = Make("RewardGUI", active: false);
        levelManager.levelText = Label("LevelText", levelManager.gamePlayGUI);
        levelManager.coinText = Label("CoinText", levelManager.levelSelectGUI);
        levelManager.rewardText = Label("RewardText", levelManager.rewardGUI);
        levelManager.healthFill = Make("HealthFill", levelManager.gamePlayGUI).AddComponent<Image>();
        levelManager.levelFailGUI = Make("LevelFailGUI", active: false);
        levelManager.levelUnlockedGUI = Make("LevelUnlockedGUI", active: false);
        levelManager.stageCompleteGUI = Make("StageCompleteGUI", active: false);

        var player = Make("Player");
        player.tag = "Player";
        player.AddComponent<RCC_CarControllerV3>();
        player.AddComponent<TakeDamage>();
        player.AddComponent<Collider>();
        Make("Wall").AddComponent<Collider>();
        var ground = Make("Ground");
        ground.tag = "Ground";
        ground.AddComponent<Collider>();

        var camera = Make("Camera");
        var rccCamera = camera.AddComponent<RCC_Camera>();
        rccCamera.playerCar = player.transform;
        rccCamera.pivot = Make("Pivot", camera);
        camera.AddComponent<LookSideways>().lookSidewaysGUI = Make("LookSidewaysGUI").AddComponent<CanvasGroup>();
        Make("RCC_CameraOrbit").AddComponent<RCC_CameraOrbit>();
        Make("TouchOrbitCamera").AddComponent<TouchOrbitCamera>();

        var audioManager = Make("AudioManager").AddComponent<AudioManager>();
        audioManager.sounds = new[] { "Crash", "Click", "Engine" }
            .Select(name => new Sound { name = name, clip = new AudioClip { name = name }, loop = name == "Engine" }).ToArray();
        var settings = Make("Settings").AddComponent<Settings>();
        settings.pauseMenu = Make("PauseMenu", active: false);
        settings.gamePlayMenu = levelManager.gamePlayGUI;
        settings.quitGameMenu = Make("QuitGameMenu", active: false);
        settings.audioManager = audioManager;
        settings.muteOn = new Sprite { name = "MuteOn" };
        settings.muteOff = new Sprite { name = "MuteOff" };
        settings.connectedInfoTxt = Label("ConnectedInfo", active: false);
        settings.qualityLabel = Label("QualityLabel");
        Make("MuteButton").AddComponent<Image>();

        var adsHandler = Make("UnityAdsHandler").AddComponent<UnityAdsHandler>();
        adsHandler.levelManager = levelManager;
        adsHandler.gameId = "0000000";
        adsHandler.initializeManually = true;
        Make("OpenLinks").AddComponent<OpenLinks>().links = new[]
        {
            new Link { identifierName = "Website", url = "https://example.com/" },
            new Link { identifierName = "Privacy", url = "https://example.com/privacy" },
        };
        Make("Quit").AddComponent<Quit>();
        Make("RCC_ResetScene").AddComponent<RCC_ResetScene>();
        var lights = Make("TransmissionLights").AddComponent<TransmissionLights>();
        lights.drive = Make("Drive").AddComponent<Image>();
        lights.reverse = Make("Reverse").AddComponent<Image>();
        var gate = Make("Gate");
        gate.AddComponent<Animator>();
        gate.AddComponent<OpenCloseGate>();
        Make("GateMesh", gate).AddComponent<Renderer>();

        foreach (var root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>Plays one command of the start (see README.md).</summary>
    public static void Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "wait":
                    for (float t = Time.deltaTime / 2; t < float.Parse(words[1]) && !PlayerLoop.quit; t += Time.deltaTime)
                    {
                        PlayerLoop.Step();
                    }
                    Console.WriteLine($"time {Time.time:0.###} s, frame {Time.frameCount}, full collections {GC.CollectionCount(2)}");
                    break;
                case "key":
                    PlayerLoop.Key(words[1] == "Cancel" ? KeyCode.Escape : Enum.Parse<KeyCode>(words[1]));
                    break;
                case "click":
                    Click(Find(words[1]), words[2], words.ElementAtOrDefault(3));
                    break;
                case "collide":
                    var (hitter, hit) = (Find(words[1]), Find(words[2]));
                    hitter.SendMessage("OnCollisionEnter", new Collision { gameObject = hit });
                    hit.SendMessage("OnCollisionEnter", new Collision { gameObject = hitter });
                    break;
                case "trigger":
                    Find(words[1]).SendMessage("OnTriggerEnter", Find(words[2]).GetComponent<Collider>());
                    break;
                case "break":
                    Find(words[1]).SendMessage("OnJointBreak");
                    break;
                case "drag":
                    var data = new PointerEventData(new Vector2(float.Parse(words[2]), float.Parse(words[3])));
                    var handlers = Find(words[1]).GetComponents<Component>();
                    handlers.OfType<IBeginDragHandler>().ToList().ForEach(h => h.OnBeginDrag(data));
                    handlers.OfType<IDragHandler>().ToList().ForEach(h => h.OnDrag(data));
                    handlers.OfType<IEndDragHandler>().ToList().ForEach(h => h.OnEndDrag(data));
                    break;
                case "select":
                    Find(words[1]).SendMessage("OnDrawGizmosSelected");
                    break;
                case "show":
                    Show(Find(words[1]));
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("cannot play \"" + command + "\": " + e.Message);
        }
    }

    /// <summary>A scene object by name; NAME#N is the N-th of that name, from 1.</summary>
    public static GameObject Find(string name)
    {
        var parts = name.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return PlayerLoop.Objects().Where(g => g.name == parts[0]).ElementAtOrDefault(n - 1)
            ?? throw new ArgumentException("no object " + name);
    }

    // What a button, slider or toggle wired in the scene does; a button that isn't interactable does nothing.
    static void Click(GameObject target, string methodName, string argument)
    {
        if (target.GetComponent<Button>() is Button button && !button.interactable)
        {
            Console.WriteLine(target.name + " is not interactable");
            return;
        }
        foreach (var component in target.GetComponents<Component>())
        {
            var method = component.GetType().GetMethod(methodName);
            try
            {
                method?.Invoke(component, method.GetParameters().Select(p => Argument(argument, p.ParameterType)).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    static object Argument(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            return type == typeof(GameObject) ? Find(text) : Find(text).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
        return Convert.ChangeType(text, type);
    }

    // The screen and the inspector: whether the object is active, where it is, its components' public state.
    static void Show(GameObject target)
    {
        Console.WriteLine($"{target.name}: active {target.activeInHierarchy}, position {target.transform.position}, local rotation {target.transform.localRotation}");
        foreach (var component in target.GetComponents<Component>().Where(c => c is not Transform))
        {
            var fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
            Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", fields.Select(f => f.Name + " " + Format(f.GetValue(component)))));
        }
    }

    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        string text => text,
        IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]",
        _ when value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute)) => "{" + string.Join(", ", value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + " " + Format(f.GetValue(value)))) + "}",
        _ => value.ToString(),
    };
}
