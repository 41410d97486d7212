// The start: builds the scenes "title", "tutorial" and "farrr" in code from the game's classes, as the
// engine would load them, then runs frames on the engine stand-in with commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Register has to come first: LoadScene only stores the name as pending, and the frame that
// applies it looks the set-up up in Engine.scenes, which throws KeyNotFoundException for a name
// that was never registered.
Scenes.Register();
SceneManager.LoadScene("title");
// Nothing is active in this first frame; at its end the pending "title" set-up builds the scene,
// and its scripts get Awake, Start and Update from the next frame on.
Engine.Frame();
Console.WriteLine("commands: frames N | key K | drag X1 Y1 X2 Y2 | click NAME | look");
// The loop ends when standard input runs out and ReadLine returns null.
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Invariant culture, so "1.5" parses with a dot as the decimal point whatever the machine's
    // locale.
    float At(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
    // A blank line leaves no words, so FirstOrDefault gives null, which falls to default.
    switch (word.FirstOrDefault())
    {
        case "frames": Scenes.Run(int.Parse(word[1])); break;
        // The key goes into a set that is cleared at the end of each frame, so GetKeyDown sees it
        // only in the one frame run here.
        case "key": Engine.Key(word[1]); Engine.Frame(); break;
        // Seven frames in all: six with the mouse held, then one after the release.
        case "drag": Scenes.Drag(new Vector3(At(1), At(2)), new Vector3(At(3), At(4))); break;
        // Pressing a button runs its onClick listeners straight away. An unknown name or an object
        // without a Button does nothing because of the null-conditionals. The frame after the
        // press applies what the press started, such as a pending scene load.
        case "click": GameObject.Find(word[1])?.GetComponent<Button>()?.onClick.Invoke(); Engine.Frame(); break;
        case "look":
            // Lists only the sprites whose position falls inside the main camera's view, using the
            // same test as Scenes.InView.
            foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>().Where(Scenes.InView))
            {
                Console.WriteLine(FormattableString.Invariant($"  {sprite.name} ({sprite.transform.position.x:F2}, {sprite.transform.position.y:F2})"));
            }
            break;
        // Unknown commands and blank lines skip the status line below.
        default: continue;
    }
    // Status line: the scene name, the game time, then "name: text" for each active Text label.
    Console.WriteLine(FormattableString.Invariant($"[{SceneManager.GetActiveScene().name} t={Time.time:F2}] ")
        + string.Join(" | ", Object.FindObjectsOfType<Text>().Select(t => t.name + ": " + t.text)));
}

