// One test a job of ../shared/jobs.md, on the example's scenes; one class, the engine's state being static.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Jobs
{
    static void Load(int scene)
    {
        // The engine's state is static and shared between tests, so axes set by an earlier test
        // would otherwise keep steering the player.
        Input.axes.Clear();
        SceneManager.scenes = Scenes.BuildOrder;
        SceneManager.LoadScene(scene);
        // The first frame ends by building the scene; the second runs its Start methods and first
        // Update.
        Engine.Frame();
        Engine.Frame();
    }

    static void Run(float seconds)
    {
        // Runs frames until the game clock passes the end; at 0.02 s a frame, Run(.4f) is about 20
        // frames, one more where float sums fall short.
        for (float end = Time.time + seconds; Time.time < end;) Engine.Frame();
    }

    static void RunUntil(System.Func<bool> done)
    {
        // At most 5000 frames, 100 s of game time; the assert fails the test if the condition
        // never came true.
        for (int frame = 0; frame < 5000 && !done(); frame++) Engine.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Destroys every enemy each frame until done, so fleets end quickly.
    /// </summary>
    static void KillEnemiesUntil(System.Func<bool> done) =>
        RunUntil(() =>
        {
            if (done()) return true;
            foreach (var e in Enemies()) Object.Destroy(e.gameObject);
            return false;
        });

    static void Fire()
    {
        Input.pressed.Add("Fire1");
        Engine.Frame();
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static EnemyPathing[] Enemies() => Object.FindObjectsOfType<EnemyPathing>();
    /// <summary>
    /// The last Rigidbody2D in creation order, which is the newest laser.
    /// </summary>
    static GameObject Laser() => Object.FindObjectsOfType<Rigidbody2D>().Last().gameObject;
    /// <summary>
    /// Counts objects named Explosion through their Transforms; the inactive prefab is not counted.
    /// </summary>
    static int Explosions() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "Explosion");

    /// <summary>
    /// Both helpers deliver contacts by message, since the engine detects none.
    /// </summary>
    static void Trigger(Component target, GameObject other) =>
        target.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    static void Collide(Component target, GameObject other) =>
        target.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = other.GetComponent<Collider2D>() });

    [Fact]
    public void StartButtonPlaysItsSoundAndLoadsTheGame()
    {
        Load(0);
        Find<SceneController>().StartGame();
        Assert.True(Find<Button>().GetComponent<AudioSource>().isPlaying);
        // This frame performs the scene load StartGame asked for.
        Engine.Frame();
        Assert.NotNull(Find<GameManager>());
    }

    [Fact]
    public void ExitButtonQuits()
    {
        Load(0);
        bool quit = false;
        Application.quitting += () => quit = true;
        Find<SceneController>().Exit();
        Assert.True(quit);
    }

    [Fact]
    public void FleetsAreAnnouncedFor5SecondsEachAfterTheLastIsDone()
    {
        Load(1);
        float shown = Time.time;
        Assert.Equal("Wave 1", Scenes.WaveText.text);
        RunUntil(() => !Scenes.WaveText.gameObject.activeSelf);
        // Five seconds, with a little room for the 0.02 s frame steps.
        Assert.InRange(Time.time - shown, 4.99, 5.05);
        Run(10);
        Assert.False(Scenes.WaveText.gameObject.activeSelf);
        KillEnemiesUntil(() => Scenes.WaveText.gameObject.activeSelf);
        Assert.Equal("Wave 2", Scenes.WaveText.text);
    }

    [Fact]
    public void WavesSpawnAtTheFirstWaypointOneAfterAnotherOrAllAtOnce()
    {
        Load(1);
        RunUntil(() => Enemies().Length > 0);
        Assert.Equal(new Vector2(-4, 5), Enemies()[0].transform.position);
        // In the first fleet the second enemy appears 0.4 to 0.6 s after the first.
        Run(.4f);
        Assert.Single(Enemies());
        Run(.2f);
        Assert.Equal(2, Enemies().Length);
        Run(3);
        Assert.Equal(2, Enemies().Length);
        KillEnemiesUntil(() => Scenes.WaveText.text == "Wave 2" && !Scenes.WaveText.gameObject.activeSelf);
        // In the second fleet both enemies of its first wave are present at once.
        Assert.Equal(2, Enemies().Length);
    }

    [Fact]
    public void EnemiesFlyTheirPathThenAtThePlayerAndStopWhenItIsGone()
    {
        Load(1);
        RunUntil(() => Enemies().Length > 0);
        var enemy = Enemies()[0];
        float start = Time.time;
        RunUntil(() => enemy.transform.position.Equals(new Vector2(-3, 1)));
        // Path length: (-4,5) to (4,3) is about 8.25, (4,3) to (-3,1) about 7.28, 15.53 in all,
        // which at speed 3 takes about 5.18 s.
        Assert.InRange(Time.time - start, 5.15, 5.3);
        var player = Find<Player>();
        RunUntil(() => enemy.transform.position.Equals(player.transform.position));
        Object.Destroy(player.gameObject);
        // Moving the destroyed player's transform shows whether the enemy still chases it; it must
        // stay at (0,-4).
        player.transform.position = new Vector2(5, -4);
        Run(1);
        Assert.Equal(new Vector2(0, -4), enemy.transform.position);
    }

    [Fact]
    public void EnemiesDropBulletsThatFall()
    {
        Load(1);
        RunUntil(() => Enemies().Length > 0);
        float spawned = Time.time;
        RunUntil(() => Find<bullet>() != null);
        Assert.InRange(Time.time - spawned, .5, 5.1);
        var dropped = Find<bullet>().transform;
        Assert.Contains(Enemies(), e => e.transform.position.Equals(dropped.position));
        float y = dropped.position.y;
        Engine.Frame();
        // A fall of 0.1 per frame, 5 units a second at 0.02 s a frame.
        Assert.Equal(y - .1f, dropped.position.y, 4);
    }

    [Fact]
    public void ShotDownEnemiesScoreAndGoAndOnlyATriggerLeavesAnExplosion()
    {
        Load(1);
        RunUntil(() => Enemies().Length == 2);
        var (first, second) = (Enemies()[0], Enemies()[1]);
        Fire();
        var laser = Laser();
        Trigger(first, laser);
        Assert.Equal("10", Scenes.ScoreText.text);
        // Unity-style == makes destroyed objects equal null.
        Assert.True(first == null && laser == null);
        Run(.9f);
        Assert.Equal(1, Explosions());
        // The explosion lasts between 0.9 and 1.1 s.
        Run(.2f);
        Assert.Equal(0, Explosions());
        laser = Laser();
        // A collision instead of a trigger still scores and destroys both, but leaves no
        // explosion.
        Collide(second, laser);
        Assert.Equal("20", Scenes.ScoreText.text);
        Assert.True(second == null && laser == null);
        Assert.Equal(0, Explosions());
    }

    [Fact]
    public void PlayerMovesSidewaysWithinBounds()
    {
        Load(1);
        var player = Find<Player>().transform;
        Input.axes["Horizontal"] = .5f;
        Engine.Frame();
        // Speed 10 times axis 0.5 times 0.02 s gives 0.1.
        Assert.Equal(new Vector2(.5f * Time.deltaTime * 10, -4), player.position);
        Run(1);
        // A second at that rate would reach 5.1, but x stops at 5.
        Assert.Equal(5, player.position.x);
    }

    [Fact]
    public void HeldFire1FiresLasersWithASoundUntilReleased()
    {
        Load(1);
        var player = Find<Player>();
        // A release without a press fires nothing.
        Input.released.Add("Fire1");
        Engine.Frame();
        Assert.Null(Find<Rigidbody2D>());
        Fire();
        var laser = Find<Rigidbody2D>().transform;
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        // The laser starts one unit above the player, at y -3, and moves one frame at speed 10 to
        // -2.8.
        Assert.Equal(new Vector2(0, -3 + 10 * Time.deltaTime), laser.position);
        Run(1.1f);
        // With the 0.25 s firing period set in Scenes.Game, shots at about 0, 0.25, 0.5, 0.75 and
        // 1.0 s make five.
        Assert.Equal(5, Object.FindObjectsOfType<Rigidbody2D>().Length);
        Input.released.Add("Fire1");
        Run(1);
        // After release no new lasers appear; the five fired remain, since nothing shreds them
        // here.
        Assert.Equal(5, Object.FindObjectsOfType<Rigidbody2D>().Length);
    }

    [Fact]
    public void PlayerLosesHealthToAllButItsOwnLaserAndDiesAtZero()
    {
        Load(1);
        var player = Find<Player>();
        Input.pressed.Add("Fire1");
        RunUntil(() => Find<bullet>() != null);
        Trigger(player, Laser());
        Collide(player, Laser());
        // Neither a trigger nor a collision with its own laser costs health, which is still 3.
        Assert.Equal("3", Scenes.HealthText.text);
        Trigger(player, Find<bullet>().gameObject);
        Assert.Equal("2", Scenes.HealthText.text);
        Assert.Equal(1, Explosions());
        var enemy = Enemies()[0];
        Collide(player, enemy.gameObject);
        Trigger(player, enemy.gameObject);
        // Two hits from an enemy take health from 2 to 0 and destroy both the player and that
        // enemy.
        Assert.Equal("0", Scenes.HealthText.text);
        Assert.True(player == null && enemy == null);
        Engine.Frame();
        // The player's death loaded the game over scene at the end of that frame.
        Assert.NotNull(Find<ScorePresenter>());
    }

    [Fact]
    public void ScoreIsCarriedToGameOver()
    {
        // Starts without a score.txt left over from an earlier run.
        File.Delete("score.txt");
        Load(1);
        Scenes.ScoreText.text = "70";
        RunUntil(() => Enemies().Length > 0);
        var player = Find<Player>();
        // Three enemy hits take health from 3 to 0.
        for (int hit = 0; hit < 3; hit++) Trigger(player, Enemies()[0].gameObject);
        Engine.Frame();
        // The first frame loads the game over scene, the second runs ScorePresenter's Start.
        Engine.Frame();
        Assert.Equal("70", Scenes.ScoreText.text);
    }

    [Fact]
    public void BackgroundScrolls()
    {
        Load(1);
        var material = Find<BackgroundScroller>().GetComponent<Renderer>().material;
        float y = material.mainTextureOffset.y;
        Engine.Frame();
        // The offset grows by the scroll speed 0.5 times deltaTime each frame.
        Assert.Equal(y + .5f * Time.deltaTime, material.mainTextureOffset.y, 5);
    }

    [Fact]
    public void ShredderDestroysWhatEntersIt()
    {
        Load(1);
        Fire();
        var laser = Laser();
        Trigger(Find<Shredder>(), laser);
        Assert.True(laser == null);
    }
}
