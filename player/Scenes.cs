// The six scenes, built in code as the Unity editor would hold them: only the objects and
// references that the jobs touch, blank named placeholders for art and clips, and the values a
// designer would set in the inspector.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelmeRel;

/// <summary>
/// Each builder creates a scene's objects from nothing. Register files it under the name LoadScene
/// receives, as Program.Boot does with Init.
/// </summary>
public static class Scenes
{
    /// <summary>Loopback address of the subscription server (Alraren.url).</summary>
    public const string SubscriptionUrl = "http://localhost:18089/";

    public static void Register()
    {
        Engine.RegisterScene("Init", Init);
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("MainMenu", MainMenuScene);
        Engine.RegisterScene("Play", Play);
        Engine.RegisterScene("Shop", Shop);
        Engine.RegisterScene("LeaderBoard", LeaderBoard);
    }

    /// <summary>
    /// Parenting happens before deactivation. An object created active under an inactive parent is
    /// still not active in the hierarchy, as with Title under the hidden Popup.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Returns the new component, and its object is reached through gameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static T Art<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// Names run from prefix 0 to prefix count-1, so Arts&lt;Sprite&gt;("court", 3) gives court 0,
    /// court 1 and court 2.
    /// </summary>
    static T[] Arts<T>(string prefix, int count) where T : Object, new()
    {
        return Enumerable.Range(0, count).Select(i => Art<T>(prefix + " " + i)).ToArray();
    }

    /// <summary>
    /// length defaults to 0.5. Callers pass 1 for cheers and booing, 60 for music and 0.1 for the
    /// tap.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.5f)
    {
        return new AudioClip { name = name, length = length };
    }

    /// <summary>
    /// isTrigger decides what Program.Hit sends: OnTrigger messages with the ball's collider, or
    /// OnCollision messages with a Collision2D.
    /// </summary>
    static Collider2D Collider(GameObject go, bool trigger)
    {
        var collider = go.AddComponent<Collider2D>();
        collider.isTrigger = trigger;
        return collider;
    }

    static GameObject Prefab(string name)
    {
        return GameObject.Prefab(name);
    }

