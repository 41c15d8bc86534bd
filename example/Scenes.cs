// What the editor would hold for the game: its scenes, the prefabs of its menus and levels with
// their fields and UI wiring, its blank art and sounds, and the asset bundles BundleManager loads.
// Engine scenes are not written: the host builds them here, in code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code every prefab, sprite, clip and bundle the game loads, plus scene 0. Two static
/// collections, clips and art, fill up as a side effect while prefabs are built. Start reads them
/// afterwards, when it packs them into the sounds and storyart bundles, so building must come
/// first. Prefab names double as lookup keys, so the strings Levels places in its layers and the
/// names Start bundles must equal the keys BuildPrefabs stores.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Name-keyed cache, filled only through Clip. Every music name and every name given to Sounds
    /// lands here once, and Start later hands all the values to the sounds bundle as an array. A
    /// clip first asked for after that point would not be in that array.
    /// </summary>
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Sprites added by Picture, two per id. With 22 stories of 5 levels, plus the boss and end
    /// ids, that is 112 ids and 224 sprites per BuildPrefabs run. Every story and level slot is
    /// covered, whether or not Levels gives that level a picture.
    /// </summary>
    static readonly List<Sprite> art = new List<Sprite>();

    // Registers the bundles and the scenes, then opens the bootstrap scene.
    public static void Start()
    {
        // Bundles go under streaming assets in an Android folder. CreateDirectory does nothing
        // when the folder already exists, so Start also works on an existing folder.
        string platformFolder = Path.Combine(Application.streamingAssetsPath, "Android");
        Directory.CreateDirectory(platformFolder);
        // BuildPrefabs runs once here and returns the name-to-prefab map. Its side effects on
        // clips and art are why the sounds and storyart bundles are registered after it.
        var prefabs = UnityHost.BuildAsset(BuildPrefabs);
        // The three screen prefabs share one bundle. Each bundle path is the platform folder plus
        // the bundle name, the same name the index file repeats below.
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "menu"), prefabs["LoadingScreen"], prefabs["MainScreen"], prefabs["GameScreen"]);
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "backgrounds"), prefabs["Background"]);
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "shadow"), prefabs["Shadow"]);
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "obstacles"), prefabs["Rock"], prefabs["Hideaway"], prefabs["ElectricButton"], prefabs["Route"]);
        // Bug, boss and spawner prefabs are looked up by name, so each string here must equal a
        // key BuildPrefabs stored. The cast makes ToArray produce an Object array rather than a
        // GameObject array.
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "bugs"), new[] { "Brown", "Armored", "Infected", "Stalker", "Turbo", "Terminator", "Spawner", "SpawnerCharged0", "SpawnerCharged1", "SpawnerCharged2" }.Select(n => (UnityEngine.Object)prefabs[n]).ToArray());
        // The level list becomes a single text asset named scenes. Levels.All gives 21 stories of
        // 5 levels plus the boss, 106 settings in all, and JsonHelper serialises them.
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "scenes"), new TextAsset(JsonHelper.SetGameSceneSettings(Levels.All())) { name = "scenes" });
        // The clip cache is read only now, after every prefab builder has called Clip.
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "sounds"), clips.Values.ToArray());
        UnityHost.RegisterBundle(Path.Combine(platformFolder, "storyart"), art.ToArray());
        // Bundle names for the index file; this list must match the names registered above in the
        // same folder.
        var bundles = new[] { "menu", "backgrounds", "shadow", "obstacles", "bugs", "scenes", "sounds", "storyart" };
        // Each index entry pairs a path relative to streaming assets, such as Android/bugs, with
        // its bare name. The first argument is 0 for every entry.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Android.json"),
            JsonHelper.SetBundleData(bundles.Select(b => new BundleData(0, "Android/" + b, b)).ToArray()));

        // The GameSceneManager prefab is not put in any bundle. Its component is handed straight
        // to scene 0's builder.
        var gameSceneManager = prefabs["GameSceneManager"].GetComponent<GameSceneManager>();
        // Only a factory is registered for index 0, so the managers, camera and logo screen are
        // built when that scene opens, from the prefab map built above.
        UnityHost.RegisterScene(0, () => BuildMainScene(gameSceneManager));
        // The scene opened first holds a single LoadGame object and nothing else built by this
        // class.
        UnityHost.OpenScene(() => new GameObject("LoadGame", typeof(LoadGame)));
    }

    // Scene 0: the managers, the camera and the logo screen.
    static void BuildMainScene(GameSceneManager prefGameSceneManager)
    {
        // ApplicationManager is given the GameSceneManager prefab reference that Start passed in.
        new GameObject("ApplicationManager", typeof(ApplicationManager)).GetComponent<ApplicationManager>().prefGameSceneManager = prefGameSceneManager;

        // The music source is a child of the AudioManager. Four more sources, Source1 to Source4,
        // go under a Sounds child whose transform is stored as the sound sources box.
        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.musicSource = Go("Music", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        // These music names were already requested in BuildPrefabs, so Clip returns the cached
        // clips that went into the sounds bundle rather than new ones.
        audio.mainMenuMusic = Clip("MainMenuMusic");
        audio.gameMenuMusic = Clip("GameMusic");
        audio.bossMusic = Clip("BossMusic");
        audio.soundSourcesBox = Go("Sounds", audio.transform).transform;
        for (int i = 1; i <= 4; i++) Go("Source" + i, audio.soundSourcesBox, typeof(AudioSource));

        new GameObject("IAPManager", typeof(IAPManager));
        new GameObject("AdsManager", typeof(AdsManager));
        new GameObject("Analytics", typeof(AmplitudeAnalytics));

        // The rig sits at z -10 and the camera is its child at local zero, so the camera ends up
        // at that depth. The orthographic size 9.2 equals the cameraOrthoSize and
        // cameraMaxOrthoSize that Levels gives every level.
        var rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(0, 0, -10);
        var camera = Go("Main Camera", rig.transform, typeof(Camera), typeof(BoxCollider2D), typeof(CameraShake), typeof(CameraSettings));
        camera.tag = "MainCamera";
        camera.GetComponent<Camera>().orthographicSize = 9.2f;
        // The camera carries a trigger box collider, and CameraSettings is given the rig transform
        // as its parent.
        camera.GetComponent<BoxCollider2D>().isTrigger = true;
        camera.GetComponent<CameraSettings>().parent = rig.transform;
        camera.GetComponent<CameraZoom>().enabled = false;

        var canvas = Root("Canvas");
        // The logo screen covers the whole canvas. Its fill bar starts empty, at fillAmount 0, 400
        // units below the centre.
        var logo = Ui("LogoScreen", canvas, 0, 0, UnityHost.ScreenWidth, UnityHost.ScreenHeight, typeof(CanvasGroup), typeof(LogoScreen)).GetComponent<LogoScreen>();
        logo.fader = logo.GetComponent<CanvasGroup>();
        logo.bar = Ui("Bar", logo.transform, 0, -400, 500, 40, typeof(Image)).GetComponent<Image>();
        logo.bar.fillAmount = 0;
    }

    static Dictionary<string, GameObject> BuildPrefabs()
    {
        // Order matters here. The music clips are cached first. The bugs must exist before Spawner
        // reads Brown, Armored and Infected from the map. The pictures come last. A later store
        // under the same key replaces the earlier one.
        var p = new Dictionary<string, GameObject>();
        foreach (var music in new[] { "MainMenuMusic", "GameMusic", "BossMusic" }) Clip(music);
        // Each of the five bugs is stored under its GameObject name, which BugPrefabs sets to the
        // bug type name.
        foreach (var b in BugPrefabs()) p[b.name] = b;
        // Background and Shadow are bare sprite renderers; Levels places one of each in every
        // level.
        foreach (var name in new[] { "Background", "Shadow" }) p[name] = new GameObject(name, typeof(SpriteRenderer));
        // Rock and ElectricButton share the obstacle shape, and only ElectricButton gets
        // DangerousObstacle on top of it.
        p["Rock"] = Obstacle("Rock", "Thud");
        p["ElectricButton"] = Obstacle("ElectricButton", "Zap");
        p["ElectricButton"].AddComponent<DangerousObstacle>();
        // The hideaway is a trigger circle with no sounds, unlike the box obstacles.
        p["Hideaway"] = new GameObject("Hideaway", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(HideawayObstacle));
        p["Hideaway"].GetComponent<CircleCollider2D>().isTrigger = true;
        p["Route"] = Route();

        // This smoke object and the wreck are built once and shared by the plain spawner and all
        // three charged spawners. The bugs use a separate smoke built inside BugPrefabs.
        var smoke = Smoke();
        var wreck = new GameObject("SpawnerWreck", typeof(SpriteRenderer));
        p["Spawner"] = Spawner("Spawner", p, smoke, wreck);
        // Charged spawners 0 to 2 get the keys SpawnerCharged0 to SpawnerCharged2, the same prefab
        // names Levels places in the boss level.
        for (int i = 0; i < 3; i++) p["SpawnerCharged" + i] = ChargedSpawner(i, p, smoke, wreck);
        p["Terminator"] = Terminator();

        // The manager's first five layer children mirror the five layer arrays of every level's
        // settings, and Tray has no counterpart there. Its AudioManagerElement comes from the type
        // list, and Sounds then reuses it.
        var gsm = new GameObject("GameSceneManager", typeof(TimerCounter), typeof(AudioManagerElement), typeof(GameSceneManager)).GetComponent<GameSceneManager>();
        Sounds(gsm.gameObject, "Scare");
        gsm.layerBackground = Go("Background", gsm.transform).transform;
        gsm.layerShadow = Go("Shadow", gsm.transform).transform;
        gsm.layerObstacles = Go("Obstacles", gsm.transform).transform;
        gsm.layerBugs = Go("Bugs", gsm.transform).transform;
        gsm.layerSpawners = Go("Spawners", gsm.transform).transform;
        gsm.layerTray = Go("Tray", gsm.transform).transform;
        p["GameSceneManager"] = gsm.gameObject;

        p["LoadingScreen"] = LoadingScreenPrefab();
        p["MainScreen"] = MainScreenPrefab();
        p["GameScreen"] = GameScreenPrefab();

        // Two sprites are made for each story and level id, ids such as picture_3_0, for every
        // story including the boss story 21.
        for (int s = 0; s < Levels.StoryCount; s++)
        {
            for (int l = 0; l < Levels.LevelsPerStory; l++) Picture("picture_" + s + "_" + l);
        }
        Picture("picture_boss");
        Picture("picture_end");
        return p;
    }

    // Helpers -------------------------------------------------------------------------------------

    static AudioClip Clip(string name)
    {
        // Each name gets one clip, made on the first request and reused after that. For example,
        // the Smash and Miss sounds of the three smashers resolve to two clips in total, so the
        // sounds bundle holds each name once.
        if (!clips.TryGetValue(name, out var clip)) clips[name] = clip = UnityHost.NewClip(name, 1f);
        return clip;
    }

    static void Picture(string id)
    {
        // Each picture id yields a full image sprite and an icon sprite whose name adds
        // ApplicationManager.storyLevelIconPostfix. The list is not checked for repeats.
        art.Add(new Sprite { name = id });
        art.Add(new Sprite { name = id + ApplicationManager.storyLevelIconPostfix });
    }

    /// <summary>
    /// A sprite with only its name set, used for animation frames.
    /// </summary>
    static Sprite Blank(string name) { return new Sprite { name = name }; }

    static AudioManagerElement Sounds(GameObject go, params string[] names)
    {
        // Reuses an AudioManagerElement already on the object, such as one added through a type
        // list, and otherwise adds one. The sounds array is replaced, not extended, so a second
        // call on the same object drops the first call's clips.
        var element = go.GetComponent<AudioManagerElement>() ?? go.AddComponent<AudioManagerElement>();
        element.sounds = names.Select(Clip).ToArray();
        return element;
    }

    static GameObject Go(string name, Transform parent, params Type[] types)
    {
        // A null parent leaves the object at the root. With worldPositionStays false, a child
        // keeps its local values instead of being shifted to hold its world placement.
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Child(string name, GameObject parent, float x, float y, params Type[] types)
    {
        // The position is local to the parent and z is always 0, so parts of a bug or spawner move
        // with it.
        var go = Go(name, parent.transform, types);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A screen-space canvas, its centre in the middle of the screen.
    static Transform Root(string name, params Type[] types)
    {
        // RectTransform is listed first so that the object's transform is a RectTransform and the
        // cast below holds; any extra types follow the Canvas.
        var go = new GameObject(name, new[] { typeof(RectTransform), typeof(Canvas) }.Concat(types).ToArray());
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(UnityHost.ScreenWidth / 2f, UnityHost.ScreenHeight / 2f);
        rect.sizeDelta = new Vector2(UnityHost.ScreenWidth, UnityHost.ScreenHeight);
        return rect;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] types)
    {
        // Follows the same RectTransform-first rule as Root. x and y are the anchored position
        // relative to the parent, and w and h are the size; for example, the time icon in the
        // stats row sits 250 left of the row's centre at 60 by 60.
        var go = Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        // Every label gets a fixed 300 by 50 box, whatever its text.
        var label = Ui(name, parent, x, y, 300, 50, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, float x, float y, float size = 60)
    {
        // A square image, 60 by 60 unless a size is given.
        return Ui(name, parent, x, y, size, size, typeof(Image)).GetComponent<Image>();
    }

    static Button Btn(string name, Transform parent, float x, float y, params UnityAction[] actions)
    {
        // Buttons are 160 by 80, with their own Image as the target graphic. Listeners are added
        // in the order given, so in ResultPanel the interstitial call is registered before
        // NextLevel, ReplayLevel or BackToMainMenu.
        var button = Ui(name, parent, x, y, 160, 80, typeof(Image), typeof(Button)).GetComponent<Button>();
        button.targetGraphic = button.GetComponent<Image>();
        foreach (var action in actions) button.onClick.AddListener(action);
        return button;
    }

    static Toggle Tgl(string name, Transform parent, float x, float y, UnityAction<bool> action)
    {
        // Toggles are 80 by 80. The handler is wired to value changes only, and the starting isOn
        // value is left as created.
        var toggle = Ui(name, parent, x, y, 80, 80, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        toggle.targetGraphic = toggle.GetComponent<Image>();
        toggle.onValueChanged.AddListener(action);
        return toggle;
    }

    static T Window<T>(string name, Transform parent, params Type[] types) where T : Component
    {
        // Every window is a centred 600 by 800 panel with an Image and a CanvasGroup, then any
        // extra types, then T. For example, the cheat panel's list is Image, CanvasGroup,
        // AudioManagerElement, MSCheatPanel. The window is deactivated before it is returned, so
        // every window starts hidden.
        var go = Ui(name, parent, 0, 0, 600, 800, new[] { typeof(Image), typeof(CanvasGroup) }.Concat(types).Concat(new[] { typeof(T) }).ToArray());
        go.SetActive(false);
        return go.GetComponent<T>();
    }

    static LevelGuideWindow LevelGuide(Transform root)
    {
        // The same guide layout is built twice, once for the main screen and once for the game
        // screen.
        var guide = Window<LevelGuideWindow>("LevelGuide", root);
        guide.levelImage = Img("Image", guide.transform, 0, 50, 500);
        guide.txTitle = Label("Title", guide.transform, 0, 350);
        Btn("Close", guide.transform, 0, -350, guide.Hide);
        return guide;
    }

    static void NoAdsButton(Transform parent, float x, float y)
    {
        // The button is made with no listeners, because BuyNoads belongs to the ButtonNoAds
        // component, which exists only after AddComponent. The CanvasGroup goes on the same
        // object.
        var noAds = Btn("NoAds", parent, x, y).gameObject.AddComponent<ButtonNoAds>();
        noAds.canvasGroup = noAds.gameObject.AddComponent<CanvasGroup>();
        noAds.GetComponent<Button>().onClick.AddListener(noAds.BuyNoads);
    }

    // Level objects -------------------------------------------------------------------------------

    static GameObject Obstacle(string name, string sound)
    {
        // Box obstacles get a 1.5 by 1.5 collider on the Collision layer and one sound each: Thud
        // for Rock and Zap for ElectricButton.
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        go.layer = LayerMask.NameToLayer("Collision");
        Sounds(go, sound);
        return go;
    }

    static GameObject Route()
    {
        // Dots are added in index order, so the waypoint list runs from 0 to 15 as DotPosition
        // lays them out. Dot 0 sits at (-3, -4) and dot 2 at (-3, 0).
        var route = new GameObject("Route").AddComponent<WaypointsRoute>();
        for (int i = 0; i < Levels.RouteDots; i++)
        {
            var dot = Child("Dot" + i, route.gameObject, Levels.DotPosition(i).x, Levels.DotPosition(i).y, typeof(WaypopointDot)).GetComponent<WaypopointDot>();
            dot.speed = 0.8f;
            // DotSpawner marks dots 0, 1 and 2 as attack dots for spawners 0, 1 and 2, and every
            // other dot gets -1 and isAttack false. Spawner 0, at (-0.2, -1), lies up and to the
            // right of dot 0.
            dot.spawnerId = Levels.DotSpawner(i);
            dot.isAttack = dot.spawnerId >= 0;
            route.waypoints.Add(dot);
        }
        return route.gameObject;
    }

    static IEnumerable<GameObject> BugPrefabs()
    {
        // The dead spot, attention sign, heart sign and smoke are built once here and shared by
        // all five bug prefabs.
        var deadSpot = new GameObject("BugWreck").AddComponent<DeadSpot>();
        deadSpot.blow = Child("Blow", deadSpot.gameObject, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        deadSpot.chest = Child("Chest", deadSpot.gameObject, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        var attention = new GameObject("AttentionSign", typeof(SpriteRenderer), typeof(AttentionSignBehaviour));
        Sounds(attention, "Attention");
        var heart = new GameObject("HeartSign").AddComponent<HeartSignBehaviour>();
        heart.heartHalfs = new[] { Child("Left", heart.gameObject, -0.2f, 0, typeof(SpriteRenderer)).transform, Child("Right", heart.gameObject, 0.2f, 0, typeof(SpriteRenderer)).transform };
        var smoke = Smoke();

        // The three arrays are index-aligned, giving AI speeds of Brown 2, Armored 1.5, Infected
        // 2, Stalker 2 and Turbo 3.5. Each name must also parse as a BeetlzType member in Bug.
        var names = new[] { "Brown", "Armored", "Infected", "Stalker", "Turbo" };
        var types = new[] { typeof(BeetlzBrown), typeof(BeetlzArmored), typeof(BeetlzInfected), typeof(BeetlzStalker), typeof(BeetlzTurbo) };
        var speeds = new[] { 2f, 1.5f, 2f, 2f, 3.5f };
        for (int i = 0; i < types.Length; i++)
        {
            var bug = Bug(names[i], speeds[i], types[i]);
            bug.DeadSpot = deadSpot.gameObject;
            bug.AttentionSign = attention;
            bug.HeartSign = heart.gameObject;
            // Only the prefab that carries BeetlzInfected gets the smoke reference; GetComponent
            // returns nothing on the other four.
            if (bug.GetComponent<BeetlzInfected>() != null) bug.GetComponent<BeetlzInfected>().Smoke = smoke.gameObject;
            yield return bug.gameObject;
        }
    }

    static Beetlz Bug(string type, float speed, Type ability)
    {
        // Each bug carries the shared Beetlz component and its own ability type, such as
        // BeetlzTurbo, alongside the movement script.
        var go = new GameObject(type, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioManagerElement), typeof(Beetlz), ability, typeof(BeetlzMoveScript));
        // A thin body along the bug's heading: turning to a hideaway's centre never draws it out.
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.8f);
        Sounds(go, "BugHit");
        var bug = go.GetComponent<Beetlz>();
        // Enum.Parse throws ArgumentException if the name is not a BeetlzType member. Every
        // ordinary bug starts with one life.
        bug.Type = (BeetlzType)Enum.Parse(typeof(BeetlzType), type);
        bug.Lifes = 1;
        go.GetComponent<BeetlzMoveScript>().AiSpeed = speed;
        // The sensor is a trigger circle at the bug's centre, separate from the thin body
        // collider.
        Child("Sensor", go, 0, 0, typeof(CircleCollider2D), typeof(BeetlzCollider)).GetComponent<CircleCollider2D>().isTrigger = true;
        Child("Body", go, 0, 0, typeof(SpriteRenderer));
        // The head sits 0.35 ahead along the body and has its own scream sound; its eyes start
        // hidden.
        var head = Child("Head", go, 0, 0.35f, typeof(AudioManagerElement), typeof(BeetlzHeadAnimation)).GetComponent<BeetlzHeadAnimation>();
        Sounds(head.gameObject, "Scream");
        head.LeftMustache = Child("LeftMustache", head.gameObject, -0.1f, 0.1f, typeof(SpriteRenderer)).transform;
        head.RightMustache = Child("RightMustache", head.gameObject, 0.1f, 0.1f, typeof(SpriteRenderer)).transform;
        head.Eyes = new[] { Child("LeftEye", head.gameObject, -0.1f, 0, typeof(SpriteRenderer)).transform, Child("RightEye", head.gameObject, 0.1f, 0, typeof(SpriteRenderer)).transform };
        foreach (var eye in head.Eyes) eye.gameObject.SetActive(false);
        // Ordinary bugs get three legs a side, and the boss gets two.
        Legs(go, 3);
        Child("Shadow", go, 0.05f, -0.05f, typeof(SpriteRenderer), typeof(BeetlzShadowScript));
        return bug;
    }

    static void Legs(GameObject bug, int perSide)
    {
        // Legs stand 0.3 out on each side, spaced 0.2 apart going down from y 0.2. Three per side
        // gives y 0.2, 0 and -0.2; two per side gives 0.2 and 0.
        var legs = Child("Legs", bug, 0, 0, typeof(BeetlzLegsAnimation)).GetComponent<BeetlzLegsAnimation>();
        legs.upSide = Enumerable.Range(0, perSide).Select(i => Child("LeftLeg" + i, legs.gameObject, -0.3f, 0.2f - 0.2f * i, typeof(SpriteRenderer)).transform).ToArray();
        legs.downSide = Enumerable.Range(0, perSide).Select(i => Child("RightLeg" + i, legs.gameObject, 0.3f, 0.2f - 0.2f * i, typeof(SpriteRenderer)).transform).ToArray();
    }

    static InfectedSmoke Smoke()
    {
        // The animation holds five frames, Frame1 to Frame5, all inactive when built; the fog is a
        // separate sprite child.
        var smoke = new GameObject("InfectedSmoke", typeof(AudioManagerElement), typeof(InfectedSmoke)).GetComponent<InfectedSmoke>();
        Sounds(smoke.gameObject, "Smoke");
        smoke.anim = Child("Anim", smoke.gameObject, 0, 0).transform;
        for (int i = 1; i <= 5; i++) Child("Frame" + i, smoke.anim.gameObject, 0, 0, typeof(SpriteRenderer)).SetActive(false);
        smoke.fog = Child("Fog", smoke.gameObject, 0, 0, typeof(SpriteRenderer)).transform;
        return smoke;
    }

    static GameObject Spawner(string name, Dictionary<string, GameObject> p, InfectedSmoke smoke, GameObject wreck, params Type[] more)
    {
        // The collider is a trigger circle. Extra types, such as SpawnerCharged, are added
        // alongside the timer.
        var go = new GameObject(name, new[] { typeof(CircleCollider2D), typeof(TimerCounter) }.Concat(more).ToArray());
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        Child("Top", go, 0, 0, typeof(SpriteRenderer));
        Child("Timer", go, 0, -0.8f, typeof(MeshRenderer), typeof(TextMesh));
        // Reuses a Spawner1 component if one of the extra types already put one on the object, and
        // otherwise adds one.
        var spawner = go.GetComponent<Spawner1>() ?? go.AddComponent<Spawner1>();
        spawner.minRespawnTime = 1.5f;
        spawner.maxRespawnTime = 3f;
        // Spawned bugs come only from the Brown, Armored and Infected prefabs, so those keys must
        // be in the map before any spawner is built.
        spawner.SpawnList = new List<UnityEngine.Object> { p["Brown"], p["Armored"], p["Infected"] };
        spawner.prefDeadSpot = wreck;
        spawner.prefBurstSmoke = smoke;
        return go;
    }

    static GameObject ChargedSpawner(int id, Dictionary<string, GameObject> p, InfectedSmoke smoke, GameObject wreck)
    {
        // Built by the plain Spawner builder with SpawnerCharged as an extra type, then given its
        // id, timer and trigger zone.
        var go = Spawner("SpawnerCharged" + id, p, smoke, wreck, typeof(SpawnerCharged));
        var charged = go.GetComponent<SpawnerCharged>();
        // The id, 0 to 2, matches the spawnerId Route gives the attack dot aimed at this spawner.
        // It is also the index Levels uses to place the spawner at SpawnerPosition.
        charged.spawnerId = id;
        charged.timer = go.GetComponent<TimerCounter>();
        var zone = Child("Zone", go, 0, 0, typeof(CircleCollider2D), typeof(TriggerZone));
        zone.GetComponent<CircleCollider2D>().isTrigger = true;
        // The zone is a separate trigger circle of radius 2.5, and it points back to its spawner.
        zone.GetComponent<CircleCollider2D>().radius = 2.5f;
        charged.triggerZone = zone.GetComponent<TriggerZone>();
        charged.triggerZone.spawner = charged;
        // The camera waypoint is the spawner's own transform.
        charged.cameraWaypoint = go.transform;
        // Each plasma hit restarts this time; the boss shoots the spawner again within one lap of
        // its route with its stops (under 60 s).
        charged.spawnerTime = 75f;
        // These respawn times are set on the SpawnerCharged component after the Spawner builder
        // has set 1.5 to 3 seconds on its Spawner1.
        charged.minRespawnTime = 3f;
        charged.maxRespawnTime = 5f;
        return go;
    }

    static ScriptedAnimations.ScriptedSpriteAnimation Blink(string name, GameObject parent)
    {
        // The sprite renderer is handed to the animation, which cycles two named frames.
        var go = Child(name, parent, 0, 0, typeof(SpriteRenderer), typeof(ScriptedAnimations.ScriptedSpriteAnimation));
        var blink = go.GetComponent<ScriptedAnimations.ScriptedSpriteAnimation>();
        blink.spriteRenderer = go.GetComponent<SpriteRenderer>();
        blink.images = new[] { Blank(name + "1"), Blank(name + "2") };
        blink.playOnAwake = true;
        // The object hides itself when the animation completes, and it is built hidden.
        blink.OnComplete.AddListener(() => go.SetActive(false));
        go.SetActive(false);
        return blink;
    }

    static GameObject Terminator()
    {
        // The boss has a 1.6 by 1.6 box collider and carries DangerousObstacle, the same component
        // the electric button has.
        var go = new GameObject("Terminator", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioManagerElement), typeof(DangerousObstacle), typeof(BeetlzTerminator));
        go.GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
        // All five boss sounds go on one AudioManagerElement, in the order listed.
        Sounds(go, "BossHit", "BossDeflect", "ShieldDown", "ShieldUp", "BossStep");
        var boss = go.GetComponent<BeetlzTerminator>();
        boss.Type = BeetlzType.Terminator;
        // The boss has three lives, against one for ordinary bugs.
        boss.Lifes = 3;
        boss.head = Child("Head", go, 0, 0, typeof(SpriteRenderer)).transform;
        boss.chest = Child("Chest", go, 0, 0, typeof(SpriteRenderer)).transform;
        // The head and chest sprites are the parts listed for colouring.
        boss.coloredParts = new List<SpriteRenderer> { boss.head.GetComponent<SpriteRenderer>(), boss.chest.GetComponent<SpriteRenderer>() };
        Legs(go, 2);
        boss.EnergyShield = Child("Shield", go, 0, 0, typeof(Animator)).GetComponent<Animator>();
        // Three blink effects are made by the same Blink builder, and all start hidden.
        boss.shieldBlink = Blink("ShieldBlink", go);
        boss.damageBlink = Blink("DamageBlink", go);
        boss.damageHit = Blink("DamageHit", go);
        // The plasma bullet exists only as a reference on the boss; it is not stored in the prefab
        // map or in any bundle list.
        var bullet = new GameObject("PlasmaBullet", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioManagerElement), typeof(PlasmaBullet));
        bullet.GetComponent<CircleCollider2D>().isTrigger = true;
        bullet.GetComponent<CircleCollider2D>().radius = 0.3f;
        Sounds(bullet, "Plasma");
        boss.prefPlasmaBullet = bullet.GetComponent<PlasmaBullet>();
        var wreck = new GameObject("BossWreck", typeof(SpriteRenderer));
        boss.DeadSpot = wreck;
        return go;
    }

    // Menus ---------------------------------------------------------------------------------------

    static GameObject LoadingScreenPrefab()
    {
        // sortingOrder 10 places this canvas above the other canvases built here, which keep the
        // default order of 0.
        var root = Root("LoadingScreen", typeof(LoadingScreen));
        root.GetComponent<Canvas>().sortingOrder = 10;
        var screen = root.GetComponent<LoadingScreen>();
        // The background fills the screen and has its own CanvasGroup.
        screen.goBackground = Ui("Background", root, 0, 0, UnityHost.ScreenWidth, UnityHost.ScreenHeight, typeof(Image), typeof(CanvasGroup));
        return root.gameObject;
    }

    static MSGalleryPicture GalleryPicture(string name, Transform parent, float x, float y)
    {
        // Each gallery slot is a 120 square. Its image is a button that calls ShowImage and is
        // built hidden and not interactable. A 130 frame, a "?" title and a gray lock colour
        // complete it.
        var picture = Ui(name, parent, x, y, 120, 120, typeof(MSGalleryPicture)).GetComponent<MSGalleryPicture>();
        picture.levelImage = Btn("Image", picture.transform, 0, 0, picture.ShowImage);
        picture.frame = Img("Frame", picture.transform, 0, 0, 130);
        picture.titles = new[] { Label("Title", picture.transform, 0, -70, "?").gameObject };
        picture.frameLockColor = Color.gray;
        picture.levelImage.interactable = false;
        picture.levelImage.gameObject.SetActive(false);
        return picture;
    }

    static MSLevel Level(MSLevel level, float x, float y)
    {
        ((RectTransform)level.transform).anchoredPosition = new Vector2(x, y);
        // The label text is the object name without "Level": Level3 shows 3, and LevelBoss shows
        // Boss until the main screen sets it to BOSS.
        level.btnNumber = Btn("Number", level.transform, 0, 0, level.ClickSelectlevel);
        level.txNumber = Label("Text", level.btnNumber.transform, 0, 0, level.name.Replace("Level", ""));
        level.levelImage = Btn("Picture", level.transform, 0, 90, level.ShowLevelImage);
        level.frame = Img("Frame", level.transform, 0, 90, 90);
        // Three stars sit at x -40, 0 and 40, 60 below the number.
        level.offStars = Enumerable.Range(1, 3).Select(i => Img("Star" + i, level.transform, -40 + 40 * (i - 1), -60, 30)).ToList();
        level.selectedColor = Color.yellow;
        level.openedStarColor = Color.yellow;
        level.closedStarColor = Color.gray;
        level.frameLockColor = Color.gray;
        return level;
    }

    static GameObject MainScreenPrefab()
    {
        var root = Root("MainScreen", typeof(MainScreen));
        var main = root.GetComponent<MainScreen>();
        main.txStoryNumber = Label("StoryNumber", root, 0, 560);
        main.txStoryName = Label("StoryName", root, 0, 510);
        main.txUserGold = Label("Gold", root, 250, 600);
        main.tgMusic = Tgl("Music", root, -300, 600, main.SetMusic);
        main.tgSound = Tgl("Sound", root, -200, 600, main.SetSound);

        // The roulette spans the screen width and is 800 high. Its Content panel sits inside a
        // Viewport that is assigned to the ScrollRect.
        var roulet = Ui("Roulette", root, 0, 60, UnityHost.ScreenWidth, 800, typeof(ScrollRect), typeof(AudioManagerElement), typeof(MSRouletScroll)).GetComponent<MSRouletScroll>();
        Sounds(roulet.gameObject, "Rewind", "Turn");
        var viewport = Ui("Viewport", roulet.transform, 0, 0, UnityHost.ScreenWidth, 800);
        roulet.GetComponent<ScrollRect>().viewport = (RectTransform)viewport.transform;
        roulet.contentPanel = (RectTransform)Ui("Content", viewport.transform, 0, 0, 600, 800).transform;
        roulet.centerPoint = (RectTransform)Ui("CenterPoint", roulet.transform, 0, 0, 10, 10).transform;
        // Each arrow container is 120 wide and centred 60 in from a screen edge, so its outer side
        // meets that edge.
        roulet.leftArrowContainer = (RectTransform)Ui("LeftArrow", roulet.transform, -UnityHost.ScreenWidth / 2f + 60, 0, 120, 800).transform;
        roulet.rightArrowContainer = (RectTransform)Ui("RightArrow", roulet.transform, UnityHost.ScreenWidth / 2f - 60, 0, 120, 800).transform;
        // Three story blocks are built, each 600 by 800, inside the content panel.
        for (int b = 0; b < 3; b++)
        {
            var block = Ui("StoryBlock" + b, roulet.contentPanel, 0, 0, 600, 800, typeof(MSStoryBlock)).GetComponent<MSStoryBlock>();
            block.storyImage = Img("Picture", block.transform, 0, 200, 400);
            block.storyDifficultLineImage = Ui("DifficultyLine", block.transform, 0, -100, 500, 10, typeof(Image));
            block.storyImageLock = Ui("Lock", block.transform, 0, 200, 100, 100, typeof(Image));
            block.storyImageLock.SetActive(false);
            for (int l = 0; l < Levels.LevelsPerStory; l++)
            {
                // Five level buttons, Level1 to Level5, sit at x -240, -120, 0, 120 and 240, at y
                // -250.
                block.levels.Add(Level(Ui("Level" + (l + 1), block.transform, 0, 0, 100, 200, typeof(MSLevel)).GetComponent<MSLevel>(), -240 + 120 * l, -250));
            }
            // Level returns an MSLevel, so the boss object is cast back to MSBossLevel to reach
            // its parts.
            var boss = Level(Ui("LevelBoss", block.transform, 0, 0, 200, 200, typeof(MSBossLevel)).GetComponent<MSBossLevel>(), 0, -250);
            boss.txNumber.text = "BOSS";
            ((MSBossLevel)boss).parts = new[] { Img("Part1", boss.transform, -50, 0), Img("Part2", boss.transform, 50, 0) };
            block.levelBoss = boss;
            roulet.itemsList.Add(block);
        }

        main.roulet = roulet;
        // The logo, the stars info and the stats share the bottom panel's centre, each with a
        // CanvasGroup.
        var bottom = Ui("BottomPanel", root, 0, -470, 700, 160, typeof(MSBottomPanel)).GetComponent<MSBottomPanel>();
        bottom.logo = Ui("Logo", bottom.transform, 0, 0, 300, 100, typeof(CanvasGroup), typeof(Image)).GetComponent<CanvasGroup>();
        bottom.starsInfo = Ui("StarsInfo", bottom.transform, 0, 0, 300, 100, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        var stats = Ui("Stats", bottom.transform, 0, 0, 600, 100, typeof(CanvasGroup), typeof(MSStatisticPanel)).GetComponent<MSStatisticPanel>();
        // Icons and values alternate across the stats row; for example, the time icon is at -250
        // and its value at -170.
        stats.imgTime = Img("TimeIcon", stats.transform, -250, 0);
        stats.txTime = Label("Time", stats.transform, -170, 0);
        stats.imgKills = Img("KillsIcon", stats.transform, -50, 0);
        stats.txKills = Label("Kills", stats.transform, 30, 0);
        stats.imgAccuracy = Img("AccuracyIcon", stats.transform, 150, 0);
        stats.txAccuracy = Label("Accuracy", stats.transform, 230, 0);
        bottom.stats = stats.GetComponent<CanvasGroup>();
        main.bottomPanel = bottom;

        var play = Btn("Play", root, 0, -590, main.StartLevel);
        main.tfBtnPlay = play.transform;
        main.imgBtnPlay = play.GetComponent<Image>();
        main.blinkColor = Color.yellow;

        main.wndLevelGuide = LevelGuide(root);
        main.wndExit = Window<MSExitWindow>("ExitWindow", root);
        main.wndGallery = Window<MSGallery>("Gallery", root);
        main.wndAuthors = Window<AuthorsMenu>("Authors", root);
        var howToPlay = Window<HowToPlayMenu>("HowToPlay", root);
        // The cheat panel's extra AudioManagerElement is the one Sounds reuses for its Cheat
        // sound.
        var cheatPanel = Window<MSCheatPanel>("CheatPanel", root, typeof(AudioManagerElement));

        // MSGalleryButton is added to the gallery button's object. Three previews sit 80 below it,
        // at x -130, 0 and 130.
        var galleryButton = Btn("GalleryButton", root, 250, 450, main.wndGallery.Show).gameObject.AddComponent<MSGalleryButton>();
        galleryButton.storyImages = Enumerable.Range(1, 3).Select(i => GalleryPicture("Picture" + i, galleryButton.transform, -130 + 130 * (i - 1), -80)).ToList();
        main.btnGallery = galleryButton;
        Btn("HowToPlayButton", root, -250, 450, () => howToPlay.Show(true));
        Btn("Share", root, 250, -590, root.gameObject.AddComponent<GameShare>().Share);
        NoAdsButton(root, -250, -590);
        // An invisible 60 by 60 area in the top corner, with no image, is handed the cheat panel.
        Ui("CheatSpot", root, 320, 620, 60, 60, typeof(MSActivateCheatPanel)).GetComponent<MSActivateCheatPanel>().cheatPanel = cheatPanel;

        Btn("Exit", main.wndExit.transform, -100, 0, main.wndExit.Exit);
        Btn("Cancel", main.wndExit.transform, 100, 0, main.wndExit.EscapeHandler);
        var gallery = main.wndGallery;
        // Six pictures are laid out in three columns and two rows: i = 1 lands at (-150, 250), i =
        // 4 at (-150, 80) and i = 6 at (150, 80). The end picture sits below them at (0, -200).
        gallery.pictures = Enumerable.Range(1, 6).Select(i => GalleryPicture("Picture" + i, gallery.transform, -150 + 150 * ((i - 1) % 3), 250 - 170 * ((i - 1) / 3))).ToList();
        gallery.lastImage = GalleryPicture("EndPicture", gallery.transform, 0, -200);
        gallery.lastImage.isEndPicture = true;
        Btn("Close", gallery.transform, 0, -350, gallery.Close);
        Label("Credits", main.wndAuthors.transform, 0, 100, "Credits");
        Btn("Close", main.wndAuthors.transform, 0, -350, main.wndAuthors.Close);
        Label("Rules", howToPlay.transform, 0, 100, "Smash the bugs before they run off the screen.");
        Btn("Close", howToPlay.transform, 0, -350, howToPlay.Close);
        Sounds(cheatPanel.gameObject, "Cheat");
        Btn("FillProgress", cheatPanel.transform, 0, 100, main.FillProgress);
        Btn("ClearProgress", cheatPanel.transform, 0, 0, main.ClearProgress);
        Btn("Close", cheatPanel.transform, 0, -350, cheatPanel.Close);
        return root.gameObject;
    }

    static ResultBar ResultPanel(string name, Transform parent, GameScreen screen)
    {
        // Built twice, once for victory and once for game over; each panel starts inactive.
        var bar = Ui(name, parent, 0, 0, 600, 800, typeof(ResultBar)).GetComponent<ResultBar>();
        bar.starsBar = Ui("Stars", bar.transform, 0, 300, 300, 80, typeof(StarsBar)).GetComponent<StarsBar>();
        bar.starsBar.starsList = Enumerable.Range(1, 3).Select(i => Img("Star" + i, bar.starsBar.transform, -100 + 100 * (i - 1), 0)).ToList();
        bar.txStoryLevel = Label("StageLevel", bar.transform, 0, 200);
        bar.txTime = Label("Time", bar.transform, 0, 120);
        bar.txKills = Label("Kills", bar.transform, 0, 60);
        bar.txAccuracy = Label("Accuracy", bar.transform, 0, 0);
        // Next, Replay and Menu show the interstitial first, while Finish and Skip go straight to
        // the screen's handlers.
        bar.btnNext = Btn("Next", bar.transform, 150, -200, bar.ShowIntersitial, screen.NextLevel).gameObject;
        bar.btnReplay = Btn("Replay", bar.transform, 0, -200, bar.ShowIntersitial, screen.ReplayLevel).gameObject;
        bar.btnFinish = Btn("Finish", bar.transform, 150, -300, screen.NextLevel).gameObject;
        bar.btnSkip = Btn("Skip", bar.transform, 0, -300, screen.SkipLevel).gameObject;
        Btn("Menu", bar.transform, -150, -200, bar.ShowIntersitial, screen.BackToMainMenu);
        bar.gameObject.SetActive(false);
        return bar;
    }

    static GameObject GameScreenPrefab()
    {
        var root = Root("GameScreen", typeof(GameScreen));
        var screen = root.GetComponent<GameScreen>();
        // One heart prefab, built outside the screen hierarchy, is shared by the player and boss
        // life bars.
        var heart = UnityHost.BuildAsset(() => new GameObject("Heart", typeof(RectTransform), typeof(Image), typeof(Life)).GetComponent<Life>());

        var field = Ui("TouchField", root, 0, 0, UnityHost.ScreenWidth, UnityHost.ScreenHeight, typeof(CanvasGroup), typeof(TouchField));
        // Alpha 0 makes the touch field invisible while its children still exist. It holds three
        // smashers, one per name.
        field.GetComponent<CanvasGroup>().alpha = 0;
        foreach (var name in new[] { "Standart", "Metallic", "Slipper" })
        {
            var smasher = Ui(name, field.transform, 0, 0, 100, 100, typeof(AudioManagerElement), typeof(Smasher)).GetComponent<Smasher>();
            Sounds(smasher.gameObject, "Smash", "Miss");
            // The name must parse as a SmasherType member, and its integer value becomes the
            // smasher id.
            smasher.smasherId = (int)Enum.Parse(typeof(SmasherType), name);
            // Three states, each a normal and a pressed image stacked at the same spot.
            smasher.smasherStates = Enumerable.Range(1, 3).Select(i => new Smasher.SmasherState
            {
                normal = Ui("State" + i, smasher.transform, 0, 0, 100, 100, typeof(Image)),
                pressed = Ui("State" + i + "Pressed", smasher.transform, 0, 0, 100, 100, typeof(Image))
            }).ToArray();
            smasher.OuchEffect = Ui("Ouch", smasher.transform, 0, 0, 100, 100, typeof(Image));
            smasher.OuchEffect.SetActive(false);
        }

        var message = Ui("LevelOverMessage", root, 0, 200, 600, 120, typeof(Text), typeof(AudioManagerElement), typeof(LevelOverMessage));
        Sounds(message, "Lose", "Win");
        Ui("PlayerLifesBar", root, -200, 600, 300, 60, typeof(PlayerLifesBar)).GetComponent<PlayerLifesBar>().pHeart = heart;
        Ui("BossLifesBar", root, 200, 600, 300, 60, typeof(BossLifesBar)).GetComponent<BossLifesBar>().pHeart = heart;
        var heartTarget = Img("HeartTarget", root, -50, 600);
        Ui("PauseButton", root, 310, 600, 80, 80, typeof(Image), typeof(PauseButton));

        var menu = Ui("StartMenu", root, 0, 0, UnityHost.ScreenWidth, UnityHost.ScreenHeight, typeof(CanvasGroup), typeof(AudioManagerElement), typeof(StartMenu)).GetComponent<StartMenu>();
        Sounds(menu.gameObject, "Ambient1", "Ambient2", "BossRoar");
        screen.startMenu = menu;
        menu.rtHeadPanel = Ui("HeadPanel", menu.transform, 0, 500, 700, 200).transform;
        menu.txStoryName = Label("StoryName", menu.rtHeadPanel, 0, 50);
        menu.txLevelNumber = Label("LevelNumber", menu.rtHeadPanel, 0, 0);
        menu.goCoins = Ui("Coins", menu.rtHeadPanel, 250, 50, 200, 60);
        menu.txUserGold = Label("Gold", menu.goCoins.transform, 0, 0);
        menu.txPlayerMessage = Label("Message", menu.transform, 0, 300);
        menu.bugsBar = Ui("BugsBar", menu.transform, 0, 200, 700, 80, typeof(BugsBar)).GetComponent<BugsBar>();
        foreach (BeetlzType type in Enum.GetValues(typeof(BeetlzType)))
        {
            // One entry per BeetlzType value, placed 100 apart starting from x -300 at value 0, so
            // each bug's place in the bar follows its enum value.
            var bug = Ui(type.ToString(), menu.bugsBar.transform, -300 + 100 * (int)type, 0, 80, 80, typeof(Image), typeof(BugUI)).GetComponent<BugUI>();
            bug.type = type;
            bug.txCount = Label("Count", bug.transform, 0, -40);
            menu.bugsBar.bugs.Add(bug);
        }

        var tools = Ui("Tools", menu.transform, 0, -50, 700, 300, typeof(GameToolsPanel)).GetComponent<GameToolsPanel>();
        menu.gameToolsPanel = tools;
        // The life tool sits at -250, the poison tool at 250 and the smasher picker between them.
        // Each has a taken marker, a spiral, a buy button, a price and an info button.
        var life = Ui("Life", tools.transform, -250, 0, 150, 250);
        tools.HeartTaked = Ui("Taken", life.transform, 0, 50, 80, 80, typeof(Image));
        tools.HeartSpiral = Img("Spiral", life.transform, 0, 50);
        tools.HeartBuyButton = Btn("Buy", life.transform, 0, -50, tools.BuyAdvancedLife).gameObject;
        tools.txHeartPrice = Label("Price", life.transform, 0, -100);
        Btn("Info", life.transform, 0, 120, tools.ShowAdvancedLifeBuyWindow);
        var poison = Ui("Poison", tools.transform, 250, 0, 150, 250);
        tools.PoisonTaked = Ui("Taken", poison.transform, 0, 50, 80, 80, typeof(Image));
        tools.PoisonSpiral = Img("Spiral", poison.transform, 0, 50);
        tools.PoisonBuyButton = Btn("Buy", poison.transform, 0, -50, tools.BuyAdvancedPoison).gameObject;
        tools.txPoisonPrice = Label("Price", poison.transform, 0, -100);
        Btn("Info", poison.transform, 0, 120, tools.ShowAdvancedPoisonBuyWindow);
        var smashers = Ui("Smashers", tools.transform, 0, 0, 300, 250);
        foreach (var name in new[] { "Standart", "Metallic", "Slipper" })
        {
            var icon = Ui(name, smashers.transform, 0, 50, 100, 100, typeof(Image));
            Ui("Lock", icon.transform, 0, 0, 50, 50, typeof(Image));
            // Smasher icons are added in the same Standart, Metallic, Slipper order as the touch
            // field, each with a lock image.
            tools.smashers.Add(icon);
        }
        Btn("Left", smashers.transform, -120, 50, tools.TurnLeft);
        Btn("Right", smashers.transform, 120, 50, tools.TurnRight);
        tools.SmasherButton = Btn("Buy", smashers.transform, 0, -50, tools.BuySmasher).gameObject;
        tools.txSmasherPrice = Label("Price", smashers.transform, 0, -100);
        tools.imgSpiral = Ui("Spiral", smashers.transform, 0, 50, 120, 120, typeof(Image));
        Btn("Info", smashers.transform, 0, 120, tools.ShowSmasherBuyWindow);

        menu.settingsButton = Ui("Settings", menu.transform, -250, 600, 200, 80, typeof(SettingsButton)).GetComponent<SettingsButton>();
        menu.settingsButton.tgMusic = Tgl("Music", menu.settingsButton.transform, -50, 0, screen.SetMusic);
        menu.settingsButton.tgSound = Tgl("Sound", menu.settingsButton.transform, 50, 0, screen.SetSound);
        menu.startHint = Label("Hint", menu.transform, 0, -380, "Tap the bugs to smash them!").gameObject;
        menu.startHint.SetActive(false);
        var howToPlay = Window<HowToPlayMenu>("HowToPlay", root);
        Btn("HowToPlayButton", menu.transform, -250, -500, () => howToPlay.Show(false));
        NoAdsButton(menu.transform, 250, -500);
        Btn("Start", menu.transform, 0, -500, menu.StartGame);
        menu.cgLocalLight = Ui("LocalLight", menu.transform, 0, 0, 220, 220, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        menu.cgGlobalLight = Ui("GlobalLight", menu.transform, 0, 0, UnityHost.ScreenWidth, UnityHost.ScreenHeight, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>();

        var spray = Ui("PoisonSpray", menu.transform, 250, 0, 100, 100, typeof(Image), typeof(PoisonSprayAnimation), typeof(ScriptedAnimations.ScriptedAnimation));
        var sprayMove = spray.GetComponent<PoisonSprayAnimation>();
        // The spray travels from the poison tool's panel to a small target at the menu centre.
        sprayMove.path = new List<RectTransform> { (RectTransform)poison.transform, (RectTransform)Ui("SprayTarget", menu.transform, 0, 0, 10, 10).transform };
        var sprayAnimation = spray.GetComponent<ScriptedAnimations.ScriptedAnimation>();
        sprayAnimation.PlayOnAwake = true;
        // One 0.5 second step runs from 0 to 1. Each value change moves the spray along its path,
        // and the step and end callbacks are forwarded to the spray component.
        sprayAnimation.Steps = new[] { new ScriptedAnimations.ScriptedAnimation.Step { Duration = 0.5f, Start = 0, End = 1 } };
        sprayAnimation.OnValueChange.AddListener(sprayMove.MoveToTarget);
        sprayAnimation.OnStepComplete.AddListener(step => sprayMove.OnStepCompleate());
        sprayAnimation.OnComplete.AddListener(sprayMove.OnCompleate);
        spray.SetActive(false);
        menu.animatedSpray = spray;

        var heartFly = Ui("HeartAnimation", menu.transform, -250, 0, 80, 80, typeof(Image), typeof(AdvancedHeartAnimation), typeof(ScriptedAnimations.ScriptedAnimation));
        var fly = heartFly.GetComponent<AdvancedHeartAnimation>();
        // The heart flies to the HeartTarget image beside the player life bar. Its explosion is a
        // two-frame sprite animation on that target, and the 0.2 second step ends by calling
        // StarPlay.
        fly.target = (RectTransform)heartTarget.transform;
        fly.color = Color.red;
        var explosion = Ui("Explosion", heartTarget.transform, 0, 0, 80, 80, typeof(Image), typeof(ScriptedAnimations.ScriptedSpriteAnimation)).GetComponent<ScriptedAnimations.ScriptedSpriteAnimation>();
        explosion.images = new[] { Blank("Explosion1"), Blank("Explosion2") };
        fly.explosion = explosion;
        var heartAnimation = heartFly.GetComponent<ScriptedAnimations.ScriptedAnimation>();
        heartAnimation.PlayOnAwake = true;
        heartAnimation.Steps = new[] { new ScriptedAnimations.ScriptedAnimation.Step { Duration = 0.2f, Start = 0, End = 1 } };
        heartAnimation.OnComplete.AddListener(fly.StarPlay);
        heartFly.SetActive(false);
        menu.animatedHeart = heartFly;
        // Hidden copies of the life bar and a coin are placed where the real life bar and coins
        // panel sit.
        menu.playerLifeBar = Ui("LifeBarPreview", menu.transform, -200, 600, 300, 60, typeof(Image));
        menu.playerLifeBar.SetActive(false);
        menu.animatedCoin = Ui("CoinAnimation", menu.goCoins.transform, 0, 0, 60, 60, typeof(Image));
        menu.animatedCoin.SetActive(false);

        tools.wndBuyItem = Window<BuyItemWindow>("BuyItem", root);
        foreach (var name in new[] { "Standart", "Metallic", "Slipper" })
        {
            // Five shop items share one spot in the buy window: three smashers, then life and
            // poison. Each Buy button runs the purchase first and then closes the window.
            var item = Ui(name, tools.wndBuyItem.transform, 0, 100, 400, 300, typeof(ShopItem)).GetComponent<ShopItem>();
            item.itemType = ShopItemType.Smasher;
            item.smasherType = (SmasherType)Enum.Parse(typeof(SmasherType), name);
            item.button = Btn("Buy", item.transform, 0, -100, tools.BuySmasher, tools.wndBuyItem.Close).gameObject;
            item.txPrice = Label("Price", item.transform, 0, -150);
            tools.wndBuyItem.items.Add(item);
        }
        foreach (var type in new[] { AdvancedItemType.Life, AdvancedItemType.Poison })
        {
            var item = Ui(type.ToString(), tools.wndBuyItem.transform, 0, 100, 400, 300, typeof(ShopItem)).GetComponent<ShopItem>();
            item.itemType = ShopItemType.AdvancedItem;
            item.advancedItemType = type;
            // The conditional needs the UnityAction cast so that both method groups share one
            // type.
            item.button = Btn("Buy", item.transform, 0, -100, type == AdvancedItemType.Life ? (UnityAction)tools.BuyAdvancedLife : tools.BuyAdvancedPoison, tools.wndBuyItem.Close).gameObject;
            item.txPrice = Label("Price", item.transform, 0, -150);
            tools.wndBuyItem.items.Add(item);
        }
        Btn("Close", tools.wndBuyItem.transform, 0, -350, tools.wndBuyItem.Close);

        tools.wndBuyCoins = Window<BuyCoinsWindow>("BuyCoins", root);
        for (int i = 0; i < IAPManager.products.Count; i++)
        {
            // One pack per product, stacked 130 apart from y 250: pack 1 is at 250 and pack 2 at
            // 120.
            var pack = Ui("Pack" + (i + 1), tools.wndBuyCoins.transform, 0, 250 - 130 * i, 500, 120, typeof(GoldShopItem)).GetComponent<GoldShopItem>();
            pack.Id = i;
            pack.txReward = Label("Reward", pack.transform, -150, 0);
            pack.txPrice = Label("Price", pack.transform, 100, 0);
            // The for-loop variable is shared across iterations, so this copy gives each Buy
            // lambda its own index; without it, every button would pass the final value of i.
            int id = i;
            Btn("Buy", pack.transform, 200, 0, () => menu.BuyGold(id));
            tools.wndBuyCoins.shopItems.Add(pack);
        }
        Btn("Close", tools.wndBuyCoins.transform, 0, -350, tools.wndBuyCoins.Close);
        // The coins button opens the coin shop from the start menu's coins panel.
        Btn("BuyCoinsButton", menu.goCoins.transform, 120, 0, tools.wndBuyCoins.Show);

        tools.wndBuyCoinsAsk = Window<BuyCoinsAskWindow>("BuyCoinsAsk", root);
        Label("Question", tools.wndBuyCoinsAsk.transform, 0, 100, "Not enough gold. Buy coins?");
        // Yes closes the question and then opens the coin shop.
        Btn("Yes", tools.wndBuyCoinsAsk.transform, -100, 0, tools.wndBuyCoinsAsk.Close, tools.wndBuyCoins.Show);
        Btn("No", tools.wndBuyCoinsAsk.transform, 100, 0, tools.wndBuyCoinsAsk.Close);

        var pause = Window<PauseMenu>("PauseMenu", root);
        screen.pauseMenu = pause;
        // The pause menu has its own music and sound toggles, wired to the same screen handlers as
        // the start menu's.
        pause.tgMusic = Tgl("Music", pause.transform, -100, 100, screen.SetMusic);
        pause.tgSound = Tgl("Sound", pause.transform, 100, 100, screen.SetSound);
        Btn("Resume", pause.transform, 0, -100, () => screen.PauseGame(false));
        Btn("Menu", pause.transform, 0, -250, screen.BackToMainMenu);

        var finish = Ui("FinishMenu", root, 0, 0, 600, 800, typeof(AudioManagerElement), typeof(FinishMenu)).GetComponent<FinishMenu>();
        Sounds(finish.gameObject, "Victory");
        // Both result panels are children of the finish menu and use the same screen handlers.
        finish.VictoryBar = ResultPanel("Victory", finish.transform, screen);
        finish.GameOverBar = ResultPanel("GameOver", finish.transform, screen);
        // RateUs is built hidden like every window and sits under the finish menu.
        var rate = Window<RateUs>("RateUs", finish.transform);
        finish.RateWindow = rate;
        rate.ratePanel = Ui("Panel", rate.transform, 0, 0, 600, 600, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        rate.starStrip = Ui("Stars", rate.ratePanel.transform, 0, 100, 500, 100, typeof(StarsStrip)).GetComponent<StarsStrip>();
        // Five stars sit 100 apart, from x -200 to 200.
        rate.starStrip.stars = Enumerable.Range(1, 5).Select(i => Img("Star" + i, rate.starStrip.transform, -200 + 100 * (i - 1), 0)).ToList();
        Btn("Rate", rate.ratePanel.transform, 0, -100, rate.Rate);
        Tgl("DontShow", rate.ratePanel.transform, -200, -250, rate.ShowRateWindowToggle);
        Btn("Close", rate.ratePanel.transform, 200, -250, rate.Close);
        // The thanks text has its own CanvasGroup, and that CanvasGroup is what gets stored rather
        // than the Text.
        rate.txThanks = Ui("Thanks", rate.transform, 0, 0, 400, 100, typeof(CanvasGroup), typeof(Text)).GetComponent<CanvasGroup>();
        rate.txThanks.GetComponent<Text>().text = "Thank you!";

        // A second level guide, separate from the main screen's.
        screen.levelGuideWindow = LevelGuide(root);
        // The HowToPlay window built for the start menu gets its Close button only here, at the
        // end.
        Btn("Close", howToPlay.transform, 0, -350, howToPlay.Close);
        return root.gameObject;
    }
}
