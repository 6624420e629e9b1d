// Unity's part for the game's scripts: builds each scene's objects in code, as its scene file
// would (components with their public and serialized fields set, blank objects for art and
// prefabs), runs frames of 0.02 s and carries out typed commands (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Name of the scene Build last built; the tests check that it reads Battle1 once the Loading
    /// scene is over.
    /// </summary>
    public static string Current;
    /// <summary>
    /// Set once Build is asked for a scene other than Loading or Battle1; it cuts Run's frame loop
    /// short and ends Program's command loop.
    /// </summary>
    public static bool Stopped;
    /// <summary>
    /// Made anew by each Start with the three volume parameters at 0 dB; Battle1 hands it to
    /// SoundMixerManager, and Show reads it back.
    /// </summary>
    static AudioMixer mixer;
    /// <summary>
    /// Inactive holder made by Battle1. Anything under it is hidden from GameObject.Find and
    /// FindObjectsOfType, since activeInHierarchy follows the parent chain.
    /// </summary>
    static Transform prefabs;

    // A new start of the game, as the menu starts it; low is the menu's low quality choice.
    public static void Start(bool low)
    {
        // Set before any scene is built, so the scripts read the chosen quality from their first
        // Awake on.
        NewGameButtons.LowQuality = low;
        mixer = new AudioMixer();
        foreach (string volume in new[] { "MasterVolume", "SoundFxVolume", "MusicVolume" })
        {
            mixer.SetFloat(volume, 0);
        }
        // Engine.Frame calls this with the name a script passed to SceneManager.LoadScene, after
        // it has cleared the old scene, so every load goes through Build.
        SceneManager.builder = Build;
        // The first scene is built at once, with no frame run.
        Build("Loading");
    }

    static void Build(string name)
    {
        Current = name;
        Console.WriteLine("scene: " + name);
        if (name == "Loading")
        {
            Obj("LoadManager").AddComponent<LoadManager>().Loading = Text("LoadingText", "Loading.");
        }
        else if (name == "Battle1")
        {
            Battle1();
        }
        else
        {
            // Any other name, such as a load of the menu, ends the run: Stopped halts Run's frames
            // and Program's loop.
            Console.WriteLine(name + " is the menu, which is not part of this code: stopping");
            Stopped = true;
        }
    }

    /// <summary>
    /// The new GameObject adds itself to the engine's object list. An inactive object, or one under
    /// an inactive parent, is skipped by Find and by Show.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.SetActive(active);
        return obj;
    }

    // Prefabs and art are assets, not in sight: blank objects under an inactive holder.
    static GameObject Prefab(string name) { return Obj(name, prefabs); }

    static TMP_Text Text(string name, string text = "", Transform parent = null)
    {
        TMP_Text t = Obj(name, parent).AddComponent<TMP_Text>();
        t.SetText(text);
        return t;
    }

    // As Unity's loader sets a [SerializeField] private field.
    static void Serialized(object target, string field, object value)
    {
        // Private fields are looked up on the component's own type. A wrong name gives null from
        // GetField and then a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Light2D Light(string name, float intensity)
    {
        Light2D light = Obj(name).AddComponent<Light2D>();
        light.intensity = intensity;
        return light;
    }

    static void Battle1()
    {
        // Made first, because every Prefab call below parents its object under it.
        prefabs = Obj("Prefabs", null, false).transform;
        GameObject player = Obj("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        GameObject orb = Obj("Orb"), shot = Prefab("Shot"), rain = Prefab("Rain"), ring = Prefab("FireRing");
        // The black background and the three cards start inactive, so GameObject.Find("Upgrade1")
        // gives null until a script shows them; Game.Take waits on that.
        GameObject background = Obj("BackgroundBlack", null, false), pause = Obj("Pause");
        GameObject[] cards = Enumerable.Range(1, 3).Select(i => Obj("Upgrade" + i, null, false)).ToArray();
        GameObject panel = Obj("StatsPanel");
        // Show prints this x, so a move of the panel can be seen.
        panel.transform.position = new Vector3(-210, 540, 0);
        panel.AddComponent<StatsManager>();
        Obj("xp");
        Obj("bigxp");

        Movement m = player.AddComponent<Movement>();
        m.Camera = Obj("Main Camera");
        m.PlayerBack = Obj("PlayerBack", player.transform);
        m.PlayerEyes = Obj("PlayerEyes", player.transform);
        m.DashParticles = Obj("DashParticles", player.transform);
        m.BaseAttack = orb;
        m.Shot = shot;
        m.rain = rain;
        m.ring = ring;
        m.XpFill = Obj("XpFill");
        m.XpUnFill = Obj("XpUnFill");
        m.HpBarfill = Obj("HpBarFill");
        m.HpBarUnfill = Obj("HpBarUnfill");
        m.DashSensor = Obj("DashSensor");
        m.DashSensor.AddComponent<RectTransform>().sizeDelta = new Vector2(45, 8);
        m.pause = pause;
        m.FullDisplay = Text("FullDisplay", "", panel.transform);
        m.StatDisplay = Text("StatDisplay", "", panel.transform);
        m.XpDisplay = Text("XpDisplay");
        m.LevelDisplay = Text("LevelDisplay");
        m.FPSDisplay = Text("FPSDisplay");
        m.CoordsDisplay = Text("CoordsDisplay");
        m.HpDisplay = Text("HpDisplay");
        m.BackgroundBlack = background;
        m.Upgrade1 = cards[0];
        m.Upgrade2 = cards[1];
        m.Upgrade3 = cards[2];
        // A clip object only: nothing is heard, but scripts can read its length of 1.5 s.
        m.LevelUP = new AudioClip { name = "LevelUP", length = 1.5f };
        m.chat_manager = Obj("chat_manager", null, false);

        GameObject orb2 = Prefab("Orb2"), orb3 = Prefab("Orb3"), bomb = Prefab("CandyBombExplosion");
        for (int i = 0; i < 3; i++)
        {
            // Each card is tagged with its own name, Upgrade1 to Upgrade3.
            cards[i].tag = cards[i].name;
            Upgrading u = cards[i].AddComponent<Upgrading>();
            u.Orb1 = orb;
            u.Orb2 = orb2;
            u.Orb3 = orb3;
            u.shot = shot;
            u.rain = rain;
            u.pulse = ring;
            u.candybomb_exp = bomb;
            // Every card's Upgrading holds all three cards, whichever one is clicked.
            u.Upgrade1 = cards[0];
            u.Upgrade2 = cards[1];
            u.Upgrade3 = cards[2];
            // Title and description are children of their card, so Show lists them only while that
            // card is active.
            u.UpTitle = Text("Title" + (i + 1), "", cards[i].transform);
            u.UpDesc = Text("Description" + (i + 1), "", cards[i].transform);
            u.BackgroundBlack = background;
            u.pause = pause;
        }

        MapGenerator map = Obj("MapGenerator").AddComponent<MapGenerator>();
        // Reflection fills each public GameObject field declared on MapGenerator itself. The field
        // named player gets the player, and every other one gets a blank prefab named after the
        // field.
        foreach (FieldInfo piece in typeof(MapGenerator).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(f => f.FieldType == typeof(GameObject)))
        {
            piece.SetValue(map, piece.Name == "player" ? player : Prefab(piece.Name));
        }

        IconManager icons = Obj("IconManager").AddComponent<IconManager>();
        foreach (string attack in new[] { "Orb", "Dagger", "Shot", "LavaRain", "FireRing", "CandyBomb" })
        {
            // For an attack such as Orb, this makes an OrbIcon object with an OrbText text child
            // and puts that text into IconManager's OrbText field.
            typeof(IconManager).GetField(attack + "Text").SetValue(icons, Text(attack + "Text", "", Obj(attack + "Icon").transform));
        }

        EnemyManager enemies = Obj("EnemyManager").AddComponent<EnemyManager>();
        enemies.player = player;
        enemies.tofu = Obj("tofu");
        enemies.broccoli = Obj("broccoli");
        enemies.carrot = Obj("carrot");
        enemies.wavedisplay = Text("WaveDisplay");

        Obj("TimeManager").AddComponent<TimeManager>().TimeDisplay = Text("TimeDisplay");

        DayNightCycleManager cycle = Obj("DayNightCycle").AddComponent<DayNightCycleManager>();
        cycle.Sun = Light("Sun", 0.5f);
        cycle.map = Light("Map Light", 0.6f);
        cycle.sun = Obj("Sun Sprite");
        // The sun sprite starts at x 2000.
        cycle.sun.transform.position = new Vector3(2000, 0, 0);
        cycle.player = player;

        // Private serialized fields are set by reflection, as the scene file would set them; the
        // AudioSource sits on a prefab so it stays out of sight.
        Serialized(Obj("SoundFXManager").AddComponent<SoundFXManager>(), "soundFXObject", Prefab("SoundFXObject").AddComponent<AudioSource>());
        Serialized(Obj("SoundMixerManager").AddComponent<SoundMixerManager>(), "audioMixer", mixer);
    }

    /// <summary>
    /// Frames are counted by rounding seconds over 0.02: 2.2 s gives 110 frames and 0.1 s gives 5,
    /// while 0.01 s gives 0.5, which Math.Round takes to the even 0, so no frame runs.
    /// </summary>
    static void Run(float seconds)
    {
        // The loop also stops as soon as a scene load sets Stopped.
        for (int i = 0; i < Math.Round(seconds / 0.02f) && !Stopped; i++)
        {
            Engine.Frame(0.02f);
        }
    }

    // One typed command; returns what it prints. Every command but show then runs 0.1 s of frames,
    // wait and move their own seconds.
    public static string Do(string line)
    {
        // Empty entries are dropped, so extra spaces between words are allowed.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture keeps the decimal point a dot on any machine. A missing word throws
        // IndexOutOfRangeException and a bad number throws FormatException; both are caught below.
        float Number(int i) { return float.Parse(w[i], CultureInfo.InvariantCulture); }
        float seconds = 0.1f;
        try
        {
            // An empty line gives null, which falls to default and is reported as unknown.
            switch (w.FirstOrDefault())
            {
                case "wait":
                    seconds = Number(1);
                    break;
                case "move":
                    // The axes hold for every frame of this move and are cleared once those frames
                    // have run.
                    Input.axes["Horizontal"] = Number(1);
                    Input.axes["Vertical"] = Number(2);
                    seconds = Number(3);
                    break;
                case "dash":
                    // Engine.Frame clears the key set after each frame, so only the first frame's
                    // Update sees the dash.
                    Input.keysDown.Add(KeyCode.Space);
                    break;
                case "click":
                    // The number is cut to an int, so "click 1.9" clicks card 1. A hidden card is
                    // not found and the click does nothing, though the frames still run.
                    GameObject card = GameObject.Find("Upgrade" + (int)Number(1));
                    card?.GetComponent<Upgrading>().Ugrade();
                    break;
                case "hover":
                    Array.ForEach(Object.FindObjectsOfType<StatsManager>(), p => p.OnPointerEnter(new PointerEventData()));
                    break;
                case "leave":
                    Array.ForEach(Object.FindObjectsOfType<StatsManager>(), p => p.OnPointerExit(new PointerEventData()));
                    break;
                case "volume":
                    foreach (SoundMixerManager sliders in Object.FindObjectsOfType<SoundMixerManager>())
                    {
                        if (w[1] == "master") { sliders.SetMasterVolume(Number(2)); }
                        else if (w[1] == "fx") { sliders.SetSoundFXVolume(Number(2)); }
                        else if (w[1] == "music") { sliders.SetMusicVolume(Number(2)); }
                        else { throw new FormatException(); }
                    }
                    break;
                case "xp":
                    // xp and hit go straight to the player's static field and method, with no
                    // pickup or enemy involved.
                    Movement.xpcount += Number(1);
                    break;
                case "hit":
                    Movement.TakeDamage(Number(1));
                    break;
                case "show":
                    // show returns at once and runs no frames.
                    return Show();
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return "unknown command: " + line + "\n";
        }
        Run(seconds);
        // Keys need no clearing here, since Engine.Frame empties them after every frame.
        Input.axes.Clear();
        return "";
    }

    // What the screen shows.
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        // Only texts on active objects are listed, in the order the objects were made.
        foreach (TMP_Text t in Object.FindObjectsOfType<TMP_Text>())
        {
            // Newlines become " | " so each text stays on one line, which Game.Shown needs to find
            // it by its "name: " start.
            s.AppendLine(t.gameObject.name + ": " + t.text.Replace("\n", " | "));
        }
        foreach (Movement m in Object.FindObjectsOfType<Movement>())
        {
            s.AppendLine("player: " + m.transform.position + "  camera: " + m.Camera.transform.position);
        }
        s.AppendLine("time scale: " + Time.timeScale);
        foreach (Light2D light in Object.FindObjectsOfType<Light2D>())
        {
            s.AppendLine("light " + light.gameObject.name + ": " + light.color + " intensity " + light.intensity.ToString("0.###"));
        }
        foreach (StatsManager panel in Object.FindObjectsOfType<StatsManager>())
        {
            s.AppendLine("stats panel x: " + panel.transform.position.x);
        }
        s.Append("mixer:");
        foreach (string volume in new[] { "MasterVolume", "SoundFxVolume", "MusicVolume" })
        {
            // An unset parameter leaves db at 0.
            mixer.GetFloat(volume, out float db);
            s.Append(" " + volume + " " + db + " dB");
        }
        // GetInt gives 0 for a key that was never set.
        s.AppendLine().AppendLine("highscore: " + PlayerPrefs.GetInt("highscore") + "  hightime: " + PlayerPrefs.GetInt("hightime"));
        // Every GameObject has exactly one Transform, so grouping active Transforms by name counts
        // active objects per name. For example, the scene's orb shows as "Orb x1", while Orb2
        // under Prefabs is not counted; copies show as name(Clone).
        s.AppendLine("objects: " + string.Join(", ", Object.FindObjectsOfType<Transform>()
            .GroupBy(t => t.gameObject.name).OrderBy(g => g.Key, StringComparer.Ordinal).Select(g => g.Key + " x" + g.Count())));
        return s.ToString();
    }
}
