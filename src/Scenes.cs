/*
 * Builds each scene's objects in code, links the components' public fields to one another and to
 * placeholder sprites, textures and materials, and returns the parentless objects for
 * PlayerLoop.Load to register and wake. Each builder first empties roots and buttons, then makes
 * its objects through Make, which records only the parentless ones, so children are reached
 * through their root's transform tree. Game.Click reads the button entries and calls the stored
 * OnClick only while the stored object is active in the hierarchy. Ground, Tile and MakeHole shape
 * the ZippyTerrain2D tiles with their cups, triggers and flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The golf and terrain scenes, built in code: objects, fields, layers, tags, prefabs, blank art,
/// and each button's OnClick.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used as Application.identifier in Game.Settings and as the SecurityManager's appIdentifier
    /// below.
    /// </summary>
    public const string AppId = "com.example.sampleapp";

    /// <summary>Each button by name: its object, which must be active for a click, and its OnClick.</summary>
    public static Dictionary<string, (Func<GameObject> target, Action onClick)> buttons = new Dictionary<string, (Func<GameObject>, Action)>();
    /// <summary>
    /// Parentless objects of the scene being built; objects made with new GameObject outside Make,
    /// like the prefabs at the end of Golf, are not in it.
    /// </summary>
    static List<GameObject> roots;

    public static GameObject[] Golf()
    {
        roots = new List<GameObject>();
        // Cleared so that button names from the scene loaded before cannot be clicked in this one.
        buttons.Clear();
        GameObject camera = MainCamera(9.6f, 2);
        GameObject scripts = Make("Scripts", null);
        GameController game = scripts.AddComponent<GameController>();
        scripts.AddComponent<MissionManager>();
        SkinManager skins = scripts.AddComponent<SkinManager>();
        UIManager ui = scripts.AddComponent<UIManager>();
        RateUs rate = scripts.AddComponent<RateUs>();
        scripts.AddComponent<adController>();
        // The security object is its own root and gets the Scripts object and AppId.
        SecurityManager security = Make("Security", null).AddComponent<SecurityManager>();
        security.scriptsGameObject = scripts;
        security.appIdentifier = AppId;

        GameObject ball = Make("Ball", null, 2.4f, 0);
        ball.layer = 8;
        Art(ball, "ball");
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.mass = 5;
        body.bodyType = RigidbodyType2D.Kinematic;
        game.ball = ball.AddComponent<BallController>();
        game.ball.outYIndicator = Art(Make("OutMarker", null, 0, 6.5f), "marker").transform;
        game.ball.outYIndicator.gameObject.SetActive(false);

        // Terrain and Pool both sit at y -10; the two start tiles are flat children of Terrain,
        // while the four pool tiles under Pool carry hills of 1, -1, 1.5 and -0.5.
        ZippyTerrain2DController terrain = Make("Terrain", null, 0, -10).AddComponent<ZippyTerrain2DController>();
        terrain.ballController = game.ball;
        terrain.startGroundList = new List<ZippyTerrain2D> { Tile("Start0", terrain.transform, 0), Tile("Start1", terrain.transform, 0) };
        terrain.groundContainer = Make("Pool", null, 0, -10).transform;
        float[] hills = { 1, -1, 1.5f, -0.5f };
        for (int i = 0; i < hills.Length; i++)
        {
            Tile("Tile" + i, terrain.groundContainer, hills[i]);
        }

        // Sky is a child of the camera, so its art follows the camera's position.
        Transform sky = Make("Sky", camera.transform).transform;
        SkyManager skyManager = sky.gameObject.AddComponent<SkyManager>();
        skyManager.bg0 = Mesh("FarSky", sky, "sky");
        skyManager.mid0List = new List<SpriteRenderer> { Art(Make("Mid0", sky, -6, -1), null), Art(Make("Mid0", sky, 6, -1), null) };
        skyManager.mid1List = new List<SpriteRenderer> { Art(Make("Mid1", sky, -8, -2), null), Art(Make("Mid1", sky, 0, -2), null), Art(Make("Mid1", sky, 8, -2), null) };
        GameObject midLayer = Make("MidLayer", sky, -10, -3);
        // Five parts 5 apart, at local x 0 to 20 under MidLayer, which puts them at x -10 to 10
        // relative to Sky.
        for (int i = 0; i < 5; i++)
        {
            Art(Make("Part" + i, midLayer.transform, i * 5, 0), "part");
        }
        skyManager.midLayerController = midLayer.AddComponent<LayerController>();
        skins.background = Art(Make("Background", sky), "background").gameObject;
        skins.cloudGo = Mesh("Clouds", sky, null).gameObject;
        skins.sunGo = Art(Make("Sun", sky, 5, 3), "sun").gameObject;
        skins.sun3 = Art(Make("Sun3", sky, 5, 3), "sun3").gameObject;
        skins.sun6 = Art(Make("Sun6", sky, 5, 3), "sun6").gameObject;
        skins.midLayerGo = Mesh("MidLayerMesh", sky, null).gameObject;

        // Skin i is unlocked by mission type i; skin 0 is free.
        Transform skinRoot = Make("Skins", null).transform;
        // The value each skin's mission must reach: skin 0 needs 0, skins 1 and 2 need 3, and the
        // rest need 2.
        int[] targets = { 0, 3, 3, 2, 2, 2 };
        skins.skinEntityList = new List<SkinEntity>();
        for (int i = 0; i < targets.Length; i++)
        {
            SkinEntity skin = Make("Skin" + i, skinRoot).AddComponent<SkinEntity>();
            skin.panelBgColor = new Color(1, 1, 1);
            // The in-game colour shifts from blue to orange across the skins: skin 0 gets (0, 0.6,
            // 1) and skin 5 gets (1, 0.6, 0).
            skin.inGamebgColor = new Color(0.2f * i, 0.6f, 1 - 0.2f * i);
            skin.miniIcon = new Sprite { name = "icon" + i };
            skin.cloud1 = new Texture { name = "cloud" + i };
            skin.midLayerMaterial = new Material { name = "midlayer" + i };
            skin.terrain = new Texture { name = "terrain" + i };
            skin.missionType = (MissionType)i;
            skin.missionAchieveValue = targets[i];
            skin.midAssets = new SkinMidAsset { mid0 = new Sprite { name = "mid0-" + i }, mid1_a = new Sprite { name = "mid1a-" + i }, mid1_b = new Sprite { name = "mid1b-" + i } };
            skins.skinEntityList.Add(skin);
        }

        // Of the canvas panels only Menu stays active, so right after load play and skins are the
        // only buttons a click can reach.
        Transform canvas = Make("Canvas", null).transform;
        ui.menuPanel = Make("Menu", canvas);
        ui.bestScoreText = Label("BestScore", ui.menuPanel.transform);
        Button("play", ui.menuPanel.transform, game.StartGame);
        Button("skins", ui.menuPanel.transform, () => ui.showOrHideSkinPanel(true));

        ui.ingamePanel = Make("InGame", canvas);
        ui.scoreText = Label("Score", ui.ingamePanel.transform);
        ui.remainingImages = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            ui.remainingImages.Add(Picture("Shot" + i, ui.ingamePanel.transform));
        }
        ui.lockIcon = Picture("Lock", ui.ingamePanel.transform).gameObject;
        ui.commentText = Label("Comment", ui.ingamePanel.transform);
        ui.commentText.gameObject.SetActive(false);
        ui.ingamePanel.SetActive(false);

        ui.endGamePanel = Make("End", canvas);
        // Cancels the countdown before continuing the game; the Timer image is a child of this
        // button, so it is hidden along with it.
        ui.videoButton = Button("video", ui.endGamePanel.transform, () => { ui.CancelCountDown(); game.continueGame(); });
        ui.timerImage = Picture("Timer", ui.videoButton.transform);
        Button("tapcontinue", ui.endGamePanel.transform, ui.TapContinueClicked);
        ui.endGamePanel.SetActive(false);

        ui.skinPanel = Make("SkinPanel", canvas);
        game.gridParent = Make("Grid", ui.skinPanel.transform).transform;
        Button("closeskins", ui.skinPanel.transform, () => ui.showOrHideSkinPanel(false));
        for (int i = 0; i < targets.Length; i++)
        {
            // A for loop shares one i across all iterations, so each lambda captures its own copy;
            // the grid child is looked up at click time, so the grid must already hold it.
            int id = i;
            buttons["skin" + i] = (() => game.gridParent.GetChild(id).gameObject, () => game.gridParent.GetChild(id).GetComponent<SkinGridItem>().clicked());
        }
        ui.skinPanel.SetActive(false);

        rate.RateUsPanel = Make("RateUs", canvas);
        rate.androidPopUp = Make("Android", rate.RateUsPanel.transform);
        rate.androidTitle = Label("Title", rate.androidPopUp.transform);
        rate.androidBody = Label("Body", rate.androidPopUp.transform);
        // Each Android choice is a button with its own Text and calls OnRatePopUpClose with 1, -1
        // or 0; the iOS choices are plain labels with no button entry.
        rate.androidYes = Button("rateyes", rate.androidPopUp.transform, () => rate.OnRatePopUpClose(1)).AddComponent<Text>();
        rate.androidNo = Button("rateno", rate.androidPopUp.transform, () => rate.OnRatePopUpClose(-1)).AddComponent<Text>();
        rate.androidLater = Button("ratelater", rate.androidPopUp.transform, () => rate.OnRatePopUpClose(0)).AddComponent<Text>();
        rate.iosPopUp = Make("iOS", rate.RateUsPanel.transform);
        rate.iosTitle = Label("Title", rate.iosPopUp.transform);
        rate.iosBody = Label("Body", rate.iosPopUp.transform);
        rate.iosYes = Label("Yes", rate.iosPopUp.transform);
        rate.iosNo = Label("No", rate.iosPopUp.transform);
        rate.iosLater = Label("Later", rate.iosPopUp.transform);
        rate.androidPopUp.SetActive(false);
        rate.iosPopUp.SetActive(false);
        rate.RateUsPanel.SetActive(false);
        ui.successParticle = Make("Success", null).AddComponent<ParticleSystem>();

        // Prefabs: outside the scene until instantiated.
        game.indicatorPrefab = Art(new GameObject("Dot"), "dot").gameObject;
        // Made with new GameObject rather than Make, so this prefab is in no root, and its
        // children, which have a parent, are not recorded either.
        game.GridItemPrefab = new GameObject("SkinItem");
        SkinGridItem item = game.GridItemPrefab.AddComponent<SkinGridItem>();
        item.bg = Picture("Bg", game.GridItemPrefab.transform);
        item.skinMiniIcon = Picture("Icon", game.GridItemPrefab.transform);
        item.perde = Picture("Curtain", game.GridItemPrefab.transform);
        item.selectedImage = Picture("Selected", game.GridItemPrefab.transform);
        item.missionDescriptionText = Label("Mission", game.GridItemPrefab.transform);
        item.percentageText = Label("Progress", game.GridItemPrefab.transform);
        return roots.ToArray();
    }

    /// <summary>
    /// A 60-wide ground with a dip of 1 and a flag, a ball with a Rigidbody2D that the camera
    /// follows, and a small flat piece whose Testtt holds the ball's transform.
    /// </summary>
    public static GameObject[] Terrain()
    {
        roots = new List<GameObject>();
        buttons.Clear();
        GameObject camera = MainCamera(0, 0);
        GameObject ground = Make("Ground", null, 0, -5);
        // updateCollider makes the terrain rebuild its collider on every Update.
        Ground(ground, 60, 3, -1).updateCollider = true;
        Art(Make("Flag", ground.transform, 15, 0), "flag").gameObject.AddComponent<ZippyTerrain2DChild>();
        GameObject ball = Make("Ball", null, 2, 3);
        Art(ball, "ball");
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<ZippyTerrain2DRollingBall>();
        camera.AddComponent<ZippyTerrain2DCameraFollow>().target = ball.transform;
        GameObject piece = Make("Piece", null, 6, 2);
        Ground(piece, 2, 0.5f, 0).updateCollider = true;
        piece.AddComponent<Testtt>().ball = ball.transform;
        return roots.ToArray();
    }

    static GameObject MainCamera(float x, float y)
    {
        GameObject camera = Make("Main Camera", null);
        camera.tag = "MainCamera";
        // z -10 places the camera in front of the objects at z 0; an orthographic size of 5 shows
        // 10 units of height.
        camera.transform.position = new Vector3(x, y, -10);
        camera.AddComponent<Camera>().orthographicSize = 5;
        return camera;
    }

    /// <summary>A terrain with one smooth hill (or dip) whose ends are level with height.</summary>
    static ZippyTerrain2D Ground(GameObject go, float width, float height, float hill)
    {
        // Added before ZippyTerrain2D, whose Awake writes the surface points into this collider.
        go.AddComponent<EdgeCollider2D>();
        go.AddComponent<MeshRenderer>().material = new Material { name = "terrain" };
        ZippyTerrain2D terrain = go.AddComponent<ZippyTerrain2D>();
        terrain.width = width;
        terrain.height = height;
        // Samples every 0.5 units: a width of 20 gives 41 points at x 0 to 20.
        int count = (int)(width * 2) + 1;
        terrain.posX = new float[count];
        terrain.posY = new float[count];
        for (int i = 0; i < count; i++)
        {
            terrain.posX[i] = i * 0.5f;
            // Half a cosine wave: 0 at both ends and hill at the middle; for width 20 and hill
            // 1.5, point 20 sits at 1.5, and ZippyTerrain2D adds height on top.
            terrain.posY[i] = hill * (1 - MathF.Cos(2 * MathF.PI * i / (count - 1))) / 2;
        }
        terrain.holeList = new List<Hole>();
        return terrain;
    }

    static ZippyTerrain2D Tile(string name, Transform parent, float hill)
    {
        GameObject go = Make(name, parent);
        // Tiles go on layer 9; the golf ball is on layer 8.
        go.layer = 9;
        // Each tile is 20 wide and 10 high, with cups at x 8 and 15.
        ZippyTerrain2D tile = Ground(go, 20, 10, hill);
        tile.holeList.Add(MakeHole(go.transform, 8));
        tile.holeList.Add(MakeHole(go.transform, 15));
        return tile;
    }

    /// <summary>A cup 0.8 wide and 0.5 deep under the surface, its flag above.</summary>
    static Hole MakeHole(Transform tile, float x)
    {
        GameObject go = Make("Hole", tile, x, 0);
        go.AddComponent<ZippyTerrain2DChild>().positionOffset = -2;
        Hole hole = go.AddComponent<Hole>();
        // Positions are local to the hole: the upper trigger at y 2.1 sits above the inside
        // trigger at 1.6, and both sit over the cup floor at 1.5.
        hole.upperCollider = Trigger("Upper", go.transform, 2.1f, 0.8f, 1);
        hole.finishedCollider = Trigger("InHole", go.transform, 1.6f, 0.6f, 0.4f);
        // The tag goes on the inside trigger's object, not on the hole itself.
        hole.finishedCollider.tag = "InHole";
        hole.bottomCollider = Make("Bottom", go.transform);
        // An open U: down the left wall from the rim at 2, across the floor at 1.5, then up the
        // right wall.
        hole.bottomCollider.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-0.4f, 2), new Vector2(-0.4f, 1.5f), new Vector2(0.4f, 1.5f), new Vector2(0.4f, 2) };
        hole.flagGo = Art(Make("Flag", go.transform, 0, 2.8f), "flag").gameObject;
        return hole;
    }

    static GameObject Trigger(string name, Transform parent, float y, float width, float height)
    {
        // The box is centred at local (0, y) of its parent.
        BoxCollider2D box = Make(name, parent, 0, y).AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, height);
        return box.gameObject;
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // Only parentless objects are recorded; PlayerLoop.Load reaches the rest through each
        // root's children.
        if (parent == null)
        {
            roots.Add(go);
        }
        go.transform.SetParent(parent);
        // Set after parenting, so x and y are relative to the parent.
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Button(string name, Transform parent, Action onClick)
    {
        GameObject go = Make(name, parent);
        // A later button with the same name replaces the earlier entry.
        buttons[name] = (() => go, onClick);
        return go;
    }

    static SpriteRenderer Art(GameObject go, string sprite)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        // A null name leaves the renderer without a sprite.
        renderer.sprite = sprite == null ? null : new Sprite { name = sprite };
        return renderer;
    }

    static MeshRenderer Mesh(string name, Transform parent, string texture)
    {
        MeshRenderer renderer = Make(name, parent).AddComponent<MeshRenderer>();
        // The material takes the object's name, and a null texture name leaves mainTexture null.
        renderer.material = new Material { name = name, mainTexture = texture == null ? null : new Texture { name = texture } };
        return renderer;
    }

    static Text Label(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    static Image Picture(string name, Transform parent) => Make(name, parent).AddComponent<Image>();
}