    static void Init()
    {
        // init is given the asset manager, the audio manager and the canvas built below.
        var init = Obj("GameInit").AddComponent<GameInit>();
        init.congratsOnSubscribeMessage = "Thank you for subscribing!";
        init.cannotConnectToServerMessage = "Cannot reach the time server.";

        var assets = Prefab("AssetManager").AddComponent<MyAssetManager>();
        assets.CoinPrefab = Prefab("Coin");
        assets.CoinPrefab.AddComponent<CoinInGame>();
        Collider(assets.CoinPrefab, true);
        // Four cheering views, each on its own object with an Animator and a MeshRenderer. The
        // array keeps the MeshRenderer.
        assets.CheeringView = Enumerable.Range(0, 4).Select(i =>
        {
            var view = Prefab("Person " + i);
            view.AddComponent<Animator>();
            return view.AddComponent<MeshRenderer>();
        }).ToArray();
        // Four sound arrays, one per view, each holding two clips of length 1: cheer 0a and cheer
        // 0b for index 0.
        assets.CheeringSounds = Enumerable.Range(0, 4).Select(i => new MyAssetManager.SoundArray { sounds = new[] { Clip("cheer " + i + "a", 1f), Clip("cheer " + i + "b", 1f) } }).ToArray();
        assets.CheeringMaterials = Arts<Material>("crowd", 2);
        // Ten court sprites, matched in count by the ten locked and ten unlocked shop backs below.
        assets.BackGrounds = Arts<Sprite>("court", 10);
        assets.Balls = Arts<Sprite>("ball", 30);
        assets.LockedBall = Art<Sprite>("locked ball");
        assets.ShopBackLocked = Arts<Sprite>("court locked", 10);
        assets.ShopBackUnLocked = Arts<Sprite>("court open", 10);
        // Five coin pack sprites, as many as the coins_ ids in the purchase list.
        assets.CoinPackSprites = Arts<Sprite>("coin pack", 5);
        assets.RandomBallPack = Art<Sprite>("ball pack");
        assets.LeftTabOrange = Art<Sprite>("tab left orange");
        assets.MiddleTabOrange = Art<Sprite>("tab middle orange");
        assets.RightTabOrange = Art<Sprite>("tab right orange");
        assets.LeftTabGreen = Art<Sprite>("tab left green");
        assets.MiddleTabGreen = Art<Sprite>("tab middle green");
        assets.RightTabGreen = Art<Sprite>("tab right green");
        assets.BackgroundMusic = Clip("music", 60f);
        assets.BallHitGroundSound = Clip("ball ground");
        assets.BallHitBoardSound = Clip("ball board");
        assets.BallHitRingSound = Clip("ball ring");
        assets.ScoreSound = Clip("score");
        assets.GameOverSound = Clip("game over");
        assets.CoinSound = Clip("coin");
        assets.InNetSound = Clip("in net");
        assets.BuySound = Clip("buy");
        assets.StartGameWhistle = Clip("whistle");
        assets.BallTapSound = Clip("tap", 0.1f);
        assets.BooingSound = Clip("booing", 1f);
        assets.lineRenderer = Prefab("NetLine");
        assets.lineRenderer.AddComponent<LineRenderer>();
        init.AssetManagerPrefab = assets.gameObject;

        var audio = Prefab("AudioManager").AddComponent<AudioManager>();
        // Four AudioSources, each on its own child of the audio manager, so Program.Show lists
        // each one with its volume.
        audio.MusicAudioSource = Add<AudioSource>("Music", audio.gameObject);
        audio.VoiceAudioSource = Add<AudioSource>("Voice", audio.gameObject);
        audio.SoundEffectAudioSource = Add<AudioSource>("Effects", audio.gameObject);
        audio.BallAudioSource = Add<AudioSource>("Ball", audio.gameObject);
        init.AudioManagerPrefab = audio.gameObject;

        var canvas = Obj("Canvas");
        init.Canvas = canvas;
        var gold = Add<AddGoldUI>("GoldUI", canvas);
        // Gold starts inactive. AddGoldUI.Show switches it and refreshes the number.
        gold.GoldGO = Obj("Gold", gold.gameObject, false);
        gold.GoldText = gold.GoldGO.AddComponent<FarsiText>();

        var popup = Add<BasePopup>("BasePopup", canvas);
        // Popup starts inactive while both layouts under it are active. BasePopup.Open leaves
        // exactly one of them on and then shows the popup.
        popup.PopupGO = Obj("Popup", popup.gameObject, false);
        popup.Title = Add<FarsiText>("Title", popup.PopupGO);
        popup.Message = Add<Text>("Message", popup.PopupGO);
        popup.YesNoLayout = Obj("YesNo", popup.PopupGO);
        popup.CloseLayout = Obj("Ok", popup.PopupGO);

        var reward = Add<RewardScreen>("RewardScreen", canvas);
        reward.PanelGO = Obj("Reward", reward.gameObject, false);
        reward.RewardText = Add<FarsiText>("Gift", reward.PanelGO);
        reward.TotalText = Add<FarsiText>("Total", reward.PanelGO);

        var offer = Add<MysteryBallsOfferPopup>("MysteryBallsOfferPopup", canvas);
        offer.PopupGO = Obj("Offer", offer.gameObject, false);
        offer.PriceText = Add<FarsiText>("Price", offer.PopupGO);
        offer.BuyButton = Obj("Buy", offer.PopupGO);
        offer.CloseButton = Obj("Close", offer.PopupGO);
        // Four slots, each carrying its Image and Button on the slot object itself, with a hidden
        // QuestionMark child.
        offer.MysteryBalls = Enumerable.Range(0, 4).Select(i =>
        {
            var slot = Add<MysteryBall>("Slot " + i, offer.PopupGO);
            slot.BallImage = slot.gameObject.AddComponent<Image>();
            slot.BallButton = slot.gameObject.AddComponent<Button>();
            slot.QuestionMark = Obj("QuestionMark", slot.gameObject, false);
            return slot;
        }).ToArray();

        Add<InterestialAdManager>("AdManager", canvas).ZoneId = "rewarded-video";

        // The wait overlay starts hidden. introText holds three pages, and url comes from
        // SubscriptionUrl.
        var alraren = Obj("Alraren").AddComponent<Alraren>();
        alraren.waitOverlay = Obj("WaitOverlay", alraren.gameObject, false);
        alraren.Market = Markets.Charkhoone;
        alraren.introText = new[] { "Tap to keep the ball up.", "Score in the hoops from both sides.", "Subscribe for a daily gift of gold." };
        alraren.inviteText = "Invite your friends";
        alraren.url = SubscriptionUrl;
        alraren.unsubMessage = "Your subscription is cancelled.";
        alraren.iap = alraren.gameObject.AddComponent<CharkhooneIAP>();
        // Of the eight ids, the five starting with coins and ball_pack are consumable. remove_ads
        // and daily_subscription are not, and the latter is also named as the daily subscription
        // item.
        alraren.iap.items = new[] { "coins_1", "coins_2", "coins_3", "coins_4", "coins_5", "ball_pack", "remove_ads", "daily_subscription" }
            .Select(id => new ItemData { ItemId = id, IsConsumable = id.StartsWith("coins") || id == "ball_pack" }).ToArray();
        alraren.iap.dailySubscriptionItem = "daily_subscription";
    }

