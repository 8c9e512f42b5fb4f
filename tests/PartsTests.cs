/*
 * Exercises the game's components against the stub engine inside the test process. A test builds
 * an inactive root with Make, hangs children under it with Child, and fills fields as a scene
 * would. It then calls Load, which runs Engine.Load and activates the root. Engine.Frame steps one
 * frame and Engine.Run steps a span of seconds. Out captures console output, where played sounds
 * and vibration show up. Only clears earlier objects of a type that parts look up as a single
 * instance, and Dispose destroys the recorded roots and resets the system language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gamestrap;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// The rules of the game's other parts, in-process.
public class PartsTests : IDisposable
{
    /// <summary>
    /// Roots made by Make, destroyed in Dispose; objects from Child are not listed here and hang
    /// beneath these roots.
    /// </summary>
    readonly List<GameObject> made = new List<GameObject>();

    // A root with T, inactive while its fields are set as a scene file sets them; Load wakes it.
    T Make<T>(params Type[] more) where T : Component
    {
        var g = new GameObject("part");
        g.SetActive(false);
        made.Add(g);
        // The extra types go on before T, and T is returned, so callers reach the others through
        // GetComponent.
        foreach (Type t in more)
            g.AddComponent(t);
        return g.AddComponent<T>();
    }

    static GameObject Child(Component parent, string name, params Type[] types)
    {
        var g = new GameObject(name, typeof(RectTransform));
        // worldPositionStays false keeps the new child's local position, rotation and scale, so it
        // starts at its parent's origin.
        g.transform.SetParent(parent.transform, false);
        foreach (Type t in types)
            g.AddComponent(t);
        return g;
    }

    static T Child<T>(Component parent, string name, params Type[] types) where T : Component
    {
        // T goes on last, after the listed types; for Racer the order is Rigidbody, BoxCollider,
        // then Character.
        return Child(parent, name, types.Append(typeof(T)).ToArray()).GetComponent<T>();
    }

    // Earlier T's are destroyed, so Instance finds this one.
    static T Only<T>(T mine) where T : Component
    {
        // Whole GameObjects are destroyed, so any other components on an earlier T's object go
        // too. Every caller passes an object whose root is not loaded yet.
        foreach (T old in UnityEngine.Object.FindObjectsOfType<T>())
            UnityEngine.Object.Destroy(old.gameObject);
        return mine;
    }

    static void Load(Component c)
    {
        Engine.Load();
        c.gameObject.SetActive(true);
    }

    static string Out(Action action)
    {
        var w = new StringWriter();
        var old = Console.Out;
        Console.SetOut(w);
        // The finally puts the old writer back even when the action throws, so later tests still
        // print to the console.
        try { action(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>
    /// One empty Mesh per name, in order; tests tell them apart by the objects themselves.
    /// </summary>
    static Mesh[] Meshes(params string[] names) { return Array.ConvertAll(names, n => new Mesh { name = n }); }

    public void Dispose()
    {
        made.ForEach(UnityEngine.Object.Destroy);
        // Reset because the localization test changes this shared static setting.
        Application.systemLanguage = SystemLanguage.English;
    }

    [Theory]
    [InlineData(SystemLanguage.English, "Single", "5 coins")]
    [InlineData(SystemLanguage.Korean, "싱글", "5 코인")]
    [InlineData(SystemLanguage.French, "싱글", "5 코인")] // not in languages: column 1, as written
    public void LocalizationReadsTheColumnOfTheSystemLanguage(SystemLanguage language, string single, string coins)
    {
        // The language is set before Load, so the column is chosen while the part wakes.
        Application.systemLanguage = language;
        var g = Only(Make<GoogleDocsLocalization>());
        g.languages = new List<string> { "English", "Korean" };
        Load(g);
        var loc = GoogleDocsLocalization.Instance;
        Assert.Equal(single, loc.Get("single"));
        // A missing key comes back as the key itself.
        Assert.Equal("no_such_key", loc.Get("no_such_key"));
        // Format puts its arguments into the row: 5 gives "5 coins" in English, and "rank" with 1
        // and "Bob" reads "1. Bob" in every column tested.
        Assert.Equal(coins, loc.Format("coins", 5));
        Assert.Equal("1. Bob", loc.Format("rank", 1, "Bob"));
        Application.systemLanguage = SystemLanguage.English;
        // Refresh re-reads the system language, so all three runs end on the English text.
        g.SendMessage("Refresh");
        Assert.Equal("Single", loc.Get("single"));
    }

    [Fact]
    public void CharacterSheetGivesEachRowItsPathAndEnglishName()
    {
        var data = Only(Make<DataManager>());
        Load(data);
        // GetData takes the index the row itself reports: 1 is Cat with path chr_cat, 7 is Panda,
        // and 8 lies past the last row.
        var cat = data.Character.GetData(1);
        Assert.Equal(("chr_cat", "Cat", 1), (cat.path, cat.name, cat.index));
        Assert.Equal("Panda", data.Character.GetData(7).name);
        Assert.Throws<ArgumentOutOfRangeException>(() => data.Character.GetData(8));
    }

    [Fact]
    public void PauseShowsThePausePanelAndTheMenuButtonLoadsItsScene()
    {
        var ui = Make<GameplayUI>();
        ui.pausePanel = Child(ui, "PausePanel", typeof(Animator));
        var menu = Child<SceneTransitionsButton>(ui, "btnMenu", typeof(Button));
        menu.sceneName = ESceneNames.MainMenu;
        Load(ui);
        // Pause drives the Animator's Visible flag on the panel, both on and off.
        ui.Pause = true;
        Assert.True(ui.pausePanel.GetComponent<Animator>().GetBool("Visible"));
        ui.Pause = false;
        Assert.False(ui.pausePanel.GetComponent<Animator>().GetBool("Visible"));
        // One frame runs before the click; loading MainMenu then shows as the active scene's name.
        Engine.Frame();
        menu.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResourceCacheLoadsAPathANameInAFolderAndABundlesSprites()
    {
        Sprite logo = new Sprite { name = "logo" }, b = new Sprite { name = "b" };
        Resources.Add("Parts/logo", logo);
        Resources.Add("Parts/Icons/a", new Sprite { name = "a" });
        Resources.Add("Parts/Icons/b", b);
        // A full path loads directly; the two-argument form takes a folder and a name inside it.
        Assert.Same(logo, ResourceCache.Load<Sprite>("Parts/logo"));
        Assert.Same(b, ResourceCache.Load<Sprite>("Parts/Icons", "b"));

        Sprite real = new Sprite { name = "Real_07" }, girl = new Sprite { name = "Girl_07" };
        ResourceCache.SetBundle(new AssetBundle(real, girl, new Sprite { name = "Boy_07" }));
        // With a bundle set, sprites under Sprites/Girls are expected from it: Real_07 under Real
        // and Girl_07 under Girl07 are found, but Boy_07, though in the bundle, gives null under
        // Boy07.
        Assert.Same(real, ResourceCache.Load<Sprite>("Sprites/Girls/Real/Real_07"));
        Assert.Same(girl, ResourceCache.Load<Sprite>("Sprites/Girls/Girl07/Girl_07"));
        Assert.Null(ResourceCache.Load<Sprite>("Sprites/Girls/Boy07/Boy_07"));
    }

    [Fact]
    public void ResourceCacheDownloadsASpriteOnceAndKeepsIt()
    {
        Load(Only(Make<ResourceCache>()));
        string url = "file://" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        var png = new byte[32];
        // Bytes 1 to 3 spell PNG as in the file signature, and bytes 16 to 23 hold the IHDR width
        // and height as big-endian 32-bit numbers, so 4 in byte 19 and 2 in byte 23 make a 4 by 2
        // image.
        png[1] = (byte)'P'; png[2] = (byte)'N'; png[3] = (byte)'G'; png[19] = 4; png[23] = 2;
        File.WriteAllBytes(url.Substring(7), png);
        Sprite first = null, again = null;
        ResourceCache.DownloadSprite(url, s => first = s);
        // The download completes over frames; 150 frames bound the wait before the size is
        // checked.
        for (int i = 0; i < 150 && first == null; i++)
            Engine.Frame();
        Assert.Equal(new[] { 4f, 2f }, new[] { first.rect.width, first.rect.height });
        File.Delete(url.Substring(7));
        // The file is gone and no frame runs, so getting the same Sprite back shows it came from
        // the cache, handed over at once.
        ResourceCache.DownloadSprite(url, s => again = s);
        Assert.Same(first, again);

        // A failed download gives null and is tried again.
        string gone = url.Replace(".png", "-gone.png");
        bool failed = false;
        // A missing file gives the callback null. That failure is not kept, so the next request
        // for this URL reads the file written afterwards.
        ResourceCache.DownloadSprite(gone, s => failed = s == null);
        for (int i = 0; i < 150 && !failed; i++)
            Engine.Frame();
        Assert.True(failed);
        File.WriteAllBytes(gone.Substring(7), png);
        ResourceCache.DownloadSprite(gone, s => again = s);
        // again still holds first here, so the loop waits until the callback replaces it with the
        // new sprite.
        for (int i = 0; i < 150 && again == first; i++)
            Engine.Frame();
        Assert.Equal(4f, again.rect.width);
        File.Delete(gone.Substring(7));
    }

    [Theory]
    [InlineData("fov")]
    [InlineData("ortho")]
    [InlineData("rotation")]
    [InlineData("volume")]
    public void TweenGoesFromTheCurrentValueToTheTargetOrJumpsWithoutDuration(string kind)
    {
        var cam = Make<Camera>(typeof(AudioSource));
        var g = cam.gameObject;
        var source = g.GetComponent<AudioSource>();
        cam.fieldOfView = 50f;
        cam.orthographicSize = 3f;
        source.volume = 0.8f;
        g.transform.localEulerAngles = new Vector3(0f, 30f, 0f);
        Load(cam);
        // value reads whichever property this kind tweens; rotation is read as the local y angle.
        Func<float> value = kind switch { "fov" => () => cam.fieldOfView, "ortho" => () => cam.orthographicSize, "rotation" => () => g.transform.localEulerAngles.y, _ => () => source.volume };
        float from = value(), to = kind switch { "fov" => 30f, "ortho" => 7f, "rotation" => 90f, _ => 0f };
        Func<float, float, UITweener> begin = (duration, v) => kind switch { "fov" => TweenFOV.Begin(g, duration, v), "ortho" => TweenOrthoSize.Begin(g, duration, v),
            "rotation" => TweenRotation.Begin(g, duration, Quaternion.Euler(0f, v, 0f)), _ => TweenVolume.Begin(g, duration, v) };
        // With a 1 s duration the value must not move on Begin and must be halfway after 0.5 s, as
        // a straight line: fov 50 to 30 reads 40, volume 0.8 to 0 reads 0.4, and rotation 30 to 90
        // reads 60.
        var tween = begin(1f, to);
        Assert.Equal(from, value(), 3);
        Engine.Run(0.5f);
        Assert.Equal((from + to) / 2, value(), 2);
        Assert.True(tween.enabled && source.enabled);
        // 0.6 s more passes the end at 1.0 s, so the tween holds the target and has switched
        // itself off.
        Engine.Run(0.6f);
        Assert.Equal(to, value(), 3);
        Assert.False(tween.enabled);
        // The volume tween switches its source off at or below 0.01, and on again above it.
        Assert.Equal(kind != "volume", source.enabled);
        // A zero duration jumps straight back to the start value, and the volume, back at 0.8,
        // turns the source on again.
        begin(0f, from);
        Assert.Equal(from, value(), 3);
        Assert.False(tween.enabled);
        Assert.True(source.enabled);
    }

    [Fact]
    public void SpriteTweenColorFadesToItsEndAndUITweenRotateTurnsOnceADuration()
    {
        var sprite = Make<SpriteRenderer>();
        // Only the start colour is set; the fade is expected to end on white.
        sprite.gameObject.AddComponent<SpriteTweenColor>().startColor = Color.black;
        sprite.transform.localEulerAngles = new Vector3(0f, 0f, 10f);
        var spin = sprite.gameObject.AddComponent<UITweenRotate>();
        spin.duration = 2f;
        Load(sprite);
        Assert.Equal(Color.black, sprite.color);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, sprite.color.r, 2);
        // z starts at 10 and, a quarter of the way through the 2 s turn, reads 280, that is 10
        // minus 90 wrapped into 0 to 360, so it turns by minus 360 degrees each duration.
        Assert.Equal(280f, sprite.transform.localEulerAngles.z, 1);
        spin.Restart();
        Assert.Equal(10f, sprite.transform.localEulerAngles.z, 1);
        Engine.Run(1f);
        // By 1.5 s in all, the fade has reached white.
        Assert.Equal(Color.white, sprite.color);
    }

    static Color[] Tint(GradientEffect effect, params float[] ys)
    {
        // Every vertex is the same grey (0.5, 0.5, 0.5) and differs only in y, so the colours
        // returned show what height alone does.
        var vh = new VertexHelper(ys.Select(y => new UIVertex { position = new Vector3(0f, y, 0f), color = new Color(0.5f, 0.5f, 0.5f) }).ToList());
        effect.ModifyMesh(vh);
        var list = new List<UIVertex>();
        vh.GetUIVertexStream(list);
        return list.Select(v => v.color).ToArray();
    }

    [Fact]
    public void GradientEffectTintsTheBottomAndTheTop()
    {
        var gradient = Make<GradientEffect>();
        Color top = gradient.top = new Color(1f, 0f, 0f), bottom = gradient.bottom = new Color(0f, 0f, 1f);
        // The quad gets top and bottom exactly, with no grey mixed in. In the second case y runs
        // from 0 to 10, so 5 sits midway: half red plus half blue is (0.5, 0, 0.5), and times the
        // grey 0.5 that gives (0.25, 0, 0.25).
        Load(gradient);
        // A quad's two triangles (BL, TL, TR, TR, BR, BL): colours replaced.
        Assert.Equal(new[] { bottom, top, top, top, bottom, bottom }, Tint(gradient, 0f, 1f, 1f, 1f, 0f, 0f));
        // Others, top first as a text: blended by height, times the grey vertex colour.
        Assert.Equal(new[] { new Color(0.5f, 0f, 0f), new Color(0.25f, 0f, 0.25f), new Color(0f, 0f, 0.5f), new Color(0f, 0f, 0.5f) }, Tint(gradient, 10f, 5f, 0f, 0f));
    }

    [Fact]
    public void ToggleButtonIconShowsTheIconOfTheToggleState()
    {
        var icon = Make<ToggleButtonIcon>(typeof(Toggle), typeof(Image));
        icon.onIcon = new Sprite();
        icon.offIcon = new Sprite();
        var toggle = icon.GetComponent<Toggle>();
        // The toggle is on before Load, and the icon is expected to show it once the part has
        // woken and one frame has run.
        toggle.isOn = true;
        Load(icon);
        Engine.Frame();
        Assert.Same(icon.onIcon, icon.GetComponent<Image>().sprite);
        // Switching off raises the Toggle's onValueChanged, and the sprite changes with no further
        // frame.
        toggle.isOn = false;
        Assert.Same(icon.offIcon, icon.GetComponent<Image>().sprite);
    }

    [Fact]
    public void TapOnTheBoxFiresOnClickUnlessSomethingIsInFront()
    {
        var cam = Only(Make<Camera>());
        cam.tag = "MainCamera";
        var button = Child<UIBoxColliderButton>(cam, "Box", typeof(BoxCollider));
        button.transform.position = new Vector3(0f, 0f, 10f);
        button.GetComponent<BoxCollider>().size = Vector3.one * 2f;
        var front = Child<BoxCollider>(cam, "Front");
        front.transform.position = new Vector3(0.5f, 0f, 5f);
        // The box, 2 across, spans x from -1 to 1 at depth 10; the front box, 0.5 across, spans x
        // from 0.25 to 0.75 at depth 5.
        front.size = Vector3.one * 0.5f;
        int clicks = 0;
        button.OnClick = new UnityEvent();
        button.OnClick.AddListener(() => clicks++);
        Load(cam);
        // On the box, beside it, behind the front box.
        foreach (float x in new[] { 0f, 3f, 0.9f })
        {
            // With the camera at the origin, a tap at x 0 hits the box and one at x 3 misses it.
            // The ray to x 0.9 passes x 0.45 at depth 5, inside the front box, so only the first
            // tap clicks.
            Input.SetTouch(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, 10f)));
            Engine.Frame();
        }
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void SharePopupShowsTheTextureAtTheScreensAspect()
    {
        var share = Make<SharePopup>();
        share.image = Child<RawImage>(share, "Image", typeof(AspectRatioFitter));
        Load(share);
        var texture = new Texture2D(4, 4);
        share.Show(texture, "desc", SharePopup.ePlace.Main);
        share.Close();
        Assert.Same(texture, share.image.texture);
        // 1080 / 1920 = 0.5625, the screen's width over its height, not the square texture's 1.
        Assert.Equal(1080f / 1920f, share.image.GetComponent<AspectRatioFitter>().aspectRatio);
    }

    [Theory]
    [InlineData(90f, -74.05f, 70f, 75f)]
    [InlineData(-90f, 74.05f, -75f, -70f)]
    public void VehicleMovesAndComesBackAtTheOtherEndWithANewMesh(float tilt, float z, float low, float high)
    {
        var car = Make<MeshFilter>();
        // With tilt 90 the car starts at z -74.05 and after one second is expected between 70 and
        // 75, having left one end and come back at the other; the -90 row mirrors this.
        car.transform.position = new Vector3(20f, 0f, z);
        car.transform.localEulerAngles = new Vector3(tilt, 0f, 0f);
        car.gameObject.AddComponent<Vehicle>();
        // vehicles belongs to the only CharacterManager, a child of the car.
        var vehicles = Only(Child<CharacterManager>(car, "CharacterManager")).vehicles = Meshes("bus", "car");
        Load(car);
        Engine.Frame();
        Assert.Contains(car.sharedMesh, vehicles);
        // With the mesh cleared, the check after a second shows a mesh from vehicles was put back.
        car.sharedMesh = null;
        Engine.Run(1f);
        Assert.Contains(car.sharedMesh, vehicles);
        Assert.InRange(car.transform.position.z, low, high);
    }

    [Fact]
    public void GameStartPutsRandomAnimalsOnTheBoard()
    {
        // Saved preferences and user data are wiped and Random is seeded, so every run starts the
        // same new user with the same draws.
        PlayerPrefs.DeleteAll();
        UserData.Clear();
        UnityEngine.Random.InitState(3);
        var manager = Only(Make<CharacterManager>(typeof(DataManager)));
        var animals = manager.animals = Meshes("cow", "sheep", "horse", "duck");
        var lineup = Only(Child<MainScene>(manager, "MainScene"));
        lineup.tmCharacters = Child(lineup, "Characters").transform;
        Child(lineup.tmCharacters, "Chick", typeof(MeshFilter), typeof(UICharacterSelectItem));
        Child(Only(Child<PlayerCamera>(manager, "Rig")), "Camera", typeof(Camera), typeof(Animator));
        var progress = Only(Child<UIProgress>(manager, "Progress"));
        Child<UIProgressUser>(progress, "User0").txtName = Child<Text>(progress, "txtName");
        var end = Only(Child<MapEnd>(manager, "MapEnd"));
        end.tiles = Enumerable.Range(0, 3).Select(i => Child<Tile>(end, "Tile" + i, typeof(MeshFilter), typeof(MeshRenderer))).ToArray();
        foreach (Tile tile in end.tiles)
            tile.icon = Child<SpriteRenderer>(tile, "Icon");
        var scene = Child<GameScene>(manager, "GameScene");
        var racer = Child<Character>(manager, "Racer", typeof(Rigidbody), typeof(BoxCollider));
        Child(racer, "Model", typeof(MeshFilter));
        Child(racer, "Current");
        scene.characters = new[] { racer };
        scene.meshes = Meshes("red", "yellow", "green", "blue", "purple", "obstacle");
        scene.animals = Enumerable.Range(0, 8).Select(i => Child<MeshFilter>(scene, "Animal" + i)).ToArray();
        Load(manager);
        scene.GameStart();
        // All eight animal slots must hold one of the manager's four meshes, and not all the same
        // one.
        var put = scene.animals.Select(a => a.sharedMesh).ToArray();
        Assert.All(put, m => Assert.Contains(m, animals));
        Assert.True(put.Distinct().Count() > 1);
    }

    [Fact]
    public void SoundManagerPlaysByKeyOrANumberedKeyAndVibratesOnlyWhenOn()
    {
        UnityEngine.Random.InitState(5);
        var sound = Make<SoundManager>();
        // Each key gets a clip of that name, so a played clip shows up by name in the captured
        // text.
        sound.Sound = Array.ConvertAll(new[] { "coin", "hit1", "hit2", "hit3", "hit4", "key6", "" }, k => new SoundManager.SoundData(k, new AudioClip { name = k }));
        Load(sound);
        // The empty key's "key6" is taken, so it is kept as "key7".
        Assert.Equal(new[] { "key6", "" }, new[] { sound["key6"].name, sound["key7"].name });
        Assert.Contains("audio: coin", Out(() => sound.Play("coin")));
        // Play fills {0} with a number between 1 and 4. Over 30 seeded plays hit1 to hit3 appear
        // and hit4 never does, so 4 is not drawn.
        string hits = Out(() => { for (int i = 0; i < 30; i++) sound.Play("hit{0}", 1, 4); });
        Assert.Equal("123", string.Concat("1234".Where(n => hits.Contains("audio: hit" + n))));
        // Vibration starts off; only after it is set does Vibrate print.
        Assert.DoesNotContain("vibrate", Out(sound.Vibrate));
        sound.Vibration = true;
        Assert.Contains("vibrate", Out(sound.Vibrate));
    }

    [Fact]
    public void SpriteManagerLooksUpSpritesAndGivesTheDiceTheirColours()
    {
        var die = Make<ColorDice>(typeof(Rigidbody));
        var dice = Enumerable.Range(0, 5).Select(i => new Sprite { name = "dice_" + i }).ToArray();
        var sprites = Only(Child<SpriteManager>(die, "SpriteManager"));
        Sprite taken = new Sprite(), blank = new Sprite();
        sprites.Sprites = dice.Append(taken).Append(blank).Select(s => new SpriteManager.SpriteData(s.name, s)).ToArray();
        sprites.Sprites[5].key = "key6";
        // Six faces per die: the first five are expected to take dice_0 to dice_4 in order.
        die.color = Enumerable.Range(0, 6).Select(i => Child<SpriteRenderer>(die, "Face" + i)).ToArray();
        Load(die);
        Assert.Equal(dice, die.color.Take(5).Select(r => r.sprite));
        // An unknown key gives null.
        Assert.Null(sprites["dice_9"]);
        Assert.Equal(new[] { taken, blank }, new[] { sprites["key6"], sprites["key7"] });
        // The five dice of a reloaded scene: each sixth face is still one of the five colours.
        for (int n = 0; n < 5; n++)
        {
            var again = Make<ColorDice>(typeof(Rigidbody));
            again.color = Enumerable.Range(0, 6).Select(i => Child<SpriteRenderer>(again, "Face" + i)).ToArray();
            Load(again);
            Assert.Contains(again.color[5].sprite, dice);
        }
    }

    [Fact]
    public void OfferwallRewardIsCreditedToGemsOnceOnSuccess()
    {
        PlayerPrefs.DeleteAll();
        UserData.Clear();
        var iga = Make<IgaworksManager>();
        // A request line carries the reward key in its seventh field and the amount in its eighth;
        // RK2's request has no amount.
        iga.OnRewardRequestResult("0,1,2,cv,Campaign,ck,RK1,30");
        iga.OnRewardRequestResult("0,1,2,cv,Campaign,ck,RK2");
        iga.OnRewardCompleteResult("0,Fail,2,RK1");
        iga.OnRewardCompleteResult("0,Success,2,RK2");
        // A Fail for RK1 and a Success for RK2 credit nothing.
        Assert.Equal(0, UserData.Current.Gem);
        iga.OnRewardCompleteResult("0,Success,2,RK1");
        // A second Success for RK1 adds nothing more, so the 30 gems count once.
        iga.OnRewardCompleteResult("0,Success,2,RK1");
        Assert.Equal(30, UserData.Current.Gem);
        iga.OnRewardRequestResult("0,1,2,cv,Campaign,ck,RK3,5");
        // After UpdateReward, a Success for RK3 adds nothing.
        iga.UpdateReward();
        iga.OnRewardCompleteResult("0,Success,2,RK3");
        Assert.Equal(30, UserData.Current.Gem);
    }
}
