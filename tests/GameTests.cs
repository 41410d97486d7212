using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the game, through the scenes that the start builds, played with keys, drags and
/// button presses.</summary>
public class GameTests
{
    public GameTests()
    {
        Scenes.Register();
        // DeleteAll also rewrites the PlayerPrefs file, so high scores from earlier tests or runs
        // do not carry over.
        PlayerPrefs.DeleteAll();
    }

    static void Load(string scene)
    {
        // These tables are static on the controllers, so they outlive scene loads; clearing them
        // gives each load empty tables.
        FoodController.topMosts.Clear();
        ScenicController.topMosts.Clear();
        SceneManager.LoadScene(scene);
        // The first frame ends by building the scene, and the second gives the new objects Awake,
        // Start and Update.
        Scenes.Run(2);
    }

    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// This works because Scenes.Label tags each label with its own name.
    /// </summary>
    static string Label(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<Text>().text;
    static void Press(string button) => GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
    static GameObject Kid => GameObject.FindGameObjectWithTag("Player");
    static Rigidbody2D Body => Kid.GetComponent<Rigidbody2D>();

    /// <summary>
    /// A match needs the "(Clone)" suffix that Instantiate adds, and FindObjectsOfType sees only
    /// active scene objects, so the prefabs themselves never match.
    /// </summary>
    static GameObject[] Clones(params string[] names) =>
        Object.FindObjectsOfType<Transform>().Where(t => names.Any(n => t.name == n + "(Clone)")).Select(t => t.gameObject).ToArray();

    /// <summary>
    /// First throws when there is no clone of that name.
    /// </summary>
    static GameObject Lowest(string name) => Clones(name).OrderBy(o => o.transform.position.y).First();

    /// <summary>Two space presses send the kid some twenty units up.</summary>
    static void Climb(int frames)
    {
        // One frame after each press, because the key set is cleared after each frame, so the two
        // presses count separately.
        for (int i = 0; i < 2; i++)
        {
            Engine.Key("space");
            Scenes.Run(1);
        }
        Scenes.Run(frames);
    }

    [Fact]
    public void TitleFadesThenLoadsTutorialOrTheGameOnceTheTutorialIsComplete()
    {
        Load("title");
        // At 0.02 s a frame, 170 frames are 3.4 s of play. By then both fades have begun and the
        // scene is still title; 60 more frames reach the tutorial.
        Scenes.Run(170);
        Assert.Equal("title", Scene);
        Assert.True(GameObject.Find("titleCanvas").GetComponent<CanvasGroup>().alpha < 1f);
        Assert.True(GameObject.Find("fadeCanvas").GetComponent<CanvasGroup>().alpha > 0f);
        Scenes.Run(60);
        Assert.Equal("tutorial", Scene);

        // With the tutorial marked complete, the same title run ends in the game scene instead.
        PlayerPrefs.SetInt("tutorialComplete", 1);
        Load("title");
        Scenes.Run(230);
        Assert.Equal("farrr", Scene);
    }

    [Fact]
    public void TutorialStepsMoveOnBySpaceOrButtonAndOnlyTheButtonStoresCompletion()
    {
        Load("tutorial");
        Assert.Equal("Propel RocketPack Kid skyward by dragging fuel pods to his suit", Label("messageText"));
        Engine.Key("space");
        Scenes.Run(2);
        Assert.Equal("Orange fuel rods provide a small amount of thrust", Label("messageText"));
        Assert.Equal(0.7f, GameObject.Find("snack").transform.localScale.x);
        Assert.Equal(1f, GameObject.Find("flame").GetComponent<SpriteRenderer>().color.a);
        // Moving on by space leaves completion unstored.
        Assert.Equal(0, PlayerPrefs.GetInt("tutorialComplete"));

        // Press runs the listeners at once, and the following frame lets their effects show.
        Press("stepButton");
        Scenes.Run(1);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialComplete"));
        Assert.Equal("Green fuel rods provide a large amount of thrust", Label("messageText"));
        Press("stepButton");
        Scenes.Run(1);
        Assert.Equal(0.5f, GameObject.Find("kid").GetComponent<SpriteRenderer>().color.r);
        Press("stepButton");
        Scenes.Run(1);
        Assert.StartsWith("Beware!", Label("messageText"));
        Assert.NotNull(GameObject.Find("fuelRodExplosion"));
        Press("stepButton");
        Scenes.Run(1);
        Assert.Equal("That's it.  Good luck!", Label("messageText"));
        Assert.Null(GameObject.Find("fuelRodExplosion"));
        Press("stepButton");
        Scenes.Run(1);
        // The last press loads the game, and the frame after it applies the load at its end.
        Assert.Equal("farrr", Scene);
    }

    [Fact]
    public void GameSetUpPlacesPodsInRisingBandsAboveTheKidAndShowsTheHighScore()
    {
        // Set before Load so the scene's set-up can read it.
        PlayerPrefs.SetInt("highScore", 7);
        Load("farrr");
        Assert.Equal("hi score: 7", Label("hiScoreText"));
        Assert.Null(GameObject.Find("retryButton"));
        Assert.Null(GameObject.Find("creditsButton"));
        // These counts cover all names together: 65 pods and 105 scenery clones.
        Assert.Equal(65, Clones("food", "snack", "poison").Length);
        Assert.Equal(105, Clones("smallCloud", "longCloud", "largeCloud", "star", "asteroid").Length);
        Assert.All(Clones("food", "snack", "poison"), pod => Assert.True(pod.transform.position.y > Kid.transform.position.y));
        Assert.True(Scenes.InView(Lowest("snack").transform));
        foreach (string name in new[] { "food", "snack", "poison" })
        {
            // Each kind's recorded top equals the height of its highest clone.
            Assert.Equal(Clones(name).Max(o => o.transform.position.y), (float)FoodController.topMosts[name + "(Clone)"]);
        }
    }

    [Fact]
    public void SpaceLiftsTheKidAndTheScoreKeepsItsHighestHeight()
    {
        Load("farrr");
        Engine.Key("space");
        Scenes.Run(10);
        Assert.True(Body.velocity.y > 0f);
        Assert.Equal(1, Kid.GetComponent<Animator>().GetInteger("kidState"));
        Assert.True(Kid.GetComponent<AudioSource>().isPlaying);
        Assert.True(GameObject.FindGameObjectWithTag("flame").transform.localScale.x > 0f);
        Assert.True(GameObject.Find("shadow").transform.localScale.x < 0.8f);

        Scenes.Run(60);
        Assert.Equal(2, Kid.GetComponent<Animator>().GetInteger("kidState"));
        Assert.False(Kid.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0f, GameObject.FindGameObjectWithTag("flame").transform.localScale.x);
        Scenes.Run(100);
        Assert.True(Kid.transform.position.y < 1f);
        Assert.True(float.Parse(Label("scoreText")) > 5f);

        // A sideways nudge of one unit is undone within a frame, so the kid stays at x 0.
        Kid.transform.position = new Vector3(1f, Kid.transform.position.y);
        Scenes.Run(1);
        Assert.Equal(0f, Kid.transform.position.x);
    }

    [Fact]
    public void PodsDraggedOntoTheKidPushHimAndAreRedrawnHigher()
    {
        Load("farrr");
        GameObject snack = Lowest("snack");
        // Read before the drag, so the check below shows the snack was moved above every earlier
        // placement.
        float top = (float)FoodController.topMosts["snack(Clone)"];
        // The press lands on the snack's centre, so Pointer picks its collider, and the release is
        // over the kid.
        Scenes.Drag(snack.transform.position, Kid.transform.position);
        Assert.True(Body.velocity.y > 5f);
        Assert.True(snack.transform.position.y > top);
        Assert.Equal(1, Kid.GetComponent<Animator>().GetInteger("kidState"));

        Scenes.Run(60);
        GameObject poison = Lowest("poison");
        float before = Body.velocity.y;
        Scenes.Drag(poison.transform.position, Kid.transform.position);
        // Poison takes more than 4 off the upward speed.
        Assert.True(Body.velocity.y < before - 4f);
    }

    [Fact]
    public void PodsExplodeOnAsteroidsAndFadeWhenReleasedElsewhereThenAreRedrawn()
    {
        Load("farrr");
        Scenes.Run(60);
        GameObject pod = Lowest("snack");
        float top = (float)FoodController.topMosts["snack(Clone)"];
        // Dropping the pod on an asteroid plays an explosion clone, and the pod is placed above
        // the old top. After 50 frames, 1 s, the explosion clone is gone.
        Scenes.Drag(pod.transform.position, Lowest("asteroid").transform.position);
        Assert.True(GameObject.Find("explosion(Clone)").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(pod.transform.position.y > top);
        Scenes.Run(50);
        Assert.Null(GameObject.Find("explosion(Clone)"));

        pod = Lowest("snack");
        top = (float)FoodController.topMosts["snack(Clone)"];
        // (6, 2) is away from the kid, so the pod stays where it was released and fades, then
        // after 60 frames it is opaque again and above the old top.
        Scenes.Drag(pod.transform.position, new Vector3(6f, 2f));
        Assert.True(pod.GetComponent<SpriteRenderer>().color.a < 1f);
        Assert.Equal(2f, pod.transform.position.y);
        Scenes.Run(60);
        Assert.Equal(1f, pod.GetComponent<SpriteRenderer>().color.a);
        Assert.True(pod.transform.position.y > top);
    }

    [Fact]
    public void LosingNearTheGroundOrOutOfViewShowsRetryAndKeepsTheHighScore()
    {
        PlayerPrefs.SetInt("highScore", 1000);
        Load("farrr");
        // Each snack below y 9 is dragged aside rather than onto the kid, which leaves him without
        // thrust so the run is lost.
        foreach (GameObject snack in Clones("snack").Where(s => s.transform.position.y < 9f))
        {
            Scenes.Drag(snack.transform.position, new Vector3(6f, 2f));
        }
        Assert.Equal("", Label("messageText"));
        Scenes.Run(60);
        Assert.Equal("try again", Label("messageText"));
        Assert.NotNull(GameObject.Find("retryButton"));
        Assert.NotNull(GameObject.Find("creditsButton"));
        Assert.Equal("hi score: 1000", Label("hiScoreText"));

        Load("farrr");
        // Against a stored 1000 the climb ends with "Not bad", and the Player-tagged object is no
        // longer found.
        Climb(300);
        Assert.Equal("Not bad", Label("messageText"));
        Assert.Null(Kid);

        // A stored 3 is lower than the climb's score, so this run sets a new high score.
        PlayerPrefs.SetInt("highScore", 3);
        Load("farrr");
        Climb(300);
        // The label's score is rounded the same way the message and the stored value are expected
        // to be.
        int score = Mathf.RoundToInt(float.Parse(Label("scoreText")));
        Assert.Equal("New high score! " + score, Label("messageText"));
        Assert.Equal("hi score: " + score, Label("hiScoreText"));
        Assert.Equal(score, PlayerPrefs.GetInt("highScore"));
    }

    [Fact]
    public void RetryReloadsTheGameWithFreshPlacements()
    {
        Load("farrr");
        Climb(300);
        Press("retryButton");
        Scenes.Run(2);
        Assert.Equal("farrr", Scene);
        Assert.Equal("", Label("messageText"));
        Assert.Null(GameObject.Find("retryButton"));
        Assert.True(Scenes.InView(Lowest("snack").transform));
        Assert.True(Lowest("smallCloud").transform.position.y <= 8f);
    }

    [Fact]
    public void CameraFollowsTheKidUpNeverDownAndTheSkyDarkens()
    {
        PlayerPrefs.SetInt("highScore", 5);
        Load("farrr");
        Transform view = Camera.main.transform;
        Transform mountains = GameObject.FindGameObjectWithTag("mountains").transform;
        float sky = Camera.main.backgroundColor.b, start = view.position.y, mountainStart = mountains.position.y;
        Climb(60);
        // The camera keeps 2 below the kid, to three decimals, and the mountains move 29/30 of the
        // camera's rise: a 30-unit rise moves them 29.
        Assert.Equal(Kid.transform.position.y - 2f, view.position.y, 3);
        Assert.Equal((view.position.y - start) * 29f / 30f, mountains.position.y - mountainStart, 3);
        Assert.True(Camera.main.backgroundColor.b < sky);
        Scenes.Run(50);
        float top = view.position.y;
        Scenes.Run(150);
        // While the kid falls the camera stays put; it never moves down.
        Assert.Equal(top, view.position.y);
        Assert.Null(GameObject.Find("fadeCanvas"));

        // The p key wipes the stored high score.
        Engine.Key("p");
        Scenes.Run(1);
        Assert.Equal(0, PlayerPrefs.GetInt("highScore"));
    }

    [Fact]
    public void SceneryAndPodsLeftBelowTheCameraArePlacedAgainAbove()
    {
        Load("farrr");
        Climb(100);
        // The view's bottom is 5 below the camera (orthographicSize 5), so this floor lies one
        // unit under it.
        float floor = Camera.main.transform.position.y - 6f;
        Assert.True(floor > 8f);
        Assert.All(Clones("smallCloud", "longCloud", "largeCloud", "star", "asteroid", "food", "snack", "poison"),
            o => Assert.True(o.transform.position.y >= floor));
    }

    [Fact]
    public void OnlyTheFirstMusicObjectSurvivesSceneLoads()
    {
        Load("title");
        Load("tutorial");
        // Single fails unless exactly one is active, and returns it.
        MusicController music = Assert.Single(Object.FindObjectsOfType<MusicController>());
        Assert.Same(MusicController.Instance, music);
    }

    [Fact]
    public void PodsTakeTheGapOfTheirHeightZoneCappedAtTheLastZone()
    {
        Load("farrr");
        GameObject prefab = Object.FindObjectsOfType<FarrrController>()[0].food;
        // Both gap arrays on the prefab get three equal zones, so Range(min, max) gives the gap
        // exactly, and clones made later copy the arrays.
        prefab.GetComponent<FoodController>().minGap = new[] { 1000f, 2000f, 3000f };
        prefab.GetComponent<FoodController>().maxGap = new[] { 1000f, 2000f, 3000f };
        // Expected height is topMost plus its zone's gap: 100 + 1000 = 1100, 900 + 3000 = 3900,
        // and 5000 + 3000 = 8000, where the last zone's gap caps any higher top.
        foreach ((float topMost, float expected) in new[] { (100f, 1100f), (900f, 3900f), (5000f, 8000f) })
        {
            FoodController.topMosts["food(Clone)"] = topMost;
            GameObject pod = Object.Instantiate(prefab);
            // One frame gives the new clone its Awake and Start, which place it.
            Scenes.Run(1);
            Assert.Equal(expected, pod.transform.position.y);
        }
    }
}