    static void Intro()
    {
        var root = Obj("IntroRoot");
        var window = Add<IntroWindow>("IntroWindow", root);
        // myGameObject points at the window's own object.
        window.myGameObject = window.gameObject;
        window.text = Add<Text>("Page", window.gameObject);
        window.inviteButtonText = Add<Text>("Invite", window.gameObject);
        // OtherPages, holding Next, starts shown. LastPage, holding Register and Continue, starts
        // hidden. NormalVersion is shown and LimitedVersion hidden.
        window.otherPagesLayout = Obj("OtherPages", window.gameObject);
        Obj("Next", window.otherPagesLayout);
        window.lastPageLayout = Obj("LastPage", window.gameObject, false);
        Obj("Register", window.lastPageLayout);
        Obj("Continue", window.lastPageLayout);
        window.normalVersionButton = Obj("NormalVersion", window.gameObject);
        window.limitedTimeVersionButton = Obj("LimitedVersion", window.gameObject, false);
        window.windowAnimator = window.gameObject.AddComponent<Animator>();

        // The message box sits at the scene root, and its Box starts hidden. Both the Question and
        // Ok layouts start active under Box.
        var box = Add<MessageBox>("MessageBox");
        box.myGameObject = Obj("Box", box.gameObject, false);
        box.messageText = Add<Text>("Message", box.myGameObject);
        box.questionLayout = Obj("Question", box.myGameObject);
        box.messageLayout = Obj("Ok", box.myGameObject);

        var phone = Add<GetPhoneSceneController>("GetPhone");
        // The controller's root is IntroRoot. The phone section and its input field are added
        // under that root beside the window.
        phone.rootGameObject = root;
        phone.phoneSectionGameObject = Obj("PhoneSection", root);
        phone.inputfield = Add<InputField>("Phone", phone.phoneSectionGameObject);
        phone.introWindow = window;
        phone.messageBox = box;
        // tooLong and tooShort keep a {0} slot for a digit count.
        phone.tooLong = "The number is {0} digits too long.";
        phone.tooShort = "The number is {0} digits too short.";
        phone.wrongFormat = "The number must start with 09.";
        phone.illegalCharacters = "Use digits only.";
        phone.exitConfirmText = "Quit the game?";
        // The window and the controller refer to each other: phone.introWindow above,
        // window.controller here.
        window.controller = phone;
    }

    static void MainMenuScene()
    {
        var menu = Obj("MainMenu").AddComponent<MainMenu>();
        var go = menu.gameObject;
        // Settings, Offer, Connecting and BlockScreen start hidden. Subscribe and Unsubscribe are
        // both shown when the scene is built.
        menu.SettingGO = Obj("Settings", go, false);
        menu.subscribeButton = Obj("Subscribe", go);
        menu.unsubscribeButton = Obj("Unsubscribe", go);
        menu.OfferButtonGO = Obj("Offer", go, false);
        menu.ConnectingGO = Obj("Connecting", go, false);
        menu.blockScreenGameObject = Obj("BlockScreen", go, false);
        menu.errorHeader = "Error";
        menu.errorText = "Could not cancel: {0}";
        menu.ScoreModeGO = Obj("ScoreMode", go);
        menu.TimeModeGO = Obj("TimeMode", go);
        menu.FreeGift = Obj("FreeGift", go);
        // Both gift layouts start active under FreeGift.
        menu.getFreeGiftLayout = Obj("GetGift", menu.FreeGift);
        menu.timeLayout = Obj("GiftTime", menu.FreeGift);
        menu.timeText = Add<FarsiText>("Time", menu.timeLayout);
        menu.FreeGoldForVideo = Obj("VideoForGold", go);
        menu.GameMode = Obj("GameMode", go);

        // The register popup is built inactive at the scene root, with Message, NotValid and
        // Connecting hidden inside it. The menu keeps only its GameObject.
        var register = Add<RegisterPopup>("RegisterPopup", null, false);
        register.inputName = Add<InputField>("Name", register.gameObject);
        register.Message = Add<FarsiText>("Message", register.gameObject, false);
        register.NotValidGO = Obj("NotValid", register.gameObject, false);
        register.RegisterButton = Add<Button>("RegisterButton", register.gameObject);
        // The label is a child of the button's object.
        register.ButtonText = Add<FarsiText>("Label", register.RegisterButton.gameObject);
        register.ConnectingGO = Obj("Connecting", register.gameObject, false);
        menu.RegisterPopUp = register.gameObject;
    }

