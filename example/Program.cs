// The host's part, as the engine would do it: makes the objects of each scene, gives the WAV files as
// microphones, and runs frames from typed commands.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code and drives the game from console input. Main hands its
/// arguments to Start as microphone WAV files. Start registers the Menu, Game and MoonLander
/// builders with Host and loads Menu, then each typed line goes to Command. Host runs a builder
/// whenever its scene loads; the builder clears the shared buttons table and refills it through
/// Button, so Click reaches only the buttons of the current scene. Make, Box and the smaller
/// helpers place objects in world coordinates, and Show prints the active objects with their
/// visible state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Static, so it outlives scene loads; each builder must clear it, because the button objects
    /// it points to are removed with the old scene.
    /// </summary>
    static readonly Dictionary<string, (GameObject button, Action press)> buttons = new Dictionary<string, (GameObject, Action)>();

    public static void Main(string[] microphones)
    {
        Start(microphones);
        // Stops at the end of input or once a frame has set Host.quit; quit is checked first, so
        // no further line is read after quitting.
        for (string line; !Host.quit && (line = Console.ReadLine()) != null;) Command(line);
    }

    /// <summary>Registers the scenes in build order and loads the menu.</summary>
    public static void Start(params string[] microphones)
    {
        // Reset must come first: it empties the scene list, so the three scenes added next get
        // build indexes 0, 1 and 2 in this order.
        Host.Reset(microphones);
        Host.AddScene("Menu", Menu);
        Host.AddScene("Game", Game);
        Host.AddScene("MoonLander", MoonLander);
        // Loading builds the Menu objects at once, outside any frame; their Start methods run only
        // in the first Frame.
        Host.Load("Menu");
    }

    public static void Command(string line)
    {
        // RemoveEmptyEntries lets extra spaces pass; a blank line gives no words and falls through
        // to the help text.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string word = words.Length > 1 ? words[1] : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            // A missing or non-numeric count fails the guard and shows the help; a zero or
            // negative count runs no frame.
            case "frames" when int.TryParse(word, out int count):
                for (int i = 0; i < count && !Host.quit; i++) Host.Frame();
                break;
            // Enum.TryParse is case-sensitive here, so "key escape" shows the help; the key counts
            // as pressed only in the one frame run next, since Frame clears keys at its end.
            case "key" when Enum.TryParse(word, out KeyCode key):
                Host.Press(key);
                Host.Frame();
                break;
            case "click":
                Click(word);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("commands: frames N, key Escape|R, click NAME, show");
                break;
        }
    }

    /// <summary>Presses a button of the current scene, if its object is active, and runs one frame.</summary>
    public static void Click(string name)
    {
        // A button under an inactive parent, such as the Game scene's buttongroup, is treated as
        // missing until that parent is active.
        if (buttons.TryGetValue(name, out var b) && b.button.activeInHierarchy) b.press();
        else Console.WriteLine("no active button " + name + " in " + Host.SceneName + "; buttons: " + string.Join(", ", buttons.Keys));
        // One frame runs whether or not anything was pressed, so a scene load requested through
        // SceneManager during the press happens at the end of this frame.
        Host.Frame();
    }

    static void Show()
    {
        Console.WriteLine("scene " + Host.SceneName);
        foreach (var o in Host.Objects)
        {
            if (!o.activeInHierarchy) continue;
            var p = o.transform.position;
            var line = $"  {o.name} ({p.x:0.00}, {p.y:0.00})";
            if (o.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
            // Hidden means the renderer is switched off or its material colour has alpha 0.
            if (o.GetComponent<Renderer>() is Renderer r && (!r.enabled || r.material.color.a == 0)) line += " hidden";
            if (o.GetComponent<ParticleSystem>()?.isPlaying == true) line += " particles";
            if (o.GetComponent<AudioSource>()?.isPlaying == true) line += " sound";
            if (o.GetComponent<Animator>() is Animator a)
            {
                // Prints the last trigger name set and, of the bool parameters, only those now
                // true.
                if (a.trigger != null) line += " trigger " + a.trigger;
                foreach (var b in a.bools) if (b.Value) line += " " + b.Key;
            }
            Console.WriteLine(line);
        }
    }

    static void Menu()
    {
        buttons.Clear();
        Make("Canvas", 0, 0, "Canvas");
        var mics = Make("Mics", -4, 2, "Mics").AddComponent<MicInitializer>();
        Make("MicList", 0, 0).AddComponent<volumecolorchanger>();
        var toGame = Opener("Game");
        var toLander = Opener("MoonLander");
        Button("Save", 4, 1, mics.SaveMicSettings);
        Button("Play", 4, 0, toGame.LoadLevel);
        Button("Lander", 4, -1, toLander.LoadLevel);
        Button("Quit", 4, -2, toGame.Quit);
    }

    static void Game()
    {
        buttons.Clear();
        // The ground spans y -6 to -5, so the 1-by-1 players made at y -4.5 rest with their
        // bottoms at -5.
        Box(Make("ground", 0, -5.5f), 24, 1);
        Box(Make("ceiling", 0, 5.5f), 24, 1);
        var (p1, e1) = Player(1, -6);
        p1.AddComponent<player1script>().emitter = e1;
        var (p2, e2) = Player(2, -3);
        p2.AddComponent<player2script>().emitter = e2;
        var (p3, e3) = Player(3, 0);
        p3.AddComponent<player3script>().emitter = e3;
        var (p4, e4) = Player(4, 3);
        p4.AddComponent<player4script>().emitter = e4;

        var target = Make("spawnertarget", 10, 0);
        target.AddComponent<spawnertargetscript>();
        // Made without Make, so it sits at the origin; Prefab then takes it out of the scene's
        // objects, so only the spawner's copies run its script.
        var collectable = new GameObject { name = "collectable" };
        collectable.AddComponent<collectablescript>();
        Box(collectable, 0.5f, 0.5f, true);
        Host.Prefab(collectable);
        var spawner = Make("spawner", 10, 1.5f).AddComponent<spawnerscript>();
        spawner.spawnertarget = target;
        spawner.collectible = collectable;
        var destroyer = Make("destroyer", -11, 0);
        // A 1-by-12 box centred at y 0 spans y -6 to 6, the full height from the bottom of the
        // ground to the top of the ceiling.
        Box(destroyer, 1, 12);
        destroyer.AddComponent<Rigidbody2D>().isKinematic = true;

        var score = Make("scoring", 0, 0).AddComponent<scoring>();
        score.p1textscore = Make("p1textscore", -6, 4.5f).AddComponent<Text>();
        score.p2textscore = Make("p2textscore", -3, 4.5f).AddComponent<Text>();
        score.p3textscore = Make("p3textscore", 0, 4.5f).AddComponent<Text>();
        score.p4textscore = Make("p4textscore", 3, 4.5f).AddComponent<Text>();
        score.blacker = Sprite("blacker", 0);
        score.wintext = Sprite("wintext", 2);
        score.winscreen1 = Sprite("winscreen1", 0);
        score.winscreen2 = Sprite("winscreen2", 0);
        score.winscreen3 = Sprite("winscreen3", 0);
        score.winscreen4 = Sprite("winscreen4", 0);
        score.buttongroup = Make("buttongroup", 0, -2);
        var toMenu = Opener("Menu");
        // Both end-of-game buttons are children of buttongroup, so they can be clicked only while
        // that group is active.
        Button("Menu", -1, -2, toMenu.LoadLevel, score.buttongroup);
        Button("Quit", 1, -2, toMenu.Quit, score.buttongroup);
        Make("score_globals", 0, 0).AddComponent<score_globals>();
        Make("moon", -8, 3.5f).AddComponent<moonscript>();
    }

    static void MoonLander()
    {
        buttons.Clear();
        var shuttle = Make("shuttle", 0, 3);
        shuttle.AddComponent<Rigidbody2D>().mass = 40;
        Box(shuttle, 1, 1);
        shuttle.AddComponent<BodyContact>();
        shuttle.AddComponent<Animator>();
        shuttle.AddComponent<SpriteRenderer>();
        shuttle.AddComponent<AudioSource>();
        var landing = shuttle.AddComponent<ShuttleLanding>();
        landing.m_shuttle = shuttle;
        landing.m_LandingNopeus = 3;
        landing.m_winConditionAffector = 1;
        var reader = shuttle.AddComponent<MicrophoneReader>();
        // Positions are world coordinates: with the shuttle at (0, 3), thrusterYPos lies 0.5 below
        // its centre and the side thrusters 0.5 to either side, turned -90 and 90 degrees.
        reader.thrusterYPos = Thruster("thrusterYPos", 0, 2.5f, 0, shuttle);
        reader.thrusterXPos = Thruster("thrusterXPos", -0.5f, 3, -90, shuttle);
        reader.thrusterXNeg = Thruster("thrusterXNeg", 0.5f, 3, 90, shuttle);
        // Each flame lies 0.2 further out than its matching thruster: 2.3 against 2.5 below, and
        // -0.7 and 0.7 against -0.5 and 0.5 at the sides.
        Make("Middle flames", 0, 2.3f, "Middle", shuttle).AddComponent<ParticleSystem>();
        Make("Left flames", -0.7f, 3, "Left", shuttle).AddComponent<ParticleSystem>();
        Make("Right flames", 0.7f, 3, "Right", shuttle).AddComponent<ParticleSystem>();
        // Each leg spans y 2.0 to 2.5, just under the shuttle's box, whose bottom edge is at 2.5.
        landing.m_leg1 = Leg(-0.4f, shuttle);
        landing.m_leg2 = Leg(0.4f, shuttle);

        // The floor spans y -5.5 to -4.5, the pad -4.5 to -4.0 on top of it, and the 6-wide
        // landingarea trigger -4 to -2 directly above the pad.
        Box(Make("floor", 0, -5), 20, 1);
        Box(Make("pad", 0, -4.25f, "Landing"), 6, 0.5f);
        Box(Make("landingarea", 0, -3, "LandingArea"), 6, 2, true);
        Box(Make("wall", -9, 0), 1, 12);
        Box(Make("wall", 9, 0), 1, 12);
        Box(Make("ceiling", 0, 6), 20, 1);
        // The explosion and win objects start 20 units below and above the walled area, whose
        // wall, floor and ceiling centres lie at x ±9, y -5 and y 6.
        var explosion = Make("explosion", 0, -20, "Explosion");
        explosion.AddComponent<Animator>();
        explosion.AddComponent<AudioSource>();
        var win = Make("win", 0, 20, "Win");
        win.AddComponent<RectTransform>();
        win.AddComponent<AudioSource>();
        Make("winanimation", 0, 20, "WinAnimation").AddComponent<Animator>();
    }

    static GameObject Make(string name, float x, float y, string tag = "Untagged", GameObject parent = null)
    {
        // Position is set before parenting, and SetParent keeps the world position, so x and y are
        // world coordinates for children too.
        var o = new GameObject { name = name, tag = tag };
        o.transform.position = new Vector3(x, y);
        o.transform.SetParent(parent?.transform);
        return o;
    }

    static BoxCollider2D Box(GameObject o, float width, float height, bool trigger = false)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static OpenScene Opener(string level)
    {
        var opener = Make("OpenScene " + level, 0, 0).AddComponent<OpenScene>();
        opener.LevelName = level;
        return opener;
    }

    static void Button(string name, float x, float y, Action press, GameObject parent = null)
    {
        var button = Make(name, x, y, "Untagged", parent);
        button.AddComponent<Text>().text = name;
        // Indexing instead of Add lets a later button with the same name replace the entry instead
        // of throwing.
        buttons[name] = (button, press);
    }

    static GameObject Sprite(string name, float y)
    {
        var o = Make(name, 0, y);
        o.AddComponent<SpriteRenderer>();
        return o;
    }

    static (GameObject, ParticleSystem) Player(int number, float x)
    {
        var player = Make("player" + number, x, -4.5f);
        player.AddComponent<Rigidbody2D>();
        Box(player, 1, 1);
        // The emitter is a child placed 0.6 below the player's centre, 0.1 under its bottom edge
        // at y -5.
        return (player, Make("emitter", x, -5.1f, "Untagged", player).AddComponent<ParticleSystem>());
    }

    static ThrusterBehaviour Thruster(string name, float x, float y, float turn, GameObject shuttle)
    {
        var thruster = Make(name, x, y, "Untagged", shuttle);
        // Rotate runs after parenting and adds to the local angle, so turn is the thruster's angle
        // relative to the shuttle, in degrees about z.
        thruster.transform.Rotate(new Vector3(0, 0, turn));
        thruster.AddComponent<Rigidbody2D>();
        thruster.AddComponent<AudioSource>();
        return thruster.AddComponent<ThrusterBehaviour>();
    }

    static BoxCollider2D Leg(float x, GameObject shuttle)
    {
        var leg = Make("leg", x, 2.25f, "Untagged", shuttle);
        leg.AddComponent<LegContact>();
        return Box(leg, 0.2f, 0.5f);
    }
}
