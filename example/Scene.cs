// Stands in for the Unity scene: builds the objects the scripts expect, with their inspector fields.
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Each name must match a public field of AudioManager exactly, because the fields are set by
    /// reflection below. A missing one makes GetField return null and SetValue throw.
    /// </summary>
    private static readonly string[] Clips = { "BorderBang", "CrashBang", "Coin", "Cup", "LooseSound", "Steer", "Count", "BuySound" };

    // Builds the scene under an inactive root and activates it, as loading the scene would.
    public static GameObject Load()
    {
        var root = new GameObject("Scene");
        // Every node is built under this inactive root. The whole scene is activated at once at
        // the end, after all fields are set.
        root.SetActive(false);
        // Templates live under their own inactive object outside the root. They stay inactive
        // after activation, and Program, which searches from the root, never sees them.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var store = UM_InAppPurchaseManager.instance;
        // The product ids must match the ids the scripts ask for. car_gold is the InAppId of the
        // gold car in the garage below.
        store.InAppProducts.Add(new UM_InAppProduct { id = "RemoveAds", Price = "$1.99" });
        store.InAppProducts.Add(new UM_InAppProduct { id = "car_gold", Price = "$0.99" });

        // The player starts on car_player_1, the Price 0 car, with the same 2 by 4 box and
        // Rigidbody2D as the traffic cars.
        var player = Node(root, "Player");
        player.tag = "Player";
        player.AddComponent<Player>();
        Sprite(player, "car_player_1", 1);
        Box(player, 2, 4);
        player.AddComponent<Rigidbody2D>();

        var audio = Node(root, "Audio");
        var source = audio.AddComponent<AudioSource>();
        source.clip = new AudioClip("Music", 120);
        source.playOnAwake = true;
        var audioManager = audio.AddComponent<AudioManager>();
        foreach (var clip in Clips)
        {
            typeof(AudioManager).GetField(clip).SetValue(audioManager, new AudioClip(clip, 0.5f));
        }

        var pool = Node(root, "Animations").AddComponent<AnimationPool>();
        // The three clip names must match names in the library set on the prefab below:
        // border_bang, crash_bang and tires.
        pool.BorderBangClip = "border_bang";
        pool.CrashBangClip = "crash_bang";
        pool.TiresClip = "tires";
        pool.AnimationPrefab = Node(prefabs, "Bang").AddComponent<tk2dSpriteAnimator>();
        pool.AnimationPrefab.Library = new[] { Clip("border_bang", 0.5f), Clip("crash_bang", 0.7f), Clip("tires", 0.3f) };

        // Cars are listed in this order. The gold one has no Price, is marked IsInApp and names
        // car_gold, the product added to the store above.
        Node(root, "Garage").AddComponent<Garage>().PlayerCars = new[]
        {
            new Garage.PlayerCar { Price = 0, SpriteName = "car_player_1" },
            new Garage.PlayerCar { Price = 50, SpriteName = "car_player_2" },
            new Garage.PlayerCar { Price = 150, SpriteName = "car_player_3" },
            new Garage.PlayerCar { IsInApp = true, InAppId = "car_gold", SpriteName = "car_player_gold" }
        };

        var road = Node(root, "Road");
        road.AddComponent<tk2dTiledSprite>();
        road.AddComponent<ScrollingRoad>().Roads = new[]
        {
            new ScrollingRoad.RoadDescription { SpriteName = "road_city", ObjectsNames = new[] { "house", "lamp" } },
            new ScrollingRoad.RoadDescription { SpriteName = "road_desert", ObjectsNames = new[] { "cactus", "rock" } },
            new ScrollingRoad.RoadDescription { SpriteName = "road_snow", ObjectsNames = new string[0] }
        };

        var coin = Node(prefabs, "Coin").AddComponent<Coin>();
        Sprite(coin.gameObject, "coin", 1);
        Box(coin.gameObject, 1, 1);
        Node(root, "Coins").AddComponent<CoinGenerator>().CoinPrefab = coin;

        var cars = new[] { "car_red", "car_blue", "truck" };
        var obstacles = new Obstacle[cars.Length];
        // Each name serves as both the node name and the sprite name. All three cars get the
        // Obstacle tag, the same MaxShifts and the player's box size.
        for (int i = 0; i < cars.Length; i++)
        {
            var car = Node(prefabs, cars[i]);
            car.tag = "Obstacle";
            obstacles[i] = car.AddComponent<Obstacle>();
            obstacles[i].MaxShifts = new Vector2(0.25f, 1);
            Sprite(car, cars[i], 1);
            Box(car, 2, 4);
            car.AddComponent<Rigidbody2D>();
        }
        Node(root, "Traffic").AddComponent<ObstacleGenerator>().ObstaclePrefabs = obstacles;

        Node(root, "RateMe").AddComponent<RateMeManager>();
        Node(root, "GameManager").AddComponent<GameManager>();
        BuildUI(Node(root, "UI"));

        root.SetActive(true);
        return root;
    }

    private static void BuildUI(GameObject ui)
    {
        ui.AddComponent<UI>();

        // Main starts at y -50, outside Program's screen bound of 16, and Titles below does the
        // same.
        var main = Node(ui, "Main", 0, -50);
        Button(main, "Play", ui, "PlayClick", 0, 2);
        // The button is created with no target. Once GiftizButton is added, its Target is set to
        // the Giftiz object itself, so OnClick is aimed there rather than at UI.
        var giftiz = Button(main, "Giftiz", null, "OnClick", 7, 14).gameObject;
        var giftizButton = giftiz.AddComponent<GiftizButton>();
        giftiz.GetComponent<tk2dUIItem>().Target = giftiz;
        giftizButton.NakedSpriteName = "giftiz_naked";
        giftizButton.BadgeSpriteName = "giftiz_badge";
        giftizButton.WarningSpriteName = "giftiz_warning";
        giftizButton.Sprite = Sprite(Node(giftiz, "Sprite"), "giftiz_naked", 1);
        var folded = Node(main, "FoldedButtons");
        Button(folded, "Fold", ui, "FoldClick", 0, -15);
        Button(folded, "Unfold", ui, "UnfoldClick", 0, -15);
        var extra = new[] { "Leaderboards", "Achievements", "RateMe", "Titles", "RemoveAds", "RestorePurchases" };
        for (int i = 0; i < extra.Length; i++)
        {
            // Each extra button calls its name plus Click on UI and sits 2 below the last.
            // Leaderboards is at -18 and RestorePurchases at -28, which is world y -78 under Main.
            Button(folded, extra[i], ui, extra[i] + "Click", 0, -18 - 2 * i);
        }

        var game = Node(ui, "Game");
        // The score text starts at alpha 0, so Program leaves it out until its alpha rises above
        // 0.01.
        Text(game, "Score", "0", 0, 14).color.a = 0;
        // Tutorial and PauseButton start with invisible sprites and disabled items, so neither is
        // listed as a button.
        Sprite(Button(game, "Tutorial", ui, "TutorialClick", 0, -8).gameObject, "tutorial", 0).GetComponent<tk2dUIItem>().enabled = false;
        Sprite(Button(game, "PauseButton", ui, "PauseClick", 8, 14).gameObject, "pause", 0).GetComponent<tk2dUIItem>().enabled = false;
        var pause = Node(game, "Pause");
        Button(pause, "Resume", ui, "UnpauseClick", 0, 0);
        // The pause panel starts inactive, so Resume is not listed and Game/Pause is not on
        // screen.
        pause.SetActive(false);
        var coinPanel = Node(game, "CoinPanel", -14, 12);
        coinPanel.AddComponent<GameCoinPanel>();
        Text(coinPanel, "Coins", "0", 0, 0);

        var gameOver = Node(ui, "GameOver");
        gameOver.AddComponent<Animator>();
        var board = Node(gameOver, "ScoreBoard");
        Sprite(Node(board, "Cup", 0, 10), "icon_bronze", 1);
        Text(board, "ScoreText", "SCORE", 0, 8);
        Text(board, "ScoreRecordText", "NEW RECORD", 0, 8);
        Text(board, "Score", "0", 0, 6);
        Text(board, "Best", "0", 0, 4);
        Text(board, "Coins", "0", 0, 2);
        // This is a second Coins text, at GameOver/CoinsAnchor/CoinPanel/Coins. It is separate
        // from the one in Game/CoinPanel, and its panel has no GameCoinPanel.
        Text(Node(Node(gameOver, "CoinsAnchor", 6, 14), "CoinPanel"), "Coins", "0", 0, 0);
        Button(gameOver, "Exit", ui, "ExitClick", -8, 14);
        Button(gameOver, "Share", ui, "ShareClick", -6, -14);
        Button(gameOver, "Twitter", ui, "TwitterShareClick", -2, -14);
        Button(gameOver, "Facebook", ui, "FacebookShareClick", 2, -14);
        Button(gameOver, "Leaderboards", ui, "LeaderboardsClick", 6, -14);

        var selection = Node(gameOver, "VehicleSelection", 0, -5);
        var vehicles = selection.AddComponent<VehicleSelection>();
        Sprite(Node(selection, "Car"), "car_player_1", 1);
        Button(selection, "Next", selection, "NextCar", 6, 0);
        Button(selection, "Previous", selection, "PreviousCar", -6, 0);
        // Replay, Buy and BuyInApp share one spot below the preview car. Replay calls UI, while
        // the arrows and buying buttons call methods on the selection object.
        vehicles.ReplayButton = Button(selection, "Replay", ui, "ReplayClick", 0, -5);
        vehicles.BuyButton = Button(selection, "Buy", selection, "BuyCar", 0, -5);
        // Buy carries its own text mesh and two child nodes for its enabled and disabled look.
        vehicles.BuyButton.gameObject.AddComponent<tk2dTextMesh>();
        Node(vehicles.BuyButton.gameObject, "ButtonGraphicEnabled");
        Node(vehicles.BuyButton.gameObject, "ButtonGraphicDisabled");
        vehicles.BuyInAppButton = Button(selection, "BuyInApp", selection, "BuyInApp", 0, -5);
        vehicles.BuyInAppButton.gameObject.AddComponent<tk2dSlicedSprite>().dimensions = new Vector2(48, 16);
        var price = Node(vehicles.BuyInAppButton.gameObject, "Price");
        // Price is a Unity TextMesh with a renderer whose material has a texture, plus
        // PixelateFont. Program prints such texts without a position check.
        price.AddComponent<TextMesh>();
        price.AddComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture() };
        price.AddComponent<PixelateFont>();

        var titles = Node(ui, "Titles", 0, -50);
        titles.AddComponent<Titles>();
        Button(titles, "Track", titles, "TrackClick", 0, 4);
        Button(titles, "Author", titles, "AuthorClick", 0, 2);
        Button(titles, "License", titles, "LicenseClick", 0, 0);
        Button(titles, "Back", ui, "TitlesBackClick", 0, -10);

        Sprite(Node(ui, "WhiteSplash"), "white", 0);
        // The white splash starts clear and the black one opaque. Program reports the screen as
        // black until the black splash's alpha drops to one half or less.
        Sprite(Node(ui, "BlackSplash"), "black", 1);
    }

    private static GameObject Node(GameObject parent, string name, float x = 0, float y = 0)
    {
        var node = new GameObject(name);
        node.transform.parent = parent.transform;
        node.transform.localPosition = new Vector3(x, y);
        return node;
    }

    private static tk2dSprite Sprite(GameObject node, string name, float alpha)
    {
        var sprite = node.AddComponent<tk2dSprite>();
        sprite.SetSprite(name);
        sprite.color.a = alpha;
        return sprite;
    }

    private static tk2dTextMesh Text(GameObject parent, string name, string text, float x, float y)
    {
        var mesh = Node(parent, name, x, y).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    private static tk2dUIItem Button(GameObject parent, string name, GameObject target, string method, float x, float y)
    {
        var item = Node(parent, name, x, y).AddComponent<tk2dUIItem>();
        item.Target = target;
        item.Method = method;
        return item;
    }

    private static void Box(GameObject node, float width, float height)
    {
        node.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    private static tk2dSpriteAnimationClip Clip(string name, float length)
    {
        return new tk2dSpriteAnimationClip { name = name, length = length };
    }
}