    static void Play()
    {
        // The camera carries CameraShake, which CameraShake.Instance finds by type.
        Add<Camera>("Main Camera").gameObject.AddComponent<CameraShake>();
        var gm = Obj("GameManager").AddComponent<GameManager>();
        var go = gm.gameObject;
        // localPosition is relative to the GameManager object, so BallStart sits two units below
        // it.
        gm.BallStart = Obj("BallStart", go).transform;
        gm.BallStart.localPosition = new Vector3(0, -2);
        gm.DummyObjectParrenTransform = Obj("Dummies", go).transform;

        // The ball gets a Rigidbody2D, a solid collider, a SpriteRenderer and a hidden Fire child.
        var ball = Prefab("Ball").AddComponent<BasketBall>();
        ball.gameObject.AddComponent<Rigidbody2D>();
        Collider(ball.gameObject, false);
        ball.BallSpriteRenderer = ball.gameObject.AddComponent<SpriteRenderer>();
        ball.FireBallParticleGO = Obj("Fire", ball.gameObject, false);
        gm.BallPrefab = ball.gameObject;
        gm.HoopPrefabLeft = Hoop("HoopLeft");
        gm.HoopPrefabRight = Hoop("HoopRight");

        var hud = Obj("Hud", go);
        gm.TimeBar = Add<Image>("TimeBar", hud);
        // The tutorial screen and strength bar start hidden. The bar's Image sits on that hidden
        // object.
        gm.TutorialScreen = Obj("Tutorial", hud, false);
        gm.StrengthBarGO = Obj("StrengthBar", hud, false);
        gm.StrengthBar = gm.StrengthBarGO.AddComponent<Image>();
        gm.Score = Add<FarsiText>("Score", hud);
        gm.ScoreAnimator = gm.Score.gameObject.AddComponent<Animator>();
        gm.GoldAmount = Add<FarsiText>("Gold", hud);
        gm.PauseButton = Obj("PauseButton", hud);
        gm.BackGroundSpriteRenderer = Add<SpriteRenderer>("Background", go);
        // Colour components run from 0 to 1, so this is pure red.
        gm.SlowMotionTimerColor = new Color(1, 0, 0);
        gm.FallHeightCombo = 3f;

        // The pause menu starts inactive with a CanvasGroup. Once shown, Program.Show prints
        // hidden for it while its alpha is below 1.
        var pause = Add<PauseMenu>("PauseMenu", go, false);
        gm.PauseMenu = pause.gameObject;
        pause.canvasGroup = pause.gameObject.AddComponent<CanvasGroup>();
        pause.musicToggle = Add<Toggle>("Music", pause.gameObject);
        // Each off image is a child of its toggle, so it is hidden whenever the toggle's object
        // is.
        pause.musicOffImage = Add<Image>("MusicOff", pause.musicToggle.gameObject);
        pause.soundToggle = Add<Toggle>("Sound", pause.gameObject);
        pause.soundOffImage = Add<Image>("SoundOff", pause.soundToggle.gameObject);
        pause.removeAdButton = Obj("RemoveAds", pause.gameObject);
        pause.adsRemovedText = Obj("AdsRemoved", pause.gameObject, false);

        // The end screen also starts inactive, with a CanvasGroup beside its EndGameScreen
        // component.
        var end = Obj("EndGameScreen", go, false);
        end.AddComponent<CanvasGroup>();
        gm.EndGameScreen = end.AddComponent<EndGameScreen>();
        gm.EndGameScreen.OfferButtonGO = Obj("Offer", end);
        gm.EndGameScreen.FreeGoldForVideo = Obj("VideoForGold", end);
        gm.EndGameScreen.GetFreeGiftText = Add<FarsiText>("FreeGift", end);

        gm.ComboMessage = Add<ComboMessage>("ComboMessage", hud);
        gm.ComboMessage.ComboType = Add<FarsiText>("Type", gm.ComboMessage.gameObject);
        gm.ComboMessage.ComboAmount = Add<FarsiText>("Amount", gm.ComboMessage.gameObject);
        gm.ComboMessage.Animator = gm.ComboMessage.gameObject.AddComponent<Animator>();

        var person = Prefab("Person").AddComponent<CheeringPeople>();
        person.ViewParrent = Obj("View", person.gameObject).transform;
        gm.CheeringPeoplePrefab = person;
        gm.CheeringParrent = Obj("Crowd", go).transform;
        gm.CheeringPeoples = new List<CheeringPeople>();
        // Seven spots: mirrored pairs at ±3, ±2.4 and ±1.8, and one at -1.2. Each has z equal to
        // its index, so Stand 2 sits at (-2.4, 0, 2) under Crowd.
        float[] stands = { -3f, 3f, -2.4f, 2.4f, -1.8f, 1.8f, -1.2f };
        gm.CrowdStandLocs = stands.Select((x, i) =>
        {
            var spot = Obj("Stand " + i, gm.CheeringParrent.gameObject).transform;
            spot.localPosition = new Vector3(x, 0, i);
            return spot;
        }).ToArray();

        // One DrawLine per side, named NetLeft or NetRight, each with an empty renderer list and
        // its own blank net material.
        foreach (var dir in new[] { EDir.Left, EDir.Right })
        {
            var net = Add<DrawLine>(dir == EDir.Left ? "NetLeft" : "NetRight", go);
            net.dir = dir;
            net.lineRenderers = new List<LineRenderer>();
            net.NetMaterial = Art<Material>("net");
        }
        // Floor and Platform sit at the scene root with solid colliders, so Program.Hit sends them
        // OnCollision messages.
        Collider(Add<Floor>("Floor").gameObject, false);
        var platform = Add<SemiInteractable>("Platform");
        Collider(platform.gameObject, false);
    }

