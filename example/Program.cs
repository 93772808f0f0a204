// The start: the Unity editor's part (the three scenes, filled as an inspector would) and the player's, on the stand-in.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Index in this array is the build index SceneManager.LoadScene takes: 0 menu, 1 game, 2 game
    /// over; each action creates that scene's objects when Engine.Frame performs the load.
    /// </summary>
    public static readonly System.Action[] BuildOrder = { Menu, Game, GameOver };
    /// <summary>
    /// Kept static so Main and the tests can read the HUD; Game and GameOver reassign them, so they
    /// always point at the labels of the scene built last.
    /// </summary>
    public static Text WaveText, ScoreText, HealthText;

    // Sets [SerializeField] fields by name.
    static T Set<T>(T target, params object[] namesAndValues)
    {
        // Arguments come in name/value pairs, so an odd count throws on namesAndValues[i + 1];
        // GetField looks only for non-public instance fields of T, and a name that matches none
        // gives null and a NullReferenceException.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            typeof(T).GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, namesAndValues[i + 1]);
        return target;
    }

    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // Prefabs stay inactive so FindObjectsOfType skips them and Engine.Frame never starts or
        // updates their scripts; only copies made by Instantiate take part in the game.
        prefab.SetActive(false);
        return prefab;
    }

    static Text Label(string name, string text, string tag = "Untagged")
    {
        var label = new GameObject(name) { tag = tag }.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Menu()
    {
        var start = new GameObject("Start");
        start.AddComponent<AudioSource>();
        Set(new GameObject("SceneController").AddComponent<SceneController>(), "button", start.AddComponent<Button>());
    }

    static void Game()
    {
        var background = new GameObject("Background");
        background.AddComponent<Renderer>();
        Set(background.AddComponent<BackgroundScroller>(), "backgroundScrollSpeed", .5f);
        new GameObject("Shredder").AddComponent<Shredder>();

        var explosion = Prefab("Explosion");
        var laser = Prefab("Laser");
        laser.AddComponent<Rigidbody2D>();
        laser.AddComponent<Collider2D>();
        var enemyBullet = Prefab("Bullet");
        enemyBullet.AddComponent<bullet>();
        enemyBullet.AddComponent<Collider2D>();
        var enemy = Prefab("Enemy");
        Set(enemy.AddComponent<EnemyPathing>(), "bullet", enemyBullet, "increment", 10, "deathVFX", explosion);
        enemy.AddComponent<Collider2D>();
        var path = Prefab("Path");
        // Waypoints become children of the path, and Transform enumerates children in creation
        // order, so enemies follow (-4,5), then (4,3), then (-3,1).
        foreach (var (x, y) in new[] { (-4f, 5f), (4f, 3f), (-3f, 1f) })
            new GameObject("Waypoint") { transform = { position = new Vector2(x, y), parent = path.transform } };

        var player = new GameObject("Player") { transform = { position = new Vector2(0, -4) } };
        player.AddComponent<AudioSource>();
        player.AddComponent<Collider2D>();
        Set(player.AddComponent<Player>(), "laserPrefab", laser, "healthInfo", HealthText = Label("Health", ""),
            "projectileSpeed", 10f, "projectileFiringPeriod", .25f, "deathVFX", explosion);

        WaveConfig Wave(int enemies, float speed) =>
            Set(new WaveConfig(), "numerOfEnemies", enemies, "moveSpeed", speed, "enemyPrefab", enemy, "pathPrefab", path);
        // Every fleet gets the same two waves: 2 enemies at speed 3, then 3 enemies at speed 4.
        FleetConfig Fleet(int number, bool isLinear) =>
            Set(new FleetConfig(), "waves", new List<WaveConfig> { Wave(2, 3f), Wave(3, 4f) }, "number", number, "isLinear", isLinear);
        Set(new GameObject("GameManager").AddComponent<GameManager>(), "fleets", new List<FleetConfig> { Fleet(1, true), Fleet(2, false) },
            "fleetInfo", WaveText = Label("Wave", ""), "scoreInfo", ScoreText = Label("Score", "0", "ScoreInfo"));
    }

    static void GameOver()
    {
        // A fresh label, since the game scene's Score label is destroyed with that scene when this
        // one loads.
        ScoreText = Label("Score", "", "ScoreInfo");
        new GameObject("ScorePresenter").AddComponent<ScorePresenter>();
    }
}

public static class Program
{
    // Delivers a contact as the physics would.
    static void Touch(Component target, Component other)
    {
        // MoveTowards returns the target itself only when it lies within 0.5 units, so this is a
        // contact test: target (0,-4) and other (0.3,-4.2) are about 0.36 apart and touch. The ==
        // checks skip destroyed objects.
        if (target != null && other != null && Vector2.MoveTowards(target.transform.position, other.transform.position, .5f).Equals(other.transform.position))
            target.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    public static void Main(string[] args)
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        SceneManager.scenes = Scenes.BuildOrder;
        // LoadScene only records the index; the menu is built at the end of the next Engine.Frame,
        // and its Start methods run in the frame after.
        SceneManager.LoadScene(0);
        Engine.Frame();
        string button = args.FirstOrDefault() ?? "Start";
        System.Console.WriteLine($"Menu: clicking {button}");
        // Any argument other than "Exit" clicks Start.
        Object.FindObjectOfType<SceneController>().gameObject.SendMessage(button == "Exit" ? "Exit" : "StartGame");
        if (quit) { System.Console.WriteLine("The application quits."); return; }

        // Runs the menu's Start and Update, then performs the scene load that StartGame asked for.
        Engine.Frame();
        // Input.pressed is cleared at the end of every frame, so this press is seen by the next
        // frame only.
        Input.pressed.Add("Fire1");
        // Stops after 1500 frames (30 s of game time at 0.02 s a frame) or once the game over
        // scene's ScorePresenter exists.
        for (int frame = 1; frame <= 1500 && Object.FindObjectOfType<ScorePresenter>() == null; frame++)
        {
            var player = Object.FindObjectOfType<Player>();
            var enemies = Object.FindObjectsOfType<EnemyPathing>();
            if (player != null)
                Input.axes["Horizontal"] = Mathf.Clamp((enemies.Length > 0 ? enemies[0].transform.position.x : 0) - player.transform.position.x, -1, 1);
            // No collision detection exists, so Touch delivers the contacts: enemy bullets on the
            // player, and every Rigidbody2D (the lasers) on every enemy.
            foreach (var enemyBullet in Object.FindObjectsOfType<bullet>()) Touch(player, enemyBullet);
            foreach (var laser in Object.FindObjectsOfType<Rigidbody2D>())
                foreach (var enemy in enemies) Touch(enemy, laser);
            // Every 50 frames, which is once a second of game time.
            if (frame % 50 == 0)
                System.Console.WriteLine($"{Time.time,3:0}s {(Scenes.WaveText.gameObject.activeSelf ? Scenes.WaveText.text : ""),6} score {Scenes.ScoreText.text}" +
                    $" health {Scenes.HealthText.text} enemies {enemies.Length} player x {player?.transform.position.x:0.0}");
            Engine.Frame();
        }
        // Lets the new scene's Start methods run before the score is read.
        Engine.Frame();
        System.Console.Write(Object.FindObjectOfType<ScorePresenter>() != null ? "Game over screen: score " : "Time limit reached, the player lives: score ");
        System.Console.WriteLine(Scenes.ScoreText.text);
    }
}
