// The Unity player's part: builds the game's main scene and registers its prefabs in code, as the scene file and the
// prefabs would hold them (objects, components and the fields wired in the inspector). Art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameScene
{
    /// <summary>
    /// Layer given both to the root Monster prefab and to each monster_N model prefab in
    /// RegisterPrefabs, so a monster object and its model sit on the same layer.
    /// </summary>
    public const int ObjectLayer = 8;

    /// <summary>
    /// Build fills these fields and they stay on the returned scene. Program reads titleUI, wallUI,
    /// mainUI, menuUI, animController and ingameCamera from here to print the screen and to find
    /// the list rows.
    /// </summary>
    public UIManager uiManager;
    public TitleUI titleUI;
    public WallUI wallUI;
    public MainUI mainUI;
    public MenuUI menuUI;
    public StageManager stageManager;
    public ObjectManager objectManager;
    public AnimController animController;
    public Camera ingameCamera;
    public GameSystem gameSystem;

    // Builds the scene; its Awakes run when it is loaded, its Starts (GameSystem.Start boots the game) on the first frame.
    public static GameScene Load()
    {
        // Prefab factories are registered before any object is built, so the Resources.Load of
        // "UI/ListItem" that Build makes for the list grid can find its entry.
        RegisterPrefabs();
        EngineLoop.BeginLoad();
        GameScene scene = new GameScene();
        // Every object that Build creates is made between BeginLoad and EndLoad, so the whole tree
        // is in place before the load is closed.
        scene.Build();
        EngineLoop.EndLoad();
        return scene;
    }

    /// <summary>
    /// Builds the UI tree under UIRoot first, then the playfield managers, the in-game camera with
    /// the crosshair, the pools and sound, and GameSystem last. Each panel is stored in its field
    /// as soon as it exists, because later steps use those fields: Hunter parents to wallUI, and
    /// AnimController takes the UI camera made first.
    /// </summary>
    void Build()
    {
        GameObject root = Go("UIRoot", null);
        root.AddComponent<UIRoot>();
        uiManager = root.AddComponent<UIManager>();
        GameObject uiCameraGo = Go("UICamera", root.transform);
        // This camera is handed to AnimController as its UI camera later on, so it must exist
        // before the in-game camera block runs.
        uiManager.uiCamera = uiCameraGo.AddComponent<Camera>();
        uiCameraGo.AddComponent<UICamera>();

        titleUI = Add<TitleUI>("TitleUI", root.transform);
        Label("TitleLabel", titleUI.transform, "HUNTER");
        // The click delegate is bound to this titleUI instance, so the button calls the panel that
        // was just built.
        Button("StartButton", titleUI.transform, titleUI.OnClickStart);

        wallUI = Add<WallUI>("WallUI", root.transform);
        // Hunter reads the wallUI field, so wallUI must be assigned first. Both hunters stand at y
        // -4.5, at x -1.2 and 1.2. The bubbles below use the same x values at y -3.2, so each
        // message appears above its own hunter.
        wallUI.hunter = Hunter("Hunter", HunterObject.HunterType.hunter, 10, -1.2f);
        wallUI.jeff = Hunter("Jeff", HunterObject.HunterType.jeff, 20, 1.2f);
        WallObject wall = Add<WallObject>("Wall", wallUI.transform);
        wall.transform.localPosition = new Vector3(0f, -4.9f, 0f);
        wall.hpObj = Go("HP", wall.transform);
        wall.hpLabel = Label("WallHP", wall.hpObj.transform);
        wall.gauge = Go("Gauge", wall.transform);
        wall.gaugeSprite = Sprite("WallGauge", wall.gauge.transform, "gauge_wall");
        wall.wallTexture = Add<UITexture>("WallTexture", wall.transform);
        // Starts hidden. Program's show prints "(under repair)" only while this object is active.
        wall.tiredIcon = Go("RepairIcon", wall.transform);
        wall.tiredIcon.SetActive(false);
        wallUI.wall = wall;
        MessageUI messageUI = Add<MessageUI>("MessageUI", wallUI.transform);
        messageUI.hunterPopup = Bubble("HunterMessage", messageUI.transform, -1.2f);
        messageUI.jeffPopup = Bubble("JeffMessage", messageUI.transform, 1.2f);
        wallUI.messageUI = messageUI;

        mainUI = Add<MainUI>("MainUI", root.transform);
        mainUI.screenEffect = BuildScreenEffect(mainUI.transform);
        mainUI.userInfoUI = BuildUserInfo(mainUI.transform);
        Button("HunterTab", mainUI.transform, mainUI.OnClickHunter);
        Button("JeffTab", mainUI.transform, mainUI.OnClickJeff);
        Button("SkillTab", mainUI.transform, mainUI.OnClickSkill);
        Button("ShopTab", mainUI.transform, mainUI.OnClickShop);
        Button("QuestTab", mainUI.transform, mainUI.OnClickQuest);
        Button("MenuButton", mainUI.transform, mainUI.OnClickMenu);
        HAGrid grid = Add<HAGrid>("List", mainUI.transform);
        // Every row of the MainUI lists is an instance of this prefab, which BuildListItem
        // creates. Program reads the rows back as the HAObject children of this grid.
        grid.itemPrefab = Resources.Load<GameObject>("UI/ListItem");
        mainUI.listGrid = grid;
        // One MenuUI is built under UIRoot and shared: MainUI holds it, and the field keeps it for
        // Program.
        menuUI = BuildMenu(root.transform);
        mainUI.menuUI = menuUI;
        uiManager.titleUI = titleUI;
        uiManager.wallUI = wallUI;
        uiManager.mainUI = mainUI;

        // the playfield: guide lines for groups A..E and the five boss groups, monsters, camera and crosshair
        stageManager = Add<StageManager>("StageManager", null);
        // The array index is the group index. Each group gets exactly two guide lines, GuideLine0
        // and GuideLine1.
        stageManager.guideLIne_Group = new Transform[10];
        for (int i = 0; i < 10; i++)
        {
            // Indexes 0..4 are named Group_A..Group_E ('A' + i) and indexes 5..9 are named
            // Boss_1..Boss_5 (i - 4). For example, i = 7 gives Boss_3.
            Transform group = Go(i < 5 ? "Group_" + (char)('A' + i) : "Boss_" + (i - 4), stageManager.transform).transform;
            stageManager.guideLIne_Group[i] = group;
            for (int line = 0; line < 2; line++)
            {
                // a zig-zag down toward the wall, then off the field; a boss comes down to fight, then leaves
                float x = (i < 5 ? -2.4f + 1.2f * i : 0f) + (line == 0 ? -0.3f : 0.3f);
                // A normal line has five points and ends at y 6.5, above its start. A boss line
                // has three points, reaching y 2.0 before turning back up to 7.5.
                float[] ys = i < 5 ? new[] { 4.2f, 2.0f, -0.5f, -3.0f, 6.5f } : new[] { 5.0f, 2.0f, 7.5f };
                GuideLine guideLine = Add<GuideLine>("GuideLine" + line, group);
                for (int p = 0; p < ys.Length; p++)
                {
                    GuidePoint point = Add<GuidePoint>("Point" + p, guideLine.transform);
                    // The speed is set on each point: 2 on boss lines and 1.5 on the others.
                    point.moveSpeed = i < 5 ? 1.5f : 2f;
                    point.transform.localPosition = new Vector3(p == ys.Length - 1 ? x * 3f : x + (p % 2 == 0 ? 0.4f : -0.4f), ys[p], 0f);
                    // Points are added in path order, so the list order is the order in which they
                    // are visited.
                    guideLine.guidePoints.Add(point);
                }
            }
        }

        objectManager = Add<ObjectManager>("ObjectManager", null);
        // Pooled monsters are parented under this child of the ObjectManager object.
        objectManager.monsterPoolParent = Go("MonsterPool", objectManager.transform).transform;

        GameObject cameraGo = Go("IngameCamera", null);
        // Pulled back to z -10 so that the guide points, all at z 0, lie in front of the camera.
        cameraGo.transform.position = new Vector3(0f, 0f, -10f);
        ingameCamera = cameraGo.AddComponent<Camera>();
        ingameCamera.orthographicSize = 5.68f;
        // AnimController gets the tk2dCamera component, not the plain Camera. The ingameCamera
        // field keeps the Camera, which Show uses to turn world positions into screen pixels.
        tk2dCamera tk2d = cameraGo.AddComponent<tk2dCamera>();
        animController = cameraGo.AddComponent<AnimController>();
        animController.ingameCamera = tk2d;
        animController.uiCamera = uiManager.uiCamera;
        // The crosshair is a separate root object, not a child of the camera, so moving it does
        // not move the view.
        animController.cachedAnimTransform = Go("Crosshair", null).transform;
        // The aim area spans x -2.9 to 2.9 and y -4.1 to 3.7 (-4.1 + 7.8).
        animController.animArea = new Rect(-2.9f, -4.1f, 5.8f, 7.8f);

        Go("EffectObjectPool", null).AddComponent<EffectObjectPool>();
        // The returned SoundManager is not kept. The same builder also backs the "UI/SoundManager"
        // prefab.
        BuildSoundManager();
        // When GameSystem's Start runs on the first frame, every object above already exists.
        gameSystem = Add<GameSystem>("GameSystem", null);
    }

    /// <summary>
    /// An instance method, unlike the other builders, because it parents the hunter to the wallUI
    /// field. Build passes a sortingOrder of 10 for Hunter and 20 for Jeff.
    /// </summary>
    HunterObject Hunter(string name, HunterObject.HunterType type, int sortingOrder, float x)
    {
        HunterObject hunter = Add<HunterObject>(name, wallUI.transform);
        hunter.transform.localPosition = new Vector3(x, -4.5f, 0f);
        hunter.hunterType = type;
        hunter.sortingOrder = sortingOrder;
        // The gauge sprite name is the object name plus "HP", giving HunterHP and JeffHP.
        hunter.gauge = Sprite(name + "HP", hunter.transform, "gauge_hp");
        hunter.tiredIcon = Go("TiredIcon", hunter.transform);
        // The tired icon starts hidden. Show reports tiredness from the hunter's isTired flag, not
        // from this icon.
        hunter.tiredIcon.SetActive(false);
        return hunter;
    }

    /// <summary>
    /// Builds one speech bubble: a textBox sprite with the label inside it, three idle tweens, and
    /// the bubble itself hidden.
    /// </summary>
    static MessagePopup Bubble(string name, Transform parent, float x)
    {
        MessagePopup popup = Add<MessagePopup>(name, parent);
        popup.transform.localPosition = new Vector3(x, -3.2f, 0f);
        popup.textBox = Sprite("TextBox", popup.transform, "bubble");
        popup.textBoxTransform = popup.textBox.transform;
        popup.textLabel = Label("Text", popup.textBoxTransform);
        // When played, the box fades in from alpha 0 and grows from half size, both over 0.2 s.
        // Only the from values are set here; Tween leaves both disabled.
        popup.alphaTween = Tween<TweenAlpha>(popup.textBox.gameObject, 0.2f);
        popup.alphaTween.from = 0f;
        popup.scaleTween = Tween<TweenScale>(popup.textBoxTransform.gameObject, 0.2f);
        popup.scaleTween.from = Vector3.one * 0.5f;
        // the text stays up while this tween runs; its end hides the bubble (wired in the prefab)
        popup.alphaTween2 = Tween<TweenAlpha>(popup.textLabel.gameObject, 2.5f);
        EventDelegate.Add(popup.alphaTween2.onFinished, popup.HideUI);
        // Starts hidden. Program prints a bubble's text only while its object is active.
        popup.gameObject.SetActive(false);
        return popup;
    }

    /// <summary>
    /// Every effect starts invisible: the three Spine effects inactive, the attack background at
    /// alpha 0, the white board at scale 0 and the stage banner off-screen at x -800.
    /// </summary>
    static ScreenEffect BuildScreenEffect(Transform parent)
    {
        ScreenEffect effect = Add<ScreenEffect>("ScreenEffect", parent);
        effect.spineEffect = Add<SkeletonAnimation>("BossAttackEffect", effect.transform);
        effect.appearEffect = Add<SkeletonAnimation>("BossWarning", effect.transform);
        effect.stageClearStory = Add<SkeletonAnimation>("StageClearStory", effect.transform);
        effect.spineEffect.gameObject.SetActive(false);
        effect.appearEffect.gameObject.SetActive(false);
        effect.stageClearStory.gameObject.SetActive(false);
        effect.bg = Sprite("BG", effect.transform, "bg");
        effect.attackBG = Tween<TweenAlpha>(Sprite("AttackBG", effect.transform, "attack_bg").gameObject, 0.2f);
        // Tween returns the TweenAlpha, which sits on the same object as the sprite, so
        // GetComponent reaches that sprite and starts it transparent.
        effect.attackBG.GetComponent<UISprite>().alpha = 0f;
        effect.attackBG.from = 0f;
        effect.whiteBoard = Sprite("WhiteBoard", effect.transform, "white");
        effect.whiteBoard.transform.localScale = Vector3.zero;
        // Once played, the banner slides in from x -800 over 0.5 s. Its label is a child, so it
        // moves with the panel.
        effect.stagePanel = Tween<TweenPosition>(Go("StagePanel", effect.transform), 0.5f);
        effect.stagePanel.from = new Vector3(-800f, 0f, 0f);
        effect.stageLabel = Label("StageBanner", effect.stagePanel.transform);
        return effect;
    }

    static UserInfoUI BuildUserInfo(Transform parent)
    {
        UserInfoUI info = Add<UserInfoUI>("UserInfoUI", parent);
        info.meatLabel = Label("Meat", info.transform);
        info.goldLabel = Label("Gold", info.transform);
        Label("MeatCaption", info.transform, "meat").gameObject.AddComponent<LangPackUI>();   // localised by its text as key
        Label("GoldCaption", info.transform, "gold").gameObject.AddComponent<LangPackUI>();
        info.godStoneLabel = Label("GodStone", info.transform);
        info.stageLabel = Label("Stage", info.transform);
        info.huntingPointLabel = Label("HuntingPoint", info.transform);
        info.huntingPointGauge = Sprite("HuntingPointGauge", info.transform, "gauge_point");
        // The boss timer group starts hidden, and its label is a child that hides with it.
        info.bossTimeUI = Go("BossTime", info.transform);
        info.bossTimeLabel = Label("BossTimeLabel", info.bossTimeUI.transform);
        info.bossTimeUI.SetActive(false);
        return info;
    }

    /// <summary>
    /// Every menu button lives under boxArea and is wired to a MenuUI handler.
    /// </summary>
    static MenuUI BuildMenu(Transform parent)
    {
        MenuUI menu = Add<MenuUI>("MenuUI", parent);
        menu.backGround = Add<UITexture>("Dim", menu.transform);
        menu.boxArea = Go("Box", menu.transform).transform;
        menu.logo = Sprite("Logo", menu.boxArea, "logo");
        menu.credit = Sprite("Credit", menu.boxArea, "credit");
        // langButton keeps the UISprite that Button put on the same object, not the UIButton.
        menu.langButton = Button("LangButton", menu.boxArea, menu.OnClickLang).GetComponent<UISprite>();
        menu.bgmButton = Button("BGMButton", menu.boxArea, menu.OnClickBGM);
        menu.soundButton = Button("SoundButton", menu.boxArea, menu.OnClickSound);
        Button("CloseButton", menu.boxArea, menu.OnClickClose);
        Button("CloudBackupButton", menu.boxArea, menu.OnClickCloudBackup);
        Button("DataRestoreButton", menu.boxArea, menu.OnClickDataRestore);
        Button("EmailButton", menu.boxArea, menu.OnClickEmail);
        Button("PurchaseRestoreButton", menu.boxArea, menu.OnClickPurchaseRestore);
        Button("FacebookButton", menu.boxArea, menu.OnClickFacebook);
        Button("CreditButton", menu.boxArea, menu.OnClickCredit);
        Button("ReviewButton", menu.boxArea, menu.OnClickReview);
        Button("RankButton", menu.boxArea, menu.OnClickRank);
        Button("AchievementButton", menu.boxArea, menu.OnClickArchement);
        // The whole menu starts inactive. Show lists its widgets only while it is active.
        menu.gameObject.SetActive(false);
        return menu;
    }

    /// <summary>
    /// Called twice: once by Build for the scene, and again by the "UI/SoundManager" prefab factory
    /// each time that factory runs.
    /// </summary>
    static SoundManager BuildSoundManager()
    {
        SoundManager sound = Add<SoundManager>("SoundManager", null);
        sound.soundSourcePool = Go("SoundSourcePool", sound.transform);
        // The BGM source sits on its own child, and Program's show reads it to name the playing
        // clip.
        sound.bgmSource = Add<AudioSource>("BGM", sound.transform);
        return sound;
    }

    // The prefabs that the code loads from Resources (their art is blank).
    static void RegisterPrefabs()
    {
        // Registers three map prefabs, Map/stage_1 to Map/stage_3. Red rises by 0.2 and blue falls
        // by 0.2 per stage, so stage 1 is (0.5, 0.7, 0.8), stage 2 is (0.7, 0.7, 0.6) and stage 3
        // is (0.9, 0.7, 0.4).
        for (int i = 1; i <= 3; i++)
        {
            Color sky = new Color(0.3f + 0.2f * i, 0.7f, 1f - 0.2f * i, 1f);
            // sky is declared inside the loop body, so each factory captures its own colour rather
            // than the last one.
            Resources.RegisterPrefab("Map/stage_" + i, () =>
            {
                MapObject map = Add<MapObject>("stage", null);
                map.skyColor = sky;
                return map.gameObject;
            });
        }

        // Each call of a factory builds a fresh object. The root Monster prefab holds only the
        // monster component plus empty Model and Shadow children.
        Resources.RegisterPrefab("Monster/Monster", () =>
        {
            MonsterObject monster = Add<MonsterObject>("Monster", null);
            monster.gameObject.tag = "Monster";
            monster.gameObject.layer = ObjectLayer;
            monster.modelParent = Go("Model", monster.transform).transform;
            monster.shadow = Go("Shadow", monster.transform).transform;
            return monster.gameObject;
        });
        for (int i = 1; i <= 9; i++)
        {
            string model = "monster_" + i;
            // The path repeats the model name, for example "Monster/monster_1/monster_1", for
            // monster_1 to monster_9.
            Resources.RegisterPrefab(string.Format("Monster/{0}/{0}", model), () =>
            {
                GameObject go = Go(model, null);
                go.AddComponent<SkeletonAnimation>();
                BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                // The 1.2 by 1.6 box is raised by 0.8, half its height, so it spans y 0 to 1.6 and
                // stands on the model's origin.
                box.size = new Vector2(1.2f, 1.6f);
                box.offset = new Vector2(0f, 0.8f);
                // Gets the same tag and layer as the root Monster prefab.
                go.tag = "Monster";
                go.layer = ObjectLayer;
                return go;
            });
        }
        Resources.RegisterPrefab("UI/HPGauge", () =>
        {
            UnitHPGauge gauge = Add<UnitHPGauge>("HPGauge", null);
            gauge.gauge = Sprite("Gauge", gauge.transform, "gauge_monster");
            return gauge.gameObject;
        });
        // Registers four hunter models: hunter_bow, hunter_gun, jeff_bow and jeff_gun, each at
        // Hunter/name/name.
        foreach (string hunter in new[] { "hunter", "jeff" })
            foreach (string model in new[] { "bow", "gun" })
            {
                string name = hunter + "_" + model;
                Resources.RegisterPrefab(string.Format("Hunter/{0}/{0}", name), () => Add<SkeletonAnimation>(name, null).gameObject);
            }

        // The path uses the enum name, for example "Effect/captured". The foreach variable gives
        // each factory its own type value.
        foreach (EffectType type in new[] { EffectType.captured, EffectType.lucky })
        {
            Resources.RegisterPrefab("Effect/" + type, () =>
            {
                GameObject go = Go(type.ToString(), null);
                go.AddComponent<SkeletonAnimation>();
                go.AddComponent<SpineEffect>().effectType = type;
                return go;
            });
        }
        Resources.RegisterPrefab("Effect/dropItem", () =>
        {
            DropItemEffect drop = Add<DropItemEffect>("dropItem", null);
            drop.effectType = EffectType.dropItem;
            drop.skeletonAnimation = Add<SkeletonAnimation>("Item", drop.transform);
            return drop.gameObject;
        });
        Resources.RegisterPrefab("Effect/wealthEffect", () =>
        {
            WealthEffect wealth = Add<WealthEffect>("wealthEffect", null);
            wealth.effectType = EffectType.wealthEffect;
            wealth.wealthLabel = Add<UINumberLabel>("Number", wealth.transform);
            // Creates ten digit renderers under the number label, each with its own new Material.
            for (int i = 0; i < 10; i++)
                Add<Renderer>("Digit" + i, wealth.wealthLabel.transform).sharedMaterial = new Material();
            return wealth.gameObject;
        });

        // Registers one popup prefab per PopupType value, stepping from YesNoPopup up to, but not
        // including, OutOfIndex. The enum name is the path, for example "UI/Popup/YesNoPopup".
        for (PopupUI.PopupType type = PopupUI.PopupType.YesNoPopup; type < PopupUI.PopupType.OutOfIndex; type++)
        {
            // The copy is needed because the for-loop variable is shared by all the lambdas.
            // Without it, every factory would see the value left after the loop, OutOfIndex.
            PopupUI.PopupType popupType = type;
            Resources.RegisterPrefab("UI/Popup/" + type, () => BuildPopup(popupType));
        }
        Resources.RegisterPrefab("UI/Loading/Loading", () =>
        {
            Loading loading = Add<Loading>("Loading", null);
            loading.body = Add<SkeletonAnimation>("Body", loading.transform);
            return loading.gameObject;
        });
        Resources.RegisterPrefab("UI/SoundManager", () => BuildSoundManager().gameObject);
        Resources.RegisterPrefab("Sound/SoundObject", () =>
        {
            SoundObject sound = Add<SoundObject>("SoundObject", null);
            sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
            return sound.gameObject;
        });
        // The method group is the factory itself, and Build's list grid loads it as its item
        // prefab.
        Resources.RegisterPrefab("UI/ListItem", BuildListItem);
    }

    /// <summary>
    /// The root object is named after the popup type. TimeMachinePopup gets the derived component,
    /// which adds a stage label and two stage buttons; SuccessPopup gets an extra Spine animation.
    /// </summary>
    static GameObject BuildPopup(PopupUI.PopupType type)
    {
        PopupUI popup = type == PopupUI.PopupType.TimeMachinePopup ? Add<TimeMachinePopup>(type.ToString(), null) : Add<PopupUI>(type.ToString(), null);
        // One panel sits on the popup root, and a second one sits on Front inside the box.
        popup.popupPanel = popup.gameObject.AddComponent<UIPanel>();
        popup.backGround = Add<UITexture>("Dim", popup.transform);
        popup.boxArea = Go("Box", popup.transform).transform;
        popup.frontPanel = Add<UIPanel>("Front", popup.boxArea);
        popup.titleLabel = Label("Title", popup.boxArea);
        popup.descLabel = Label("Desc", popup.boxArea);
        popup.descCenterLabel = Label("DescCenter", popup.boxArea);
        popup.countLabel = Label("Count", popup.boxArea);
        popup.imgAlign = Add<AlignTools>("Img", popup.boxArea);
        popup.imgIcon = Sprite("Icon", popup.imgAlign.transform);
        popup.imgLabel = Label("IconLabel", popup.imgAlign.transform);
        if (type == PopupUI.PopupType.SuccessPopup)
            popup.spineAnimation = Add<SkeletonAnimation>("Spine", popup.boxArea);
        TimeMachinePopup timeMachine = popup as TimeMachinePopup;
        if (timeMachine != null)
        {
            timeMachine.stageLabel = Label("Stage", popup.boxArea);
            Button("StageDownButton", popup.boxArea, timeMachine.OnClickPrev);
            Button("StageUpButton", popup.boxArea, timeMachine.OnClickNext);
        }
        Button("OKButton", popup.boxArea, popup.OnClickOK);
        // Every popup gets an OKButton, and all but InfoPopup and TutorialPopup also get a
        // CancelButton. Several open popups can therefore hold buttons with the same name.
        if (type != PopupUI.PopupType.InfoPopup && type != PopupUI.PopupType.TutorialPopup)
            Button("CancelButton", popup.boxArea, popup.OnClickCancel);
        return popup.gameObject;
    }

    // One row of MainUI's lists: HAObject renders it, HAListBtn is its button.
    static GameObject BuildListItem()
    {
        HAObject row = Add<HAObject>("Row", null);
        Transform t = row.transform;
        row.titleAlign = Add<AlignTools>("TitleAlign", t);
        row.titleLabel = Label("Title", row.titleAlign.transform);
        row.lvIcon = Go("LvIcon", row.titleAlign.transform);
        row.lvLabel = Label("Lv", row.lvIcon.transform);
        row.itemIconBG = Sprite("IconBG", t);
        row.itemIcon = Sprite("Icon", t);
        row.textDesc = Go("TextDesc", t);
        row.textDescLabel = Label("TextDescLabel", row.textDesc.transform);
        row.desc = Go("Desc", t);
        row.descAlign = row.desc.AddComponent<AlignTools>();
        row.descLabel = Label("DescLabel", row.desc.transform);
        row.descItemIcon = Sprite("DescIcon", row.desc.transform);
        row.descItemLabel = Label("DescItemLabel", row.desc.transform);
        row.ItemDesc = Go("ItemDesc", t);
        row.ItemDescAlign = row.ItemDesc.AddComponent<AlignTools>();
        // Three stat slots, Stat0 to Stat2, share one index across the three arrays. Their
        // children have the same names in every slot and differ only by parent.
        row.ItemDescSub = new GameObject[3];
        row.itemDescIcon = new UISprite[3];
        row.itemDescLabel = new UILabel[3];
        for (int i = 0; i < 3; i++)
        {
            row.ItemDescSub[i] = Go("Stat" + i, row.ItemDesc.transform);
            row.itemDescIcon[i] = Sprite("StatIcon", row.ItemDescSub[i].transform);
            row.itemDescLabel[i] = Label("StatLabel", row.ItemDescSub[i].transform);
        }
        row.slider = Add<ChangeSliderAnimate>("Slider", t);
        row.slider.fill = Sprite("Fill", row.slider.transform, "gauge_quest");
        row.sliderLabel = Label("SliderLabel", t);
        row.lockPanel = Go("LockPanel", t);
        // The slide tween sits on the row root and stays idle until played.
        row.moveTween = Tween<TweenPosition>(row.gameObject, 0.3f);

        // The button part is a child HAListBtn. row.haBtn.button is the button that Program's row
        // command clicks.
        HAListBtn btn = Add<HAListBtn>("ListBtn", t);
        row.haBtn = btn;
        btn.button = Button("Button", btn.transform, btn.OnClickBtn);
        btn.buttonTextImg = Sprite("ButtonText", btn.button.transform);
        btn.selectObject = Go("Select", btn.transform);
        btn.lockObject = Go("Lock", btn.transform);
        btn.lockLabel = Label("LockLabel", btn.lockObject.transform);
        btn.lockIcon = Go("LockIcon", btn.lockObject.transform);
        // The price area holds three AlignTools groups, MiniPrice, MiniPrice2 and PriceAlign, each
        // an icon plus a label.
        btn.priceObject = Go("Price", btn.transform);
        btn.increaseLabel = Label("Increase", btn.transform);
        btn.miniPriceObj = Add<AlignTools>("MiniPrice", btn.priceObject.transform);
        btn.miniPriceImg = Sprite("MiniPriceIcon", btn.miniPriceObj.transform);
        btn.miniPriceLabel = Label("MiniPriceLabel", btn.miniPriceObj.transform);
        btn.miniPriceObj2 = Add<AlignTools>("MiniPrice2", btn.priceObject.transform);
        btn.miniPriceImg2 = Sprite("MiniPriceIcon2", btn.miniPriceObj2.transform);
        btn.miniPriceLabel2 = Label("MiniPriceLabel2", btn.miniPriceObj2.transform);
        btn.priceObj = Add<AlignTools>("PriceAlign", btn.priceObject.transform);
        btn.priceImg = Sprite("PriceIcon", btn.priceObj.transform);
        btn.priceLabel = Label("PriceLabel", btn.priceObj.transform);
        return row.gameObject;
    }

    /// <summary>
    /// With no parent, the object is a scene root. With a parent, the local position is reset to
    /// zero, because setting transform.parent keeps the world position; this way every child starts
    /// at its parent's origin.
    /// </summary>
    static GameObject Go(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
        }
        return go;
    }

    /// <summary>
    /// Each call makes a new object holding just the requested component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Text defaults to empty, and show skips labels whose text is empty.
    /// </summary>
    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The sprite name defaults to empty. Show prints a non-button sprite only while its fill is
    /// below 1.
    /// </summary>
    static UISprite Sprite(string name, Transform parent, string spriteName = "")
    {
        UISprite sprite = Add<UISprite>(name, parent);
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// Every button gets the "btn_frame_brown" sprite and its UIButton on one object. Show omits
    /// that default name and prints any other sprite name set later.
    /// </summary>
    static UIButton Button(string name, Transform parent, EventDelegate.Callback onClick)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<UISprite>().spriteName = "btn_frame_brown";
        UIButton button = go.AddComponent<UIButton>();
        // The callback is appended to the button's onClick list, which NGUI runs when the object
        // receives OnClick.
        EventDelegate.Add(button.onClick, onClick);
        return button;
    }

    // a tween placed in the prefab, idle until the code plays it
    static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        tween.duration = duration;
        // Disabled so that it does not start by itself when its object is enabled.
        tween.enabled = false;
        return tween;
    }
}