    /// <summary>
    /// A hoop has two trigger colliders (UpCollider, DownCollider), three solid parts and a trigger
    /// on its own object. AllCollider2Ds keeps these six in that order. "hit HoopLeft/UpCollider"
    /// would send OnTriggerEnter2D.
    /// </summary>
    static GameObject Hoop(string name)
    {
        var hoop = Prefab(name).AddComponent<Hoop>();
        var go = hoop.gameObject;
        hoop.Anchor = Obj("Anchor", go).transform;
        hoop.Hinge = Obj("Hinge", go).transform;
        hoop.CoinLocs = new[] { Obj("CoinSpot 0", go).transform, Obj("CoinSpot 1", go).transform };
        hoop.lineRenderers = new List<LineRenderer>();
        var up = Add<HoopUpCollider>("UpCollider", go);
        up.ThisHoop = hoop;
        var down = Add<HoopDownCollider>("DownCollider", go);
        down.ThisHoop = hoop;
        var colliders = new List<Collider2D> { Collider(up.gameObject, true), Collider(down.gameObject, true) };
        foreach (var part in new[] { HoopPart.EHoopPartType.Back, HoopPart.EHoopPartType.RingFront, HoopPart.EHoopPartType.RingBack })
        {
            var hoopPart = Add<HoopPart>(part.ToString(), go);
            hoopPart.HoopPartType = part;
            hoopPart.Hoop = hoop;
            colliders.Add(Collider(hoopPart.gameObject, false));
        }
        colliders.Add(Collider(go, true));
        hoop.AllCollider2Ds = colliders.ToArray();
        var net = Obj("Net", go);
        // Three start and three end transforms, all under one Net object.
        hoop.starts = Enumerable.Range(0, 3).Select(i => Obj("Start " + i, net).transform).ToArray();
        hoop.ends = Enumerable.Range(0, 3).Select(i => Obj("End " + i, net).transform).ToArray();
        return go;
    }

