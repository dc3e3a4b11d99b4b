// The start: does the engine's part. It builds the two scenes from the game's classes, wired as the
// editor would wire them, plays the words of standard input and prints the screen after each.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One clip object shared by every button that Button() builds; "sound: click" in the output
    /// comes from this clip's name.
    /// </summary>
    static readonly AudioClip click = new() { name = "click" };
    static bool quit;

    /// <summary>
    /// The static constructor runs once per process, so repeated Play calls never subscribe twice.
    /// Application.Quit raises quitting at once, which sets the flag that Play checks after each
    /// word.
    /// </summary>
    static Program() => Application.quitting += () => quit = true;

    public static void Main() => Play(System.Console.In);

    public static void Play(TextReader input)
    {
        // Invariant culture makes float.TryParse read "1.5" as one and a half seconds and makes
        // "0.00" print with a dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Play can run many times in one process, as the tests do, so the flag from an earlier
        // Exit is cleared first.
        quit = false;
        // A scene's build index is its place in this array: 0 is the menu, 1 the race. LoadScene
        // only records the index, and the Frame call below builds the scene.
        SceneManager.builders = [Menu, Race];
        SceneManager.LoadScene(0);
        Engine.Frame();
        Screen();
        // Splitting on spaces, tabs and line breaks with empty entries dropped lets words come in
        // any layout.
        foreach (var word in input.ReadToEnd().Split([' ', '\t', '\r', '\n'], System.StringSplitOptions.RemoveEmptyEntries))
        {
            Word(word);
            // Stopping before Screen means nothing is printed after the Exit click, so the output
            // ends with that click's sound.
            if (quit)
                return;
            Screen();
        }
    }

    /// <summary>
    /// A word that names an active button clicks it before the frame runs, and its effects appear
    /// during that frame. A number runs Round(seconds * 60) frames with no keys held, so "0.1"
    /// gives 6 frames and "1.5" gives 90; zero or a negative number gives none. Any other word is
    /// held as a key for one frame. A button hidden inside an inactive panel is not found, so its
    /// name counts as a key.
    /// </summary>
    public static void Word(string word)
    {
        var button = GameObject.Find(word)?.GetComponent<Button>();
        button?.onClick.Invoke();
        if (float.TryParse(word, out var seconds))
            for (int frames = (int)System.Math.Round(seconds * 60); frames > 0; frames--)
                Engine.Frame();
        else
            Engine.Frame(button == null ? [word] : []);
    }

    static void Screen()
    {
        System.Console.WriteLine("time " + Time.time.ToString("0.00"));
        // Objects come in creation order and only if active in the hierarchy, so hidden panels and
        // their children print nothing.
        foreach (var o in Object.FindObjectsOfType<GameObject>())
        {
            var shown = Shows(o);
            if (shown != null)
                System.Console.WriteLine(o.name + ": " + shown);
        }
    }

    // What an object shows on screen, or null.
    public static string Shows(GameObject o)
    {
        var car = o.GetComponent<Animator>();
        // The checks are tried in order: a car shows its x and its Run and Stay flags, for example
        // "x 1.23 Run"; the needle of an active dashboard shows its z angle; a button shows its
        // name in brackets; anything else shows the name of its Image sprite, then its
        // SpriteRenderer sprite, then its Text. Null hides the object from Screen.
        return car != null ? "x " + o.transform.position.x.ToString("0.00") + (car.GetBool("Run") ? " Run" : "") + (car.GetBool("Stay") ? " Stay" : "")
            : Object.FindObjectsOfType<UIController>().Any(ui => ui.arrow == o) ? o.transform.eulerAngles.z.ToString("0") + " degrees"
            : o.GetComponent<Button>() != null ? "[" + o.name + "]"
            : (o.GetComponent<Image>()?.sprite ?? o.GetComponent<SpriteRenderer>()?.sprite)?.name ?? o.GetComponent<Text>()?.text;
    }

    static GameObject New(string name, GameObject parent, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        // An object made inactive also hides all its children from Find, FindObjectsOfType and the
        // frame loop, because activeInHierarchy checks every parent.
        o.SetActive(active);
        return o;
    }

    static T New<T>(string name, GameObject parent) where T : Component => New(name, parent).AddComponent<T>();

    static Image Picture(string name, GameObject parent, Sprite sprite)
    {
        var image = New<Image>(name, parent);
        image.sprite = sprite;
        return image;
    }

    static Button Button(string name, GameObject parent, System.Action onClick)
    {
        // Awake has already been sent during AddComponent, so the AudioSource and clip assigned
        // below are in place only from Start on.
        var sound = New<ButtonClickSound>(name, parent);
        sound.AudioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.ClickSound = click;
        var button = sound.GetComponent<Button>();
        // Listeners run in the order they are added, so a listener added later, such as the one
        // that hides Go, runs after this one.
        button.onClick.AddListener(onClick);
        return button;
    }

    static MenuController Camera()
    {
        var menu = New<MenuController>("Camera", null);
        // PlayOneShot prints only while some active, enabled AudioListener exists, so this
        // listener decides whether sounds are heard.
        menu.listener = menu.gameObject.AddComponent<AudioListener>();
        return menu;
    }

    static void Menu()
    {
        var menu = Camera();
        Button("Start", null, menu.StartGame);
        Button("Settings", null, menu.Settings);
        // The panel starts hidden, so its SoundOff and SoundOn cannot be found or clicked until
        // Settings shows it.
        menu.SettingsPanel = New("SettingsPanel", null, false);
        Button("SoundOff", menu.SettingsPanel, menu.SoundOff);
        Button("SoundOn", menu.SettingsPanel, menu.SoundOn);
        Button("Exit", null, menu.ExitGame);
    }

    static void Race()
    {
        var menu = Camera();
        menu.gameObject.AddComponent<GameController>();
        // Traffic, GamePanel and EndPanel all start hidden, and only Go and Finish are visible at
        // first.
        menu.traffic = New("Traffic", null, false);
        var light = menu.traffic.AddComponent<TraficLight>();
        light.traficLight = New<SpriteRenderer>("Light", menu.traffic).gameObject;
        light.images = [Art("red"), Art("yellow"), Art("green")];
        menu.GamePanel = New("GamePanel", null, false);
        // P1 drives on lane y = 1, shifting with W and firing nitro with Q. P2 drives on lane y =
        // -1 with N and M. Input lowercases key names, so the words to type are w, q, n and m.
        menu.skins1 = Car("P1", 1, KeyCode.W, KeyCode.Q, menu, light);
        menu.skins2 = Car("P2", -1, KeyCode.N, KeyCode.M, menu, light);
        var sounds = New<KeyClickSounds>("NitroSound", menu.GamePanel);
        sounds.AudioSource = sounds.gameObject.AddComponent<AudioSource>();
        sounds.nitroSound = new AudioClip { name = "nitro" };
        Button("Pause", menu.GamePanel, menu.PauseGame);
        Button("Unpause", menu.GamePanel, menu.UnpauseGame);
        Button("SoundOff", menu.GamePanel, menu.SoundOff);
        Button("SoundOn", menu.GamePanel, menu.SoundOn);
        // The finish trigger sits at x = 3 and spans y from -2 to 2, covering both lanes. A car
        // box 1 wide overlaps it once |x - 3| * 2 < 1.1, that is, once x passes 2.45.
        var finish = New<BoxCollider2D>("Finish", null);
        finish.isTrigger = true;
        finish.transform.position = new Vector3(3, 0, 0);
        finish.size = new Vector2(0.1f, 4);
        menu.EndPanel = New("EndPanel", null, false);
        menu.endText = New<Text>("Result", menu.EndPanel);
        Button("Restart", menu.EndPanel, menu.ReloadGame);
        Button("Menu", menu.EndPanel, menu.ToMenu);
        var go = Button("Go", null, menu.Go);
        go.onClick.AddListener(() => go.gameObject.SetActive(false));
    }

    // A car on its lane and its dashboard; returns its skins.
    static GameObject[] Car(string name, float lane, KeyCode key, KeyCode nitro, MenuController menu, TraficLight light)
    {
        var panel = menu.GamePanel;
        var car = New<PlayerController>(name, panel);
        car.transform.position = new Vector3(0, lane, 0);
        car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.5f);
        car.animators = [car.gameObject.AddComponent<Animator>()];
        // The car starts with Stay set, so it first shows as "x 0.00 Stay".
        car.animators[0].SetBool("Stay", true);
        car.menu = menu;
        car.traffic = light;
        var ui = car.ui = New<UIController>(name + "Dashboard", panel);
        Text Label(string part) => New<Text>(name + part, panel);
        (ui.key, ui.nitro, ui.textGear, ui.textSpeed, ui.textEngineSpeed) = (key, nitro, Label("Gear"), Label("Speed"), Label("EngineSpeed"));
        (ui.T1, ui.T2, ui.T3, ui.T4) = (Label("T1"), Label("T2"), Label("T3"), Label("T4"));
        // Index 0 is neutral and indexes 1 to 5 are the gears, and the transmission picture starts
        // on neutral.
        ui.TransmissionSprite = new[] { "N", "1", "2", "3", "4", "5" }.Select(Art).ToArray();
        ui.TransmissionImage = Picture(name + "Transmission", panel, ui.TransmissionSprite[0]);
        ui.nitroObj = Picture(name + "Nitro", panel, Art("flame")).gameObject;
        ui.arrow = New(name + "Needle", panel);
        return new[] { "red", "blue", "white" }.Select(skin =>
        {
            // All three skins are built inactive under the car; showing one of them is left to
            // other scripts.
            var renderer = New(name + "Skin", car.gameObject, false).AddComponent<SpriteRenderer>();
            renderer.sprite = Art(skin);
            return renderer.gameObject;
        }).ToArray();
    }

    /// <summary>
    /// Sprites carry only a name, and that name is what Shows prints.
    /// </summary>
    static Sprite Art(string name) => new() { name = name };
}