/// <summary>
/// Holds the set-ups for the three scenes and the input helpers that both the start and the tests
/// use.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each set-up runs at the end of the frame in which its scene was loaded, after every
        // object not kept through loads has been cleared.
        Engine.scenes["title"] = Title;
        Engine.scenes["tutorial"] = Tutorial;
        Engine.scenes["farrr"] = Farrr;
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>Presses the mouse at one world point, moves it to another over a few frames, releases it.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        // Six held positions at fractions 0, 0.2, ..., 1 of the way. The first press, at from,
        // picks the collider under it. From (0, 0) to (5, 0) the mouse stands at x = 0, 1, 2, 3,
        // 4, 5, one frame each.
        for (int i = 0; i <= 5; i++)
        {
            Engine.Pointer(from + (to - from) * (i / 5f), true);
            Engine.Frame();
        }
        // The mouse is released at to, and the following frame sends OnMouseUp to the dragged
        // object.
        Engine.Pointer(to, false);
        Engine.Frame();
    }

    /// <summary>
    /// The camera at (0, 3) with orthographicSize 5 and 1600 x 900 pixels sees y from -2 to 8 and x
    /// within about ±8.89. Depth is ignored.
    /// </summary>
    public static bool InView(Component c)
    {
        Vector3 v = Camera.main.WorldToViewportPoint(c.transform.position);
        return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are read relative to the parent, or as
    /// world coordinates for a root object.
    /// </summary>
    static GameObject Make(string name, float x, float y, string tag = "Untagged", Transform parent = null)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y);
        return o;
    }

    static GameObject Sprite(string name, float x, float y, string tag = "Untagged", Transform parent = null)
    {
        GameObject o = Make(name, x, y, tag, parent);
        o.AddComponent<SpriteRenderer>();
        return o;
    }

    static Text Label(string name, string text)
    {
        // The label's tag is its own name, which lets it be found with
        // FindGameObjectWithTag(name).
        Text label = Make(name, 0f, 0f, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Camera MainCamera()
    {
        // Placed at y 3 and tagged MainCamera, so Camera.main finds it and the view spans y -2 to
        // 8.
        Camera camera = Make("Main Camera", 0f, 3f, "MainCamera").AddComponent<Camera>();
        camera.backgroundColor = new Color(0.4f, 0.7f, 1f);
        return camera;
    }

    /// <summary>
    /// The alpha sets the overlay's starting opacity: the title set-up starts titleCanvas at 1 and
    /// fadeCanvas at 0, and the game scene starts its fadeCanvas at 1.
    /// </summary>
    static Canvas Overlay(string name, float alpha)
    {
        GameObject o = Make(name, 0f, 0f);
        o.AddComponent<CanvasGroup>().alpha = alpha;
        return o.AddComponent<Canvas>();
    }

    /// <summary>
    /// Every set-up calls this, so each load adds one more music object, and its AudioSource is
    /// already playing before MusicController is added.
    /// </summary>
    static void Music()
    {
        GameObject music = Make("music", 0f, 0f);
        music.AddComponent<AudioSource>().Play();
        music.AddComponent<MusicController>();
    }

    static void Title()
    {
        MainCamera();
        TitleController title = Make("title", 0f, 0f).AddComponent<TitleController>();
        title.titleCanvas = Overlay("titleCanvas", 1f);
        title.fadeCanvas = Overlay("fadeCanvas", 0f);
        Music();
    }

    static void Tutorial()
    {
        MainCamera();
        TutorialController tutorial = Make("tutorial", 0f, 0f).AddComponent<TutorialController>();
        tutorial.finger = Make("finger", 2f, 0f);
        tutorial.finger.AddComponent<Animator>().SetInteger("tutorialStep", 0);
        tutorial.food = Sprite("food", -3f, 5f);
        tutorial.snack = Sprite("snack", -1f, 5f);
        tutorial.poison = Sprite("poison", 1f, 5f);
        foreach (GameObject pod in new[] { tutorial.food, tutorial.snack, tutorial.poison })
        {
            // The tutorial starts all three pods at half size.
            pod.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
        tutorial.kid = Sprite("kid", 0f, 1f);
        tutorial.flame = Sprite("flame", 0f, 0f);
        tutorial.fuelRodExplosion = Sprite("fuelRodExplosion", 3f, 6f);
        // It starts inactive, so GameObject.Find cannot see it until it is set active.
        tutorial.fuelRodExplosion.SetActive(false);
        tutorial.stepButton = Make("stepButton", 0f, -1f).AddComponent<Button>();
        // No field holds this label; it is reachable only by its name or its tag, which are the
        // same.
        Label("messageText", "");
        tutorial.gameObject.AddComponent<TutorialButtonController>();
        Music();
    }

    static void Farrr()
    {
        FollowController follow = MainCamera().gameObject.AddComponent<FollowController>();
        follow.fadeCanvas = Overlay("fadeCanvas", 1f);
        Sprite("mountains", 0f, -1f, "mountains");
        // The ground is a solid collider with no Rigidbody2D, 40 wide and 1 high and centred at y
        // -0.5, so its top is y 0. Physics stops falling bodies there.
        Make("ground", 0f, -0.5f).AddComponent<BoxCollider2D>().size = new Vector2(40f, 1f);

        // At y 0.75 with a collider 1.5 high, the kid's bottom sits at exactly 0, on the ground's
        // top. Overlaps uses strict comparisons, so the two do not touch until gravity moves the
        // kid below 0, and Physics then lifts him back by ground.Top - own.Bottom.
        GameObject kid = Make("kid", 0f, 0.75f, "Player");
        follow.player = kid;
        // Mass divides AddForce: a force of 100 raises velocity by 100 × 0.02 / 5 = 0.4 per call.
        kid.AddComponent<Rigidbody2D>().mass = 5f;
        kid.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
        kid.AddComponent<Animator>();
        kid.AddComponent<AudioSource>();
        // As a child one unit below the kid, the flame follows the kid, because a position is the
        // parent's position plus localPosition.
        Sprite("flame", 0f, -1f, "flame", kid.transform);
        FarrrController farrr = Sprite("kidSprite", 0f, 0f, "Untagged", kid.transform).AddComponent<FarrrController>();
        // The shadow is a root object, so it does not move with the kid.
        farrr.shadow = Sprite("shadow", 0f, 0f);
        farrr.fallSound = new AudioClip();

        Label("scoreText", "0");
        Label("hiScoreText", "");
        Label("messageText", "");
        GameObject retry = Make("retryButton", 0f, 0f);
        // The button's onClick calls RestartGame on the RestartButtonController of the same
        // object, which is the path Press("retryButton") takes in the tests.
        retry.AddComponent<Button>().onClick.AddListener(retry.AddComponent<RestartButtonController>().RestartGame);
        farrr.retryButton = retry;
        farrr.creditsButton = Make("creditsButton", 0f, 0f);
        farrr.creditsButton.AddComponent<Button>();
        Music();

        // Prefab takes the object out of Engine.objects, so Find, Update and physics skip it until
        // Instantiate copies it into the scene. Adding components afterwards still works.
        GameObject explosion = Engine.Prefab(Make("explosion", 0f, 0f));
        explosion.AddComponent<ParticleSystem>();
        // Food and snack get positive propulsion and poison negative. Food has two gap ranges and
        // the others one.
        farrr.food = Pod("food", 1000f, 3f, new[] { 2f, 4f }, new[] { 5f, 10f }, explosion);
        farrr.snack = Pod("snack", 600f, 2f, new[] { 1f }, new[] { 3f }, explosion);
        farrr.poison = Pod("poison", -400f, 2f, new[] { 2f }, new[] { 6f }, explosion);
        farrr.smallCloud = Scenery("smallCloud", 2f, 2f, 6f);
        farrr.longCloud = Scenery("longCloud", 5f, 4f, 10f);
        farrr.largeCloud = Scenery("largeCloud", 8f, 5f, 12f);
        farrr.star = Scenery("star", 60f, 5f, 15f);
        farrr.asteroid = Scenery("asteroid", 20f, 8f, 20f);
        // The trigger collider lets pod clones report OnTriggerEnter2D when they overlap an
        // asteroid clone, because Physics only reports pairs where at least one collider is a
        // trigger.
        farrr.asteroid.tag = "asteroid";
        farrr.asteroid.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    static GameObject Pod(string name, float propulsion, float defaultTopMost, float[] minGap, float[] maxGap, GameObject explosion)
    {
        GameObject pod = Engine.Prefab(Sprite(name, 0f, 0f));
        // As a trigger the pod is never treated as ground by Physics, and Pointer can still pick
        // it for a drag.
        pod.AddComponent<BoxCollider2D>().isTrigger = true;
        pod.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        pod.AddComponent<AudioSource>();
        FoodController food = pod.AddComponent<FoodController>();
        food.propulsion = propulsion;
        food.defaultTopMost = defaultTopMost;
        food.minGap = minGap;
        food.maxGap = maxGap;
        food.fuelPodExplosion = explosion;
        return pod;
    }

    static GameObject Scenery(string name, float defaultTopMost, float minGap, float maxGap)
    {
        // Scenery has a single gap range and no collider, apart from the asteroid, which gets one
        // in Farrr.
        GameObject prop = Engine.Prefab(Sprite(name, 0f, 0f));
        ScenicController scenic = prop.AddComponent<ScenicController>();
        scenic.defaultTopMost = defaultTopMost;
        scenic.minGap = new[] { minGap };
        scenic.maxGap = new[] { maxGap };
        return prop;
    }
}
