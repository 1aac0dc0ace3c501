// The host's part: builds the scenes "menu", "loading" and "game" from the game's scripts, as the
// Unity editor would hold them. Art (models, fish, islands, horses, popups) is blank placeholder
// objects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each scene builder starts with Clear, so Panels and Holds describe only the scene last built.
/// Objects are created with their names, parents and references set the way the game's scripts
/// expect them.
/// </summary>
public static class Scenes
{
    /// <summary>The popups and panels of the scene last built, for `show`.</summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();

    /// <summary>Press and release handlers of the scene's hold buttons, for `down` and `up`.</summary>
    public static readonly Dictionary<string, (UnityAction down, UnityAction up)> Holds = new Dictionary<string, (UnityAction, UnityAction)>();

    /// <summary>
    /// These names are the ones loaded elsewhere: "menu" by Host.Start, and "menu" and "game" by
    /// the Home and Restart buttons.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("menu", Menu);
        SceneManager.AddScene("loading", Loading);
        SceneManager.AddScene("game", Game);
    }

    /// <summary>
    /// The position is set after parenting, so it is relative to the parent. A null parent leaves
    /// the object at the root, and the default position is the origin.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// A RectTransform is given at creation, and no position is set.
    /// </summary>
    static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>
    /// The text is empty by default. Show skips empty texts, so such a label is only listed once a
    /// script writes to it.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(UI(name, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// The Image is added before the Button, and the button gets exactly one click listener.
    /// </summary>
    static Button AddButton(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = UI(name, parent);
        Add<Image>(go);
        Button button = Add<Button>(go);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The optional label is made first, named after the panel plus "Text", and the active state is
    /// set afterwards. Every panel goes into Panels, so Show lists it under "shown" while it is
    /// active in the hierarchy.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active, string text = null)
    {
        GameObject go = UI(name, parent);
        if (text != null)
            Label(name + "Text", go.transform, text);
        go.SetActive(active);
        Panels.Add(go);
        return go;
    }

    /// <summary>
    /// Names are suffixed from zero. For example, Models("RodModel", 8, parent) gives RodModel0 to
    /// RodModel7.
    /// </summary>
    static GameObject[] Models(string name, int count, Transform parent) =>
        Enumerable.Range(0, count).Select(i => Obj(name + i, parent)).ToArray();

    static void Clear()
    {
        Panels.Clear();
        Holds.Clear();
    }

    static void Menu()
    {
        Clear();
        Add<PlayerData>(Obj("PlayerData"));
        FishData fishData = Add<FishData>(Obj("FishData"));
        // The prefabs sit under an inactive parent, so none of them is active in the hierarchy.
        // That keeps them out of Find, Call and Show.
        GameObject prefabs = Obj("FishPrefabs", fishData.transform);
        prefabs.SetActive(false);
        // One object is made per fish, named after it and in the order of Fishes, so an index into
        // fishesPrefabs is the same fish id.
        fishData.fishesPrefabs = fishData.Fishes.Select(f => Obj(f.name, prefabs.transform)).ToArray();

        GameObject camera = Obj("MenuCamera");
        // The MainCamera tag is what makes this Camera.main, whose position Show prints.
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        // The menu camera goes round the path's default closed curve, 10 by 10 around a point 3 up.
        Add<ZalnoRix.CameraPathAnimator>(Obj("CameraPath", null, new Vector3(0, 3, 0))).ControlledGameObject = camera;

        Transform canvas = UI("Canvas", null).transform;
        MenuController menu = Add<MenuController>(Obj("MenuController"));
        Transform models = Obj("Models").transform;
        menu.rodModels = Models("RodModel", 8, models);
        menu.bobberModels = Models("BobberModel", 3, models);
        menu.lineModels = Models("LineModel", 4, models);
        menu.hookModels = Models("HookModel", 4, models);

        Transform missions = UI("Missions", canvas).transform;
        // Each Select call gets its own i, so every listener keeps its own index. Mission1 calls
        // OnMissionButtonClick(0) and shows the label "1".
        menu.MissionButtons = Enumerable.Range(0, 30).Select(i =>
        {
            Button mission = AddButton("Mission" + (i + 1), missions, () => menu.OnMissionButtonClick(i));
            Add<Image>(UI("Lock", mission.transform));
            Label("Number", mission.transform, (i + 1).ToString());
            return mission;
        }).ToArray();
        AddButton("FreeFishing", canvas, menu.StartFreeFishing);
        menu.EarnButtons = new[] { AddButton("Earn", canvas, menu.OnEarnButtonClick) };

        // The shop starts hidden, and the Shop button shows it. Home hides it before calling
        // shop.OnHomeButtonClick.
        GameObject shopPanel = Panel("ShopPanel", canvas, false);
        Transform panel = shopPanel.transform;
        Shop shop = Add<Shop>(shopPanel);
        TableStatistic table = Add<TableStatistic>(shopPanel);
        menu.shop = shop;
        AddButton("Shop", canvas, () => shopPanel.SetActive(true));
        AddButton("Home", panel, () =>
        {
            shopPanel.SetActive(false);
            shop.OnHomeButtonClick();
        });
        // The category index is what the listeners pass: Rods gives 0 and Hooks gives 5.
        string[] categories = { "Rods", "Bobbers", "Reels", "Lines", "Baits", "Hooks" };
        AddButton("Switch", panel, menu.OnSwitchButtonClick);
        menu.shopItemButtons = categories.Select((c, i) => AddButton(c, panel, () => menu.OnShopItemButtonClick(i))).ToArray();
        shop.buyButton = AddButton("Buy", panel, shop.OnBuyButtonClick);
        shop.coinInBuyButton = UI("Coin", shop.buyButton.transform);
        Add<Image>(shop.coinInBuyButton);
        // The arrows step through items by minus one and plus one.
        shop.leftButton = AddButton("Left", panel, () => shop.OnArrowButtonDown(-1));
        shop.rightButton = AddButton("Right", panel, () => shop.OnArrowButtonDown(1));
        shop.costText = Label("Cost", panel);
        shop.goldText = Label("Gold", panel);
        shop.param1Text = Label("Level", panel);
        shop.itemNameText = Label("ItemName", panel);
        // LockItem starts hidden and Statistic starts shown. Both sit inside the hidden shop
        // panel, so neither is active until the shop opens.
        shop.LockItem = Panel("LockItem", panel, false);
        shop.Statistic = Panel("Statistic", panel, true);
        // There are ten chance labels and ten weight labels, matching the ten fish in FishData.
        table.ChancesText = Enumerable.Range(1, 10).Select(i => Label("Chance" + i, shop.Statistic.transform)).ToArray();
        table.WeightsText = Enumerable.Range(1, 10).Select(i => Label("Weight" + i, shop.Statistic.transform)).ToArray();
    }

    static void Loading()
    {
        Clear();
        Loading loading = Add<Loading>(Obj("Loading"));
        // The slider sits on its own root canvas, and Show prints its value to two decimals.
        loading.loadingSlider = Add<Slider>(UI("LoadingSlider", UI("Canvas", null).transform));
    }

    static void Game()
    {
        Clear();
        Transform canvas = UI("Canvas", null).transform;
        GameController game = Add<GameController>(Obj("GameController"));
        // The five names match the five rows that Table builds, and there are four place rewards.
        game.playerNames = new[] { "You", "Bob", "Alice", "Mike", "Kate" };
        game.defaultRewardsFromPlaces = new[] { 500, 300, 150, 50 };

        // The water: a Water-layer box whose top lies 1 below the player's feet.
        GameObject water = Obj("Water", null, new Vector3(0, -1.5f, 0));
        // The layer comes from the same name that BobbersController checks when the bobber touches
        // water.
        water.layer = LayerMask.NameToLayer("Water");
        Add<BoxCollider>(water).size = new Vector3(200, 1, 200);
        // Fish spots just above the water: a bream ahead, a roach to the right and a pike, too
        // big for the first rod, to the left.
        (int fish, Vector3 position)[] spots = { (2, new Vector3(0, -0.9f, 10)), (1, new Vector3(7.8f, -0.9f, 4.5f)), (5, new Vector3(-7.8f, -0.9f, 4.5f)) };
        foreach (var (fish, position) in spots)
        {
            GameObject spot = Obj("FishSpot" + fish, null, position);
            spot.layer = water.layer;
            // The spot is 0.2 high and centred at -0.9, so it spans -1.0 to -0.8. Its bottom rests
            // on the water's top at -1.
            Add<BoxCollider>(spot).size = new Vector3(4, 0.2f, 4);
            Add<FishSpot>(spot).fishId = fish;
        }

        // The player looks down at the water ahead, which its camera's raycast marks.
        GameObject player = Obj("Player");
        // One assignment both stores the controller on the game and keeps it in pc.
        PlayerController pc = game.player = Add<PlayerController>(player);
        Add<FPSController>(player);
        pc.anim = Add<Animator>(player);
        pc.FishingLine = Add<LineRenderer>(Obj("FishingLine", player.transform));
        // The camera sits 1.6 above the player and is tilted 15 degrees down.
        GameObject camera = Obj("Main Camera", player.transform, new Vector3(0, 1.6f, 0));
        camera.tag = "MainCamera";
        camera.transform.localRotation = Quaternion.Euler(15, 0, 0);
        Add<Camera>(camera);
        pc.MarkerTransform = Obj("Marker").transform;
        // The marker is a root object. Adding it to Panels lets Show list it under "shown" while
        // it is active.
        Panels.Add(pc.MarkerTransform.gameObject);
        game.rodPlace = Obj("RodPlace", player.transform, new Vector3(0.3f, 1.2f, 0.5f)).transform;
        pc.RodPlaceGO = Obj("RodStand", player.transform);
        pc.RodPlaceGO.SetActive(false);
        pc.flowDirectionTransform = Obj("FlowDirection", player.transform).transform;
        // Turned 90 degrees about Y, so the flow direction points along the player's right.
        pc.flowDirectionTransform.localRotation = Quaternion.Euler(0, 90, 0);

        // The eight rods wait 10 below the origin, one per rod model and per row of the rod chance
        // table. Each rod has a kinematic LineAnchor 1 up and 0.5 ahead.
        Transform rods = Obj("Rods", null, new Vector3(0, -10, 0)).transform;
        game.rods = Enumerable.Range(0, 8).Select(i =>
        {
            GameObject rod = Obj("Rod" + i, rods);
            Add<Rigidbody>(Obj("LineAnchor", rod.transform, new Vector3(0, 1, 0.5f))).isKinematic = true;
            return rod;
        }).ToArray();
        Transform bobbers = Obj("Bobbers", null, new Vector3(0, -10, 0)).transform;
        // Three bobbers match the three bobber models. Their splash and ripple systems are root
        // objects, moved into place when they emit.
        game.bobbers = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject bobber = Obj("Bobber" + i, bobbers);
            Add<Rigidbody>(bobber).isKinematic = true;
            BobbersController bc = Add<BobbersController>(bobber);
            bc.distanceText = Add<TextMesh>(Obj("DistanceText", bobber.transform, new Vector3(0, 0.1f, 0)));
            bc.splash = Add<ParticleSystem>(Obj("Splash" + i));
            bc.ripples = Add<ParticleSystem>(Obj("Ripples" + i));
            return bobber;
        }).ToArray();
        // Bobber 1 is the one PlayerData selects; bobbers cannot be bought.
        pc.bobberController = game.bobbers[1].GetComponent<BobbersController>();

        GameMenuController menu = game.gameMenu = Add<GameMenuController>(Obj("GameMenu"));
        menu.GameUI = Panel("GameUI", canvas, true);
        Transform ui = menu.GameUI.transform;
        // GameUI is the only object listed to be deactivated at the end.
        menu.DeactiveOnEndGameObjects = new[] { menu.GameUI };
        Button fishing = AddButton("FishingButton", ui, game.OnFishingButtonClick);
        menu.fishingButtonText = Label("FishingButtonText", fishing.transform, "Start");
        // The key equals the button's object name, which Press needs in order to find both the
        // object and its handlers.
        Holds["FishingButton"] = (game.OnFishingButtonDown, game.OnFishingButtonUp);
        AddButton("Pause", ui, menu.OnPauseButtonClick);
        menu.rotator = (RectTransform)UI("Rotator", ui).transform;
        menu.tensionSlider = Add<Slider>(UI("TensionSlider", ui));
        menu.tensionFillZoneImage = Add<Image>(UI("TensionFill", menu.tensionSlider.transform));
        string[] popups = { "Nothing to catch here", "Fish caught!", "The fish got away", "The line broke", "The hook broke",
            "Strike!", "Perfect throw!", "Excellent!", "Wrong swipe!" };
        // Popups are named by index in the order above, so Popup1 is "Fish caught!" and Popup8 is
        // "Wrong swipe!".
        menu.poppupTextGOs = popups.Select((p, i) => Panel("Popup" + i, canvas, false, p)).ToArray();

        menu.PauseUI = Panel("PauseUI", canvas, false);
        // Resume calls the same handler as Pause.
        AddButton("Resume", menu.PauseUI.transform, menu.OnPauseButtonClick);
        // Both PauseUI and EndGameUI have Home and Restart buttons. Find takes the first active
        // one, so these buttons can only be clicked while their panel is shown.
        AddButton("Home", menu.PauseUI.transform, () => menu.LoadScene("menu"));
        AddButton("Restart", menu.PauseUI.transform, () => menu.LoadScene("game"));
        menu.EndGameUI = Panel("EndGameUI", canvas, false);
        Transform end = menu.EndGameUI.transform;
        menu.PlaceText = Label("Place", end);
        menu.RewardText = Label("Reward", end);
        menu.NextLevelButtonGO = AddButton("NextLevel", end, menu.OnNextLevelButtonClick).gameObject;
        // The next-level button starts hidden, inside an end panel that is itself hidden.
        menu.NextLevelButtonGO.SetActive(false);
        AddButton("Home", end, () => menu.LoadScene("menu"));
        AddButton("Restart", end, () => menu.LoadScene("game"));

        Swipes swipes = menu.swipes = Add<Swipes>(UI("Swipes", ui));
        // The three swipe panels are made active, under the Swipes object.
        swipes.swipes = new[] { "SwipeLeft", "SwipeRight", "SwipeUp" }.Select(s => Panel(s, swipes.transform, true)).ToArray();

        game.playerTableCompetition = Table("CompetitionTable", ui);
        game.playerTableFree = Table("FreeTable", ui);
        menu.PlayerTableForCompetition = game.playerTableCompetition.gameObject;
        menu.PlayerTableForFreeFishing = game.playerTableFree.gameObject;

        game.timer = Add<Timer>(UI("Timer", ui));
        game.timer.timerText = Label("TimerText", game.timer.transform);
        game.bots = Add<BotController>(Obj("Bots"));
        game.touchs = Add<TouchController>(Obj("Touch"));

        game.fishInfo = Add<FishInfoController>(UI("FishInfo", ui));
        game.fishInfo.infoPanel = Panel("FishInfoPanel", game.fishInfo.transform, false);
        game.fishInfo.fishNameText = Label("FishName", game.fishInfo.infoPanel.transform);
        game.fishInfo.fishWeightText = Label("FishWeight", game.fishInfo.infoPanel.transform);

        game.arrows = Add<ArrowController>(UI("Arrows", ui));
        game.arrows.spawnArrow = Panel("SpawnArrow", game.arrows.transform, true);

        // The casting slider sweeps along its "SliderMove" animation toward a target.
        StartFishingSliderController casting = game.startFishingSlider = Add<StartFishingSliderController>(UI("Casting", ui));
        casting.anim = Add<Animation>(casting.gameObject);
        // The slider is added to a hidden panel, so it only shows once that panel is activated.
        casting.slider = Add<Slider>(Panel("CastingSlider", casting.transform, false));
        casting.targetImage = Add<Image>(UI("CastingTarget", casting.slider.transform));
        ((RectTransform)casting.targetImage.transform).anchoredPosition = new Vector2(0, 40);

        // The timing slides: nine zones, the two at the ends fading out with a gradient.
        SliderController slides = game.slides = Add<SliderController>(UI("Slides", ui));
        slides.SlidesGO = Panel("SlidesPanel", slides.transform, true);
        slides.zoneContainer = UI("Zones", slides.SlidesGO.transform).transform;
        // Zone1 and Zone9 get the left-to-right gradient. Show reports every zone's end colours
        // because all nine are under "Zones".
        for (int i = 1; i <= 9; i++)
        {
            GameObject zone = UI("Zone" + i, slides.zoneContainer);
            Add<Image>(zone);
            if (i == 1 || i == 9)
                Add<GradientLeftRight>(zone);
        }
        slides.slider = Add<Slider>(UI("SlidesSlider", slides.SlidesGO.transform));
        slides.cathButtonGO = AddButton("CatchButton", slides.SlidesGO.transform, slides.OnCatchButtonClick).gameObject;
        slides.slidesInfoTextGO = Label("SlidesInfoText", slides.SlidesGO.transform).gameObject;

        TimeScaleController timeScale = Add<TimeScaleController>(Obj("TimeScale"));
        timeScale.slowMotionScreenEffectGO = Panel("SlowMotionEffect", canvas, false);

        Tutorial tutorial = Add<Tutorial>(Obj("Tutorial"));
        // One assignment gives both the menu and the tutorial the same panel.
        menu.TutorialUI = tutorial.TutorialPanel = Panel("TutorialPanel", canvas, false);
        string[] pages = { "Drag to aim at the water", "Tap Start, then tap again on the target to cast",
            "Hold to reel, release to ease the line; swipe as shown" };
        // Pages start hidden, named from one: TutorialPage1 to TutorialPage3.
        tutorial.tutorials = pages.Select((p, i) => Panel("TutorialPage" + (i + 1), tutorial.TutorialPanel.transform, false, p)).ToArray();
        AddButton("TutorialNext", tutorial.TutorialPanel.transform, tutorial.OnCloseButtonClick);

        Add<AudioController>(Obj("Audio"));

        RandomizeIslands islands = Add<RandomizeIslands>(Obj("Islands"));
        // The islands are placed at z 80 and spaced 30 apart in x: Island1 at -30 and Island4 at
        // 60.
        islands.islands = Enumerable.Range(1, 4).Select(i => Obj("Island" + i, islands.transform, new Vector3(-60 + 30 * i, 0, 80)).transform).ToArray();
        RandomHorseActivate horses = Add<RandomHorseActivate>(Obj("Horses"));
        // The horses' random is set to one half.
        horses.random = 0.5f;
        horses.Objects = Models("Horse", 3, horses.transform);

        ChangeVision vision = Add<ChangeVision>(Obj("Vision"));
        vision.NormalObjs = new[] { Panel("NormalVision", canvas, true) };
        vision.OldObjs = new[] { Panel("OldVision", canvas, false) };
        AddButton("VisionButton", ui, vision.Change);
    }

    /// <summary>A table of five rows, each with a name and a weight text.</summary>
    static PlayerTableController Table(string name, Transform parent)
    {
        GameObject table = UI(name, parent);
        PlayerTableController controller = Add<PlayerTableController>(table);
        controller.playerRows = Enumerable.Range(1, 5).Select(i =>
        {
            GameObject row = UI(name + "Row" + i, table.transform);
            Label(name + "Name" + i, row.transform);
            Label(name + "Weight" + i, row.transform);
            return row;
        }).ToArray();
        return controller;
    }
}
