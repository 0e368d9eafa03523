/*
 * Builds each scene's objects in code, registers one builder per scene name with the Engine, and
 * then loads the first scene. Every builder follows the same order: it creates roots inactive
 * through Root, hangs children and components under them with the helpers, and sets the scripts'
 * fields. Only then does it call Activate, so scripts wake with their references already in place.
 * Prefabs are created inactive and kept across loads. Sprites are shared per name through a cache
 * that lasts for the whole process. Fill copies a JSON object onto public fields by reflection and
 * turns sprite names into those cached placeholders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene builders: each creates the objects that its scene file would hold, inactive, sets the
/// fields that the scripts read, then activates them. The game's data comes from Database.json.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The cache is keyed by art name and never cleared. The same name returns the same Sprite
    /// across scene loads and across later calls to Start.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>A fresh engine with every scene registered, then the first scene loaded.</summary>
    public static void Start(int? seed, string firstScene = "Init")
    {
        Engine.Reset();
        if (seed.HasValue)
        {
            // Seeding happens before any builder runs, so the first scene's random choices already
            // follow the seed.
            UnityEngine.Random.InitState(seed.Value);
        }
        Register("Init", BuildInit);
        Register("Main", BuildMain);
        Register("Game", BuildGame);
        Register("Benchmark03", BuildBenchmark);
        // Any of the four registered names can be loaded first, e.g. Game to skip the menus.
        Engine.LoadScene(firstScene);
    }

    static void Register(string scene, Action build)
    {
        // Each builder is wrapped to print the scene name and Time.time with two decimals in the
        // invariant culture, e.g. "scene Main at 3.50 s". Registering a name again replaces its
        // builder.
        Engine.SceneBuilders[scene] = () =>
        {
            Console.WriteLine("scene " + scene + " at " + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s");
            build();
        };
    }

    /// <summary>A blank placeholder sprite with the art's name.</summary>
    public static Sprite Placeholder(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            // The name lives on the 1 by 1 texture. Only the first request for a name creates a
            // sprite; later requests reuse it.
            sprite = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
            sprites[name] = sprite;
        }
        return sprite;
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        // The root starts inactive so that no script under it runs before the builder's Activate.
        go.SetActive(false);
        return go;
    }

    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false and then localPosition, x and y are offsets from the
        // parent. A child is active by default but does nothing while its root is still inactive.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        Text label = Child(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static TextMeshProUGUI TmpLabel(string name, GameObject parent, float x = 0, float y = 0)
    {
        return Child(name, parent, x, y).AddComponent<TextMeshProUGUI>();
    }

    static Image Picture(string name, GameObject parent, string sprite, float x = 0, float y = 0)
    {
        Image image = Child(name, parent, x, y).AddComponent<Image>();
        // A null sprite name leaves the Image without a sprite, and Describe then prints no
        // bracketed name for it.
        image.sprite = sprite == null ? null : Placeholder(sprite);
        return image;
    }

    static ButtonScriptManage Button(string name, GameObject parent, SelectedFunction function, float x, float y, string label)
    {
        GameObject go = Child(name, parent, x, y);
        go.AddComponent<Button>();
        // The label is the button's first child. BuildMain reaches a stage button's Text through
        // GetChild(0), so nothing may be added to the button before it.
        Label("Label", go, label);
        ButtonScriptManage button = go.AddComponent<ButtonScriptManage>();
        button.selectedFunction = function;
        return button;
    }

    static Animator Animated(GameObject go, float eventTime = 0, string eventFunction = null)
    {
        Animator animator = go.AddComponent<Animator>();
        if (eventFunction != null)
        {
            // Only objects given a function name get an event, with its time in seconds. Examples
            // are StartPanel's StartGame at 3 s and GameOverPanel's UpdateGameOverInfo at 1 s.
            animator.events.Add(new AnimationEvent { time = eventTime, functionName = eventFunction });
        }
        return animator;
    }

    static void Activate(params GameObject[] roots)
    {
        foreach (GameObject go in roots)
        {
            // Roots are activated in argument order, so the order of the arguments decides which
            // scripts wake first.
            go.SetActive(true);
        }
    }

    /// <summary>Sets each field named in the JSON object, as the inspector would; sprites by name.</summary>
    public static void Fill(object target, string json)
    {
        // IncludeFields lets nested values, such as items inside lists, be filled through their
        // public fields, not only their properties. The converter turns each Sprite value from a
        // name string into a placeholder.
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        options.Converters.Add(new SpriteConverter());
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            foreach (JsonProperty property in document.RootElement.EnumerateObject())
            {
                // Each top-level key must name a public field of the target's type, matched
                // case-sensitively. The value is deserialized to that field's type and replaces
                // the field whole.
                FieldInfo field = target.GetType().GetField(property.Name);
                field.SetValue(target, property.Value.Deserialize(field.FieldType, options));
            }
        }
    }

    class SpriteConverter : JsonConverter<Sprite>
    {
        public override Sprite Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Two entries that name the same art get the same cached Sprite.
            return Placeholder(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, Sprite value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.name);
        }
    }

    // Prefabs are assets, not scene objects: inactive, and kept across loads.
    static GameObject Prefab(string name)
    {
        GameObject go = Root(name);
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    static ObjectPoolItem PoolItem(string name, int amount, GameObject prefab)
    {
        return new ObjectPoolItem { objName = name, amountToPool = amount, objectToPool = prefab };
    }

    static GameObject FoodPrefab()
    {
        GameObject food = Prefab("Food");
        food.layer = 9;
        food.tag = "Food";
        MeatController meat = food.AddComponent<MeatController>();
        // The controller's references point at components and children created right here. The
        // four Pictures are children in the order Back, Front, SpoiledMask and SpoiledEffect, with
        // no sprite yet.
        meat.canvasGroup = food.AddComponent<CanvasGroup>();
        meat.meatAnim = Animated(food);
        food.AddComponent<Collider2D>();
        meat.meatBackSprite = Picture("Back", food, null);
        meat.meatFontSprite = Picture("Front", food, null);
        meat.meatSpoiledEffectMask = Picture("SpoiledMask", food, null);
        meat.meatSpoiledEffect = Picture("SpoiledEffect", food, null);
        return food;
    }

    static GameObject FlyPrefab()
    {
        GameObject fly = Prefab("Fly");
        FlyController controller = fly.AddComponent<FlyController>();
        controller.flyAnim = Animated(fly);
        controller.flyLifeTime = -999;
        controller._speed = 300;
        // The startrandomY range reaches ±700, past the half height of 540 that Describe uses. The
        // randomY range of ±350 stays within it.
        controller.startrandomX = new Vector2(-900, 900);
        controller.startrandomY = new Vector2(-700, 700);
        controller.randomX = new Vector2(-700, 700);
        controller.randomY = new Vector2(-350, 350);
        controller.RotateSpeed = 3;
        controller.Radius = 2;
        Picture("Body", fly, "Fly");
        fly.AddComponent<EffectParticleController>().selectedEffect = SelectedEffect.Fly;
        return fly;
    }

    static GameObject EffectPrefab(string name, SelectedEffect effect)
    {
        GameObject go = Prefab(name);
        // The Particles child uses the prefab's own name as its sprite name, e.g. SmokeEffect.
        Picture("Particles", go, name);
        go.AddComponent<EffectParticleController>().selectedEffect = effect;
        return go;
    }

    static void BuildInit()
    {
        GameObject sceneManager = Root("SceneManager");
        sceneManager.tag = "SceneManager";
        sceneManager.AddComponent<SceneManage>().currentSceneName = "Init";
        // App42 and Facebook come before Database, so the online score is known when progress loads.
        GameObject app42 = Root("App42Manager");
        app42.AddComponent<App42Manager>();
        GameObject facebook = Root("FacebookManager");
        facebook.AddComponent<FacebookManager>();
        GameObject database = Root("Database");
        // Database.json is read from the folder of the running program, not from the working
        // directory, and all of its keys are applied to the Database component through Fill.
        Fill(database.AddComponent<Database>(), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database.json")));
        GameObject score = Root("ScoreManager");
        score.AddComponent<ScoreManager>();
        GameObject ui = Root("UIManager");
        UIManager uiManager = ui.AddComponent<UIManager>();
        uiManager.scorePlus50Color = new Color32(255, 200, 0, 255);
        uiManager.scorePlus25Color = new Color32(80, 200, 80, 255);
        uiManager.scoreZeroColor = new Color32(255, 255, 255, 255);
        uiManager.scoreMinus25Color = new Color32(255, 140, 0, 255);
        uiManager.scoreMinus50Color = new Color32(220, 30, 30, 255);
        GameObject pooler = Root("ObjectPooler");
        GameObject smoke = EffectPrefab("SmokeEffect", SelectedEffect.Smoke);
        // Only the smoke prefab gets a timed disable, after 1 second.
        smoke.AddComponent<DisableByTime>().disabledTime = 1f;
        // The prefabs are built while this list is constructed. Prefab marks each one
        // DontDestroyOnLoad, so the templates outlive this scene.
        pooler.AddComponent<ObjectPooler>().itemsToPool = new List<ObjectPoolItem>
        {
            PoolItem("Food", 16, FoodPrefab()),
            PoolItem("Fly", 6, FlyPrefab()),
            PoolItem("SmokeEffect", 12, smoke),
            PoolItem("TrailEffect", 1, EffectPrefab("TrailEffect", SelectedEffect.Trail))
        };
        GameObject frameRate = Root("TargetGameframerate");
        frameRate.AddComponent<TargetGameframerate>();
        GameObject ads = Root("UnityAds");
        ads.AddComponent<UnityAdsScript>();
        UnityAdsPlacement placement = ads.AddComponent<UnityAdsPlacement>();
        placement.placementId = "video";
        placement.placementId2 = "rewardedVideo";
        // The prefabs are not passed here, so they stay inactive. Only these nine roots wake.
        Activate(sceneManager, app42, facebook, database, score, ui, pooler, frameRate, ads);
    }

    static void BuildMain()
    {
        GameObject canvas = Root("Canvas");
        Picture("Background", canvas, "MainBackground");

        // Panels placed at offsets such as 1000,2000 or 2000,0 lie outside the screen bounds used
        // in Commands. Show and the change report therefore leave them and their children out
        // until they are moved inside.
        GameObject loading = Child("LoadingPanel", canvas, 1000, 2000);
        loading.AddComponent<Image>().sprite = Placeholder("Loading");
        Animated(loading);
        GameObject clickBlock = Child("ClickBlock", canvas, 2000, 2000);
        clickBlock.AddComponent<Image>();

        // The title screen, then the mode select that it opens.
        GameObject title = Child("TitlePanel", canvas);
        // The mode select starts 1200 below the centre, off screen, and StartButton's targetObj
        // points at it.
        GameObject menuPanel = Child("MenuPanel", canvas, 0, -1200);
        Animated(menuPanel);
        ButtonScriptManage start = Button("StartButton", title, SelectedFunction.StartMenu, 0, -300, "Start");
        start.targetObj = menuPanel;
        start.isHideThisObj = true;

        GameObject stageSelect = Child("StageSelect", menuPanel, 2000, 0);
        // The two mode buttons sit at x -300 + 600 * i: -300 for Stages and 300 for Free play.
        // Their passValueID is "0" or "1".
        for (int i = 0; i < 2; i++)
        {
            ButtonScriptManage mode = Button("ModeButton" + i, menuPanel, SelectedFunction.ShowStageSelect, -300 + 600 * i, 0, i == 0 ? "Stages" : "Free play");
            mode.passValueID = i.ToString();
            mode.targetObj = stageSelect;
            mode.targetObjPos = Vector3.zero;
        }
        ModeSelectControl picker = stageSelect.AddComponent<ModeSelectControl>();
        picker.stageSelectAnim = Animated(stageSelect);
        picker.clickBlockBG = clickBlock;
        // The three arrays are sized 5 and filled at the same index in the loop, so StageButton i,
        // its label and its Lock share index i.
        picker.stageSelectText = new Text[5];
        picker.stageSelectButtonObj = new ButtonScriptManage[5];
        picker.stageSelectLockObj = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // The stage buttons stack down from y 240 in steps of 120: 240, 120, 0, -120, -240.
            // Their label starts empty, to be written through stageSelectText.
            ButtonScriptManage stage = Button("StageButton" + i, stageSelect, SelectedFunction.GoToSceneWithLoading, 0, 240 - 120 * i, "");
            stage.sceneName = "Game";
            stage.targetObj = loading;
            stage.targetObjPos = Vector3.zero;
            stage.animateTrigger = "Loading";
            picker.stageSelectButtonObj[i] = stage;
            picker.stageSelectText[i] = stage.transform.GetChild(0).GetComponent<Text>();
            // The Lock picture becomes the button's second child, after the label.
            picker.stageSelectLockObj[i] = Picture("Lock", stage.gameObject, "Lock").gameObject;
        }
        ButtonScriptManage stageBack = Button("StageBackButton", stageSelect, SelectedFunction.PanelManage, -800, 400, "Back");
        stageBack.moveTargetObj = true;
        stageBack.targetObj = stageSelect;
        // Back moves StageSelect to x 2000, its starting offset.
        stageBack.targetObjPos = new Vector3(2000, 0, 0);

        // The menu bar and the menu list that its menu button shows and hides.
        GameObject menuBar = Child("MenuBar", canvas);
        picker.menubarPanel = menuBar;
        GameObject menuList = Child("MenuList", canvas, 1000, 1000);
        Animator menuListAnim = Animated(menuList);
        // The top-right buttons sit at y 460 and x 860, 740 and 620 for Menu, Ranking and Sound,
        // 120 apart, all inside the screen.
        ButtonScriptManage menu = Button("MenuButton", menuBar, SelectedFunction.PanelManage, 860, 460, "Menu");
        menu.targetObj = menuList;
        menu.moveTargetObj = true;
        menu.targetObjPos = Vector3.zero;
        menu.animateMenuPanel = true;
        menu.menuPanelAnim = menuListAnim;
        menu.menuPanelAnimTrigger = "ShowMenu";
        menu.menuPanelAnimTrigger2 = "HideMenu";
        menu.disabledThisButton = true;
        menu.disabledThisButtonTime = 0.5f;
        menu.isAnimatorObj = true;
        menu.animateTrigger = "Pressed";
        // The menu button's own Animator is added after its fields are set, while the root is
        // still inactive.
        Animated(menu.gameObject);
        GameObject leaderBoard = Child("LeaderBoardPanel", canvas, 0, 2000);
        Button("LeaderBoardButton", menuBar, SelectedFunction.ShowLeaderBoard, 740, 460, "Ranking").targetObj = leaderBoard;
        ButtonScriptManage sound = Button("SoundButton", menuBar, SelectedFunction.PanelManage, 620, 460, "Sound");
        // The sound button targets its own icon child, not a separate panel.
        sound.targetObj = Picture("SoundOnIcon", sound.gameObject, "SoundOn").gameObject;

        GameObject tutorialSelect = Child("TutorialSelectPanel", canvas, 1000, 1000);
        // The menu list stacks five buttons from y 200 down to -200 in steps of 100.
        Button("PrivacyButton", menuList, SelectedFunction.OpenPrivacy, 0, 200, "Privacy");
        ButtonScriptManage tutorials = Button("TutorialsButton", menuList, SelectedFunction.PanelManage, 0, 100, "Tutorials");
        tutorials.moveTargetObj = true;
        tutorials.targetObj = tutorialSelect;
        tutorials.targetObjPos = Vector3.zero;
        Button("RemoveAdsButton", menuList, SelectedFunction.RemoveAds, 0, 0, "Remove ads");
        Button("HomeButton", menuList, SelectedFunction.GoToScene, 0, -100, "Home").sceneName = "Main";
        ButtonScriptManage closeMenu = Button("CloseMenuButton", menuList, SelectedFunction.PanelManage, 0, -200, "Close");
        closeMenu.moveTargetObj = true;
        closeMenu.targetObj = menuList;
        closeMenu.targetObjPos = new Vector3(1000, 1000, 0);
        closeMenu.resetTargetShowMenu = true;
        // The close button holds the menu button and the same Animator that the menu button uses
        // for the list.
        closeMenu.targetShowMenu = menu;
        closeMenu.menuPanelAnim = menuListAnim;
        closeMenu.menuPanelAnimTrigger = "HideMenu";

        // The tutorials.
        GameObject tutorialPanel = Child("TutorialPanel", canvas, 2000, 0);
        for (int i = 0; i < 3; i++)
        {
            // The three tutorial buttons sit at x -300, 0 and 300 and pass "0", "1" or "2".
            ButtonScriptManage tutorial = Button("TutorialButton" + i, tutorialSelect, SelectedFunction.ShowTutorial, -300 + 300 * i, 0, "Tutorial " + (i + 1));
            tutorial.passValueID = i.ToString();
            tutorial.targetObj = tutorialPanel;
            tutorial.targetObjPos = Vector3.zero;
        }
        TutorialControl tutorialControl = tutorialPanel.AddComponent<TutorialControl>();
        tutorialControl.tutorialImage = Picture("TutorialImage", tutorialPanel, null);
        GameObject header = Child("HeaderPanel", tutorialPanel, -950, -1550);
        GameObject caption = Child("CaptionPanel", tutorialPanel, -750, -750);
        tutorialControl.tutorialTextPanel = new[] { header, caption };
        // HeaderText and BodyText both sit in the header panel and CaptionText in the caption
        // panel. All three TMP texts start with no text set, and index 2 is also handed over below
        // as an object.
        tutorialControl.tutorialText = new[] { TmpLabel("HeaderText", header, 0, 300), TmpLabel("BodyText", header), TmpLabel("CaptionText", caption, 0, -400) };
        tutorialControl.tutorialText2Obj = tutorialControl.tutorialText[2].gameObject;
        tutorialControl.tutorialButtonTextShowPanel = Child("ButtonTextPanel", tutorialPanel, -750, -750);
        Label("ButtonText", tutorialControl.tutorialButtonTextShowPanel, "Menu, ranking and sound buttons are at the top right.");
        ButtonScriptManage closeTutorial = Button("CloseTutorialButton", tutorialPanel, SelectedFunction.PanelManage, 860, 460, "Close");
        closeTutorial.moveTargetObj = true;
        closeTutorial.targetObj = tutorialPanel;
        closeTutorial.targetObjPos = new Vector3(2000, 0, 0);

        // The leaderboard.
        FacebookScript board = leaderBoard.AddComponent<FacebookScript>();
        GameObject viewPort = Child("ViewPort", leaderBoard);
        board.leaderBoardViewPointRect = (RectTransform)viewPort.transform;
        board.playerList = new PlayerLeaderBoardRow[5];
        for (int i = 0; i < 5; i++)
        {
            // Five rows sit under ViewPort at x -600, -300, 0, 300 and 600.
            board.playerList[i] = Row("Row" + i, viewPort, -600 + 300 * i, 0);
        }
        board.userOutOfRank = Row("UserRow", leaderBoard, 0, -250);
        ButtonScriptManage closeBoard = Button("CloseLeaderBoardButton", leaderBoard, SelectedFunction.PanelManage, 860, 460, "Close");
        closeBoard.moveTargetObj = true;
        closeBoard.targetObj = leaderBoard;
        closeBoard.targetObjPos = new Vector3(0, 2000, 0);

        Activate(canvas);
    }

    static PlayerLeaderBoardRow Row(string name, GameObject parent, float x, float y)
    {
        // The row is created inactive, so it stays hidden until something activates its
        // playerLeaderShowObj.
        GameObject row = Child(name, parent, x, y, false);
        // The row is a plain object made with new, not a component; only its fields point at scene
        // objects. Its rank, name, score and picture stack at y 60, 20, -20 and -70.
        return new PlayerLeaderBoardRow
        {
            playerLeaderShowObj = row,
            playerRank = Label("Rank", row, "", 0, 60),
            playerName = Label("Name", row, "", 0, 20),
            playerScore = Label("Score", row, "", 0, -20),
            playerProfile = Picture("Picture", row, null, 0, -70)
        };
    }

    static void BuildGame()
    {
        GameObject canvas = Root("Canvas");
        GameObject controllerObj = Root("GameController");
        GameController game = controllerObj.AddComponent<GameController>();
        game.startTimeLeft = 60;
        game.gameStageBackgroundImg = Picture("Background", canvas, null);
        game.timeText = TmpLabel("TimeText", canvas, 0, 480);
        game.scoreText = Label("ScoreText", canvas, "Score : 0", -700, 480);
        game.scoreEffect = Label("ScoreEffect", canvas, "", -700, 420);
        Animated(game.scoreEffect.gameObject);

        game.CustomerSlot = new CustomerController[3];
        for (int i = 0; i < 3; i++)
        {
            // The customer slots sit at x -500, 0 and 500 on y 250. Like the recycle bin, each
            // gets a Collider2D, and Commands.Drag sends OnTriggerEnter2D with the food's collider
            // to any target without drop handlers.
            GameObject slot = Child("Customer" + i, canvas, -500 + 500 * i, 250);
            slot.AddComponent<Collider2D>();
            CustomerController customer = slot.AddComponent<CustomerController>();
            customer.customerFaverPoint = 5;
            customer.customerIcon = Picture("Icon", slot, null);
            customer.customerName = Label("Name", slot, "", 0, -90);
            customer.customerStartFavFoodIcon = Picture("FavFoodIcon", slot, null, -60, 90);
            customer.customerStartFavFoodName = Label("FavFoodName", slot, "", -60, 130);
            customer.customerStartDisFavFoodIcon = Picture("DisFavFoodIcon", slot, null, 60, 90);
            customer.customerStartDisFavFoodName = Label("DisFavFoodName", slot, "", 60, 130);
            customer.customerFavorSlider = Child("Mood", slot, 0, -120).AddComponent<Slider>();
            game.CustomerSlot[i] = customer;
        }

        for (int i = 0; i < 12; i++)
        {
            // For pot i, x is -625 + 250 * (i % 6), and y is -50 for the first six and -250 for
            // the rest. For example, Pot7 gets i % 6 = 1, so x is -375 and y is -250.
            GameObject pot = Child("Pot" + i, canvas, -625 + 250 * (i % 6), i < 6 ? -50 : -250);
            pot.tag = "Pot";
            pot.AddComponent<Image>().sprite = Placeholder("Pot");
            pot.AddComponent<HorizontalLayoutGroup>();
            // allPotSlot is appended to rather than assigned, so it must already hold a list. Pots
            // enter it in index order.
            game.allPotSlot.Add(pot.AddComponent<PotController>());
        }
        // The two meat slots reuse PotController and a layout group at y -430, but they carry no
        // Pot tag and are not in allPotSlot.
        game.newMeatSlot = Slot("NewMeatSlot", canvas, -700);
        game.nextMeatSlot = Slot("NextMeatSlot", canvas, -500);
        GameObject bin = Child("RecycleBin", canvas, 800, -430);
        bin.AddComponent<Image>().sprite = Placeholder("RecycleBin");
        bin.AddComponent<Collider2D>();
        bin.AddComponent<RecycleBinController>();
        game.SmokeEffectParent = Child("SmokeEffects", canvas).transform;
        game.flyParent = Child("Flies", canvas).transform;
        game.TrailEffectParent = Child("TrailEffectParent", canvas).transform;
        game.TrailEffectParent.gameObject.AddComponent<FollowObject>();
        game.meatDragParent = Child("DragLayer", canvas);
        for (int i = 0; i < 6; i++)
        {
            // Six empty entries are appended for the controller to fill.
            game.generateFoodList.Add(new GenerateFoodList());
        }

        // The condition panel: the stage name in line 0, the conditions or scores in lines 1 to 9,
        // the start button before a round and the game-over buttons after it.
        GameObject conditions = Child("ConditionPanel", canvas);
        game.gameConditionShowPanel = conditions;
        game.gameStageTextConditionsUIList.Add(new TextConditionsUI { textConditionsUIText = Label("StageTitle", conditions, "", 0, 400) });
        for (int i = 1; i < 10; i++)
        {
            Text line = Label("Line" + i, conditions, "", 0, 400 - 70 * i);
            line.gameObject.SetActive(false);
            game.gameStageTextConditionsUIList.Add(new TextConditionsUI { textConditionsUIText = line, textConditionsUIObj = line.gameObject, textConditionsUIAnim = Animated(line.gameObject) });
        }
        game.GameConditionButtonPanel = Child("ConditionButtons", conditions, 0, -400);
        GameObject startStage = Child("StartStageButton", game.GameConditionButtonPanel);
        // The start button is a plain Button wired straight to game.OnStart, so Commands.Click
        // reaches it through onClick.Invoke.
        startStage.AddComponent<Button>().onClick.AddListener(game.OnStart);
        Label("Label", startStage, "Start");

        // The game-over panel is inactive under the condition panel. The same object serves as
        // both gameOverPanel and GameOverButtonPanel.
        GameObject gameOver = Child("GameOverPanel", conditions, 0, -380, false);
        Animated(gameOver, 1f, "UpdateGameOverInfo");
        gameOver.AddComponent<AnimationEventController>();
        game.GameOverButtonPanel = gameOver;
        game.gameOverPanel = gameOver;
        game.gameOverScoreText = TmpLabel("GameOverScore", gameOver, -200, 80);
        game.gameOverBestScoreText = TmpLabel("GameOverBestScore", gameOver, 200, 80);
        GameObject loading = Child("LoadingPanel", canvas);
        loading.AddComponent<Image>().sprite = Placeholder("Loading");
        Animated(loading);
        game.loadingPanel = loading;
        // The two arrays pair by index: NextStageButton loads Game, ReloadButton passes "Reload",
        // and MainButton loads Main. The buttons sit at x 300, 100 and -100, with labels
        // NextStage, Reload and Main made by dropping "Button".
        string[] sceneNames = { "Game", "Reload", "Main" };
        string[] buttonNames = { "NextStageButton", "ReloadButton", "MainButton" };
        for (int i = 0; i < 3; i++)
        {
            ButtonScriptManage after = Button(buttonNames[i], gameOver, SelectedFunction.GoToSceneWithLoading, 300 - 200 * i, 0, buttonNames[i].Replace("Button", ""));
            after.sceneName = sceneNames[i];
            after.targetObj = loading;
            after.targetObjPos = Vector3.zero;
            after.animateTrigger = "Loading";
            if (i == 0)
            {
                // Only the next-stage button is kept on the controller.
                game.GameOverContinueButton = after.gameObject;
            }
        }
        // Replay uses the Reload function with no scene name and no loading panel.
        Button("ReplayButton", gameOver, SelectedFunction.Reload, -300, 0, "Replay");

        // The count-down before a round; its clip's event starts the round.
        game.gameStartPanel = Child("StartPanel", canvas, 0, 0, false);
        // The start panel starts inactive, and its clip calls StartGame at 3 s.
        Animated(game.gameStartPanel, 3f, "StartGame");
        game.gameStartPanel.AddComponent<AnimationEventController>();
        Label("CountDown", game.gameStartPanel, "3, 2, 1...");
        game.grillSoundEffect = Child("GrillSound", canvas).AddComponent<AudioSource>();

        // Only the canvas and the controller root are activated. The controller lives on its own
        // root, outside the canvas.
        Activate(canvas, controllerObj);
    }

    static Transform Slot(string name, GameObject parent, float x)
    {
        GameObject slot = Child(name, parent, x, -430);
        slot.AddComponent<HorizontalLayoutGroup>();
        slot.AddComponent<PotController>();
        return slot.transform;
    }

    static void BuildBenchmark()
    {
        GameObject textMeshPro = Root("Benchmark03 TextMeshPro");
        // There are two Benchmark03 roots, with SpawnType 0 and 1. Only the second gets a Font,
        // built in code with a named Material.
        textMeshPro.AddComponent<Benchmark03>().SpawnType = 0;
        GameObject textMesh = Root("Benchmark03 TextMesh");
        Benchmark03 legacy = textMesh.AddComponent<Benchmark03>();
        legacy.SpawnType = 1;
        legacy.TheFont = new Font { name = "Arial", material = new Material { name = "Arial Material" } };
        Activate(textMeshPro, textMesh);
    }
}
