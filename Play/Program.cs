// The start: does Unity's part for the game's scripts. It builds GameScene and ResultScene in code,
// as their scene files would, and runs the engine stand-in's loop on the console. Sprites, sounds
// and the video are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Program
{
    /// <summary>
    /// Scenes must be registered before Boot, because Boot loads its first scene at once by looking
    /// its name up among the registered builders; Run then blocks, stepping frames in real time
    /// until Application.Quit.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Engine.Boot("GameScene");
        Engine.Run();
    }
}

public static class Scenes
{
    /// <summary>
    /// These two names are the ones passed to Boot and to Transition.SceneChange; registering a
    /// name again replaces its builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("GameScene", BuildGameScene);
        Engine.RegisterScene("ResultScene", BuildResultScene);
    }

    /// <summary>
    /// Runs inside Engine.Build, so no Awake or OnEnable fires until the whole method returns:
    /// every Engine.Set and property below is in place before any script wakes, whatever order the
    /// objects are made in.
    /// </summary>
    static void BuildGameScene()
    {
        GameManager gameManager = Make<GameManager>("GameManager");
        Engine.Set(gameManager, "readySFX", new AudioClip("ready", 0.5f));
        Engine.Set(gameManager, "goSFX", new AudioClip("go", 0.5f));
        Engine.Set(gameManager, "failedClip", new AudioClip("failed", 1f));

        SoundManager soundManager = Make<SoundManager>("SoundManager");
        soundManager.Duration = 2f;
        AudioSource music = soundManager.gameObject.AddComponent<AudioSource>();
        music.clip = new AudioClip("music", 120f);
        // The music starts playing at volume 0, and Play writes "♪ music" to the console during
        // the build.
        music.volume = 0f;
        music.Play();

        // Player, camera and background all start at x = 100, and the tag lets scripts and tests
        // find the player with FindGameObjectWithTag.
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(100, 0, 0);
        GameObject playerBody = new GameObject("PlayerBody");
        playerBody.transform.SetParent(player.transform);
        // The Animator and NoteClicker sit on a child, so they move with the Player's transform.
        playerBody.AddComponent<Animator>();
        NoteClicker clicker = playerBody.AddComponent<NoteClicker>();
        Engine.Set(clicker, "boopSFX", new AudioClip("boop", 0.2f));

        Camera camera = Make<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(100, 0, -10);
        CameraTracker tracker = camera.gameObject.AddComponent<CameraTracker>();
        tracker.Target = player.transform;
        tracker.Offset = new Vector3(6, 0, 0);

        WorldPositionManager positionManager = Make<WorldPositionManager>("WorldPositionManager");
        Engine.Set(positionManager, "playerTransform", player.transform);
        Engine.Set(positionManager, "cameraTransform", camera.transform);

        // One explosion prefab is shared by all five note prefabs, and as an asset it is copied
        // only by Instantiate.
        GameObject explosion = Engine.Prefab(new GameObject("Explosion"));
        GameObject upNote = NotePrefab<UpNote>("UpNote", false, explosion);
        // The snowman is a child of the prefab, so when a note is cloned its field points at the
        // clone's own snowman, not the prefab's.
        Engine.Set(upNote.GetComponent<Note>(), "snowman", Piece("Snowman", upNote, true));
        GameObject upReverseNote = NotePrefab<UpReverseNote>("UpReverseNote", false, explosion);
        Engine.Set(upReverseNote.GetComponent<Note>(), "snowman", Piece("Snowman", upReverseNote, true));
        GameObject bigNote = NotePrefab<BigNote>("BigNote", false, explosion);
        Note big = bigNote.GetComponent<Note>();
        // The head is passed twice, as the GameObject and as its Rigidbody2D, which Piece adds
        // because physics is true.
        GameObject head = Piece("Head", bigNote, true);
        Engine.Set(big, "head", head);
        Engine.Set(big, "headRig", head.GetComponent<Rigidbody2D>());
        Engine.Set(big, "bodyRig", Piece("Body", bigNote, true).GetComponent<Rigidbody2D>());

        NoteSpawner spawner = Make<NoteSpawner>("NoteSpawner");
        Engine.Set(clicker, "spawner", spawner);
        Engine.Set(spawner, "upNotePrefab", upNote);
        Engine.Set(spawner, "downNotePrefab", NotePrefab<DownNote>("DownNote", true, explosion));
        Engine.Set(spawner, "bigNotePrefab", bigNote);
        Engine.Set(spawner, "reverseNotes", new[] { NotePrefab<DownReverseNote>("DownReverseNote", true, explosion), upReverseNote });
        Engine.Set(spawner, "garodungObject", Piece("Garodung", null, false));
        Engine.Set(spawner, "mainTarget", new GameObject("MainTarget").transform);
        Engine.Set(spawner, "player", player.transform);
        Engine.Set(spawner, "positionManager", positionManager);
        // Each name is both the field that is set and, with "Clip" removed, the clip's name:
        // "newMapClip" gets a half-second clip named "newMap".
        foreach (string clip in new[] { "newMapClip", "hittedClip", "shockedClip", "placeClip", "hitClip" })
        {
            Engine.Set(spawner, clip, new AudioClip(clip.Replace("Clip", ""), 0.5f));
        }

        Piece("Background", null, false).AddComponent<ParallaxBackground>().transform.position = new Vector3(100, 0, 0);
        Make<Transition>("Transition").gameObject.AddComponent<Animator>();

        UIManager uiManager = Make<UIManager>("UIManager");
        gameManager.UIManager = uiManager;
        // Setting the text writes "scoreText: Total | 000000" to the console during the build.
        Engine.Set(uiManager, "scoreText", Label("scoreText", "Total | 000000"));
        Engine.Set(uiManager, "lifeText", Label("lifeText", "5"));
        Engine.Set(uiManager, "LeftText", Label("LeftText", "20"));
        Engine.Set(uiManager, "countImage", Screen<Image>("countImage"));
        // The popup is made a prefab, so its copies are named "ScorePopup(Clone)", the name the
        // tests look for in the console.
        Engine.Set(uiManager, "addscore", Engine.Prefab(Screen<Text>("ScorePopup").gameObject));
        Engine.Set(uiManager, "adscorePos", Screen<RectTransform>("BonusPopups"));
        Engine.Set(uiManager, "spawnTransform", Screen<RectTransform>("ScorePopups"));
        Engine.Set(uiManager, "sprites", new[] { new Sprite("go", new Vector2(4, 2)), new Sprite("ready", new Vector2(4, 2)) });
        uiManager.Heart = Screen<Image>("Heart");
    }

    static void BuildResultScene()
    {
        UILoader loader = Make<UILoader>("UILoader");
        // Each Text is named for the label the console prints before its value, as in "Saved
        // snowmen: 3".
        loader.savedSnowmanCnt = Screen<Text>("Saved snowmen");
        loader.mistakeSnowmanCnt = Screen<Text>("Mistaken snowmen");
        loader.crashedSnowmanCnt = Screen<Text>("Crashed snowmen");
        loader.resultText = Screen<Text>("Score");
        loader.rankText = Screen<Text>("Rank");
        loader.SR = loader.gameObject.AddComponent<SpriteRenderer>();
        // Eight sprites, each named for its rank, from F up to SSS!; the tests check that the
        // sprite shown has the rank's name.
        loader.resultIcon = new[] { "F", "D", "C", "B", "A", "S", "SS", "SSS!" }.Select(rank => new Sprite(rank, new Vector2(2, 2))).ToArray();

        Transition transition = Make<Transition>("Transition");
        transition.gameObject.AddComponent<Animator>();
        // ResultButtons sits on the Transition's own object and calls that same Transition.
        transition.gameObject.AddComponent<ResultButtons>().transition = transition;

        Video video = Make<Video>("Video");
        video.videoPlayer = video.gameObject.AddComponent<VideoPlayer>();
    }

    static T Make<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// A screen element, on a RectTransform.
    /// </summary>
    static T Screen<T>(string name) where T : Component
    {
        // Passing RectTransform to the constructor makes transform a RectTransform, which
        // Image.rectTransform casts to; an Image built with Make would fail that cast.
        return new GameObject(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    static Text Label(string name, string text)
    {
        Text label = Screen<Text>(name);
        label.text = text;
        return label;
    }

    static GameObject Piece(string name, GameObject parent, bool physics)
    {
        GameObject piece = new GameObject(name);
        piece.transform.SetParent(parent?.transform);
        piece.AddComponent<SpriteRenderer>().sprite = new Sprite(name, new Vector2(10, 10));
        // The body is made unsimulated, so gravity does not move it until a script turns
        // simulation on.
        if (physics) piece.AddComponent<Rigidbody2D>().simulated = false;
        return piece;
    }

    /// <summary>
    /// A note prefab tagged "Note", with a SpriteRenderer and, where its class looks one up, a
    /// Rigidbody2D.
    /// </summary>
    static GameObject NotePrefab<T>(string name, bool physics, GameObject explosion) where T : Note
    {
        GameObject prefab = Piece(name, null, physics);
        prefab.tag = "Note";
        T note = prefab.AddComponent<T>();
        note.ExplosionEffect = explosion;
        // A BigNote gets a push speed, and every other note class gets throw and rotation power
        // instead.
        if (note is BigNote)
        {
            Engine.Set(note, "pushSpeed", 6f);
        }
        else
        {
            Engine.Set(note, "throwPower", 8f);
            Engine.Set(note, "rotPower", 5f);
        }
        // The fields are set before the object becomes a prefab, so every copy Instantiate makes
        // carries them.
        return Engine.Prefab(prefab);
    }
}

/// <summary>
/// Stands in for the results screen's two buttons: R presses retry and Q quit.
/// </summary>
public class ResultButtons : MonoBehaviour
{
    public Transition transition;

    void Update()
    {
        // Only one key is down in a frame, so at most one of these two calls runs.
        if (Input.GetKeyDown(KeyCode.R)) transition.SceneChange("GameScene");
        if (Input.GetKeyDown(KeyCode.Q)) transition.ExitGame();
    }
}