    static void Shop()
    {
        // Three tabs, each with an item parent carrying a GridLayoutGroup. Only the court and ball
        // tabs get a Scrollbar.
        var shop = Obj("ShopManager").AddComponent<ShopManager>();
        var go = shop.gameObject;
        shop.CourtShop = Obj("CourtShop", go);
        shop.BallSHop = Obj("BallShop", go);
        shop.CoinShop = Obj("CoinShop", go);
        shop.CourtItemParrent = Obj("Courts", shop.CourtShop).transform;
        shop.BallItemParrent = Obj("Balls", shop.BallSHop).transform;
        shop.CoinPackParrent = Obj("Coins", shop.CoinShop).transform;
        shop.CourtScrollbar = Add<Scrollbar>("CourtScroll", shop.CourtShop);
        shop.BallScrollbar = Add<Scrollbar>("BallScroll", shop.BallSHop);
        shop.CourtLayoutGroup = shop.CourtItemParrent.gameObject.AddComponent<GridLayoutGroup>();
        shop.BallLayoutGroup = shop.BallItemParrent.gameObject.AddComponent<GridLayoutGroup>();
        shop.CoinLayoutGroup = shop.CoinPackParrent.gameObject.AddComponent<GridLayoutGroup>();
        shop.SelectButton = Obj("Select", go);
        shop.CourtTabImage = Add<Image>("CourtTab", go);
        shop.BallTabImage = Add<Image>("BallTab", go);
        shop.CoinTabImage = Add<Image>("CoinTab", go);
        shop.BackImage = Add<Image>("Back", go);

        // The court item shows its name and price with FarsiText. The ball item below uses plain
        // Text and keeps its active back as an object, not an Image.
        var court = Prefab("CourtItem").AddComponent<ShopBackGroundItemView>();
        court.Name = Add<FarsiText>("Name", court.gameObject);
        court.BallNumberToOpen = Add<FarsiText>("Price", court.gameObject);
        court.Image = court.gameObject.AddComponent<Image>();
        court.CheckMarkImage = Add<Image>("Check", court.gameObject);
        court.ActiveBackImage = Add<Image>("Active", court.gameObject);
        shop.CourtItemViewPrefab = court.gameObject;

        var ball = Prefab("BallItem").AddComponent<ShopBallItemView>();
        ball.Name = Add<Text>("Name", ball.gameObject);
        ball.CoinNumberToOpen = Add<Text>("Price", ball.gameObject);
        ball.Image = ball.gameObject.AddComponent<Image>();
        ball.CheckMarkImage = Add<Image>("Check", ball.gameObject);
        ball.ActiveBackImage = Obj("Active", ball.gameObject);
        ball.LockImage = Add<Image>("Lock", ball.gameObject);
        shop.BallItemViewPrefab = ball.gameObject;

        var coins = Prefab("CoinItem").AddComponent<CoinPackShopItem>();
        coins.Name = Add<FarsiText>("Name", coins.gameObject);
        coins.GoldAmount = Add<FarsiText>("Gold", coins.gameObject);
        coins.Price = Add<FarsiText>("Price", coins.gameObject);
        coins.Image = coins.gameObject.AddComponent<Image>();
        shop.CoinPackViewPrefab = coins.gameObject;
    }

    static void LeaderBoard()
    {
        // Two tabs and two boards, both boards built the same way by View.
        var manager = Obj("LeaderBoardManager").AddComponent<LeaderBoardManager>();
        manager.ScoreTabGO = Obj("ScoreTab", manager.gameObject);
        manager.TimeTabGO = Obj("TimeTab", manager.gameObject);
        manager.ScoreLeaderBoard = View("ScoreBoard", manager.gameObject);
        manager.TimeLeaderBoard = View("TimeBoard", manager.gameObject);
    }

    /// <summary>
    /// Rows starts with a Header child, so rows added later come after index 0. Row sets up both
    /// the row prefab and the separate PlayerRow outside Rows.
    /// </summary>
    static LeaderBoardView View(string name, GameObject parent)
    {
        var view = Add<LeaderBoardView>(name, parent);
        view.LeaderBoardElementParrent = Obj("Rows", view.gameObject).transform;
        Obj("Header", view.LeaderBoardElementParrent.gameObject);
        view.LeaderBoardElement = Prefab("Row");
        Row(view.LeaderBoardElement);
        view.PlayerElement = Row(Obj("PlayerRow", view.gameObject));
        return view;
    }

    /// <summary>
    /// Adds the element to the given object plus three FarsiText children: Rank, Name and Score. It
    /// returns the component, which View keeps as PlayerElement.
    /// </summary>
    static LeaderBoardElement Row(GameObject go)
    {
        var row = go.AddComponent<LeaderBoardElement>();
        row.Rank = Add<FarsiText>("Rank", go);
        row.Name = Add<FarsiText>("Name", go);
        row.Score = Add<FarsiText>("Score", go);
        return row;
    }
}
