// The player's scene: the objects, components and inspector values a Unity scene would hold for the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using JalvaTia;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds scenes in code. Every object is created under an inactive root, its component fields are
/// assigned as an inspector would, buttons are wired with persistent calls, and the root is
/// activated last.
/// </summary>
public static class Scene
{
    /// <summary>How long one step of the hero takes, with a little to spare: what `press` waits.</summary>
    public static float StepTime = 0.25f;
    /// <summary>
    /// The floor sprite names, in one order shared by the game's ListFloor and by FloorSpawn's
    /// weights 8, 1 and 1.
    /// </summary>
    static readonly string[] Tiles = { "floor_0", "floor_1", "floor_2" };

    /// <summary>
    /// Every object gets a RectTransform, world and UI objects alike, and SetParent with false
    /// keeps the new object's default local placement under its parent.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        // An object made inactive here stays inactive after the root is activated, and so do its
        // children.
        g.SetActive(active);
        return g;
    }
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();
    static TextMeshProUGUI Tmp(string name, Transform parent) => Add<TextMeshProUGUI>(name, parent);
    /// <summary>
    /// Resources.Load gives null when there is no sprite at the path, which leaves that field
    /// empty.
    /// </summary>
    static Sprite Art(string path) => Resources.Load<Sprite>(path);

    /// <summary>Sets each named field of a component to a new text under it, as the inspector would.</summary>
    static void Texts(Component c, params string[] fields)
    {
        // Each name must be a public instance field, as the nameof arguments make sure. The text
        // object is named after its field, e.g. a child EnemyHp of the fight panel.
        foreach (var f in fields) c.GetType().GetField(f).SetValue(c, Tmp(f, c.transform));
    }

    /// <summary>A button whose click calls target.method, wired as a persistent call.</summary>
    static Button Btn(string name, Transform parent, Object target, string method, bool active = true)
    {
        var b = Add<Button>(name, parent, active);
        // Every button gets an Image, so `look` can report its tint.
        b.gameObject.AddComponent<Image>();
        // With a null target no call is wired here; BtnSave below adds its listener afterwards.
        if (target != null) b.onClick.AddPersistentListener(target, method);
        return b;
    }
    /// <summary>A button that shows or hides an object, as a scene wires GameObject.SetActive.</summary>
    static Button Toggle(string name, Transform parent, GameObject target, bool show)
    {
        var b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        // The call carries show as its argument, so one button shows the object and another hides
        // it.
        b.onClick.AddPersistentListener(target, nameof(GameObject.SetActive), show);
        return b;
    }

    /// <summary>Builds the game scene under one root that is activated last, so every field is set before Awake.</summary>
    public static GameObject Build()
    {
        var root = new GameObject("Scene");
        // Because the root starts inactive, no component under it wakes until the end of Build,
        // and by then every field below is set.
        root.SetActive(false);
        var r = root.transform;
        // Prefabs stays inactive, so the templates under it never run themselves, even after the
        // root activates.
        var prefabs = Go("Prefabs", r, false).transform;

        var audio = Go("Audio", r);
        audio.AddComponent<AudioPlayer>();
        var am = audio.AddComponent<AudioManager>();
        // Each config gives a clip name and its channel range, from to to.
        AudioManager.AudioClipConfig Clip(string n, int from, int to) => new AudioManager.AudioClipConfig { audioName = n, channelBegin = from, channelEnd = to };
        // Every music track gets 0..1, so the background tracks share a channel. The sounds get
        // ranges that meet end to end: good 0..2, door 2..4, fight 4..6, event 6..8.
        am.startupPools = new[]
        {
            new AudioManager.AuidioStartupPool { AudioBundleName = "music", AudioPath = "Audio",
                audioClipConfig = new[] { "sound_main", "sound_bg1", "sound_bg2", "sound_bg3", "sound_bg4", "sound_bg5", "sound_bg6" }.Select(n => Clip(n, 0, 1)).ToArray() },
            new AudioManager.AuidioStartupPool { AudioBundleName = "sound", AudioPath = "Audio",
                audioClipConfig = new[] { Clip("sound_good", 0, 2), Clip("sound_door", 2, 4), Clip("sound_fight", 4, 6), Clip("sound_event", 6, 8) } },
        };

        // Channel SDK, purchases, promotion, piracy check, ads.
        var sdk = Add<ChannelSDKPlugin>("ChannelSDK", r);
        var aibei = Add<AiBeiChannelConfig>("AiBei", sdk.transform);
        aibei.ChargeChannelName = "AiBei";
        aibei.AiBeiConfigData = new AiBeiConfig { m_appid = "tower", m_channelId = "1001" };
        var wufan = Add<WuFanChannelConfig>("WuFan", sdk.transform);
        wufan.ChargeChannelName = "WuFan";
        // Three purchasers built from (count, price): (60, 6f) gives productId diamond_60,
        // GoldCount 60, DefaultPrice 6 and identifier tower.diamond60.
        var purchasers = new[] { (60, 6f), (300, 30f), (680, 68f) }.Select(p => new IAPPurchaser
        { productId = "diamond_" + p.Item1, GoldCount = p.Item1, DefaultPrice = p.Item2, GooglePlayIdentifier = "tower.diamond" + p.Item1 }).ToList();
        // Both channels' product lists come from the same purchasers, so their ids, counts and
        // prices agree. Under the invariant culture set in Main, 6f.ToString() gives "6".
        aibei.ListProducts = purchasers.Select(p => new AiBeiProduct { PRODUCT_ID = p.GooglePlayIdentifier, PRODUCT_NAME = p.GoldCount + "钻石", MONEY = p.DefaultPrice.ToString(), VirtualCurrencyAmount = p.GoldCount.ToString() }).ToList();
        wufan.ListProducts = purchasers.Select(p => new WuFanConfig { PRODUCT_ID = p.GooglePlayIdentifier, PRODUCT_NAME = p.GoldCount + "钻石", MONEY = p.DefaultPrice.ToString(), VirtualCurrencyAmount = p.GoldCount.ToString() }).ToList();
        // The SDK plugin holds both channel configs, in this order.
        sdk.ListChannelConfig = new List<ChannelConfigBase> { aibei, wufan };
        Add<IAPServerValidate>("ServerValidate", r);
        var iap = Add<IAPManager>("IAP", r);
        // IAPManager gets the same purchaser objects the channel lists were made from.
        iap.ListIAPPurchaser = purchasers;
        Add<PromotionManager>("Promotion", r);
        var ads = Add<AdsMediation>("Ads", r);
        var interstitial = Add<AdmobInterstitial>("AdmobInterstitial", ads.transform);
        interstitial.AdapterName = "Admob"; interstitial.Weight = 1; interstitial.AndroidInterstitialID = "interstitial-unit";
        var video = Add<AdmobRewardedVideo>("AdmobRewardedVideo", ads.transform);
        video.AdapterName = "Admob"; video.Weight = 1; video.AndroidRewardedVideoID = "rewarded-unit";
        // Each bundle holds a single ad of weight 1, and both use an interval of 30 and the Turn
        // show type.
        ads.ListAdsConfig = new List<AdsConfigure>
        {
            new AdsConfigure { AdsBundleName = "Interstitial", AdType = AdsType.Interstitial, ShowInterval = 30, ShowType = AdsShowType.Turn, ListAds = new List<AdsBase> { interstitial } },
            new AdsConfigure { AdsBundleName = "RewardedVideo", AdType = AdsType.RewardedVideo, ShowInterval = 30, ShowType = AdsShowType.Turn, ListAds = new List<AdsBase> { video } },
        };

        // Tables and maps.
        var read = Go("Read", r).transform;
        foreach (var t in new[] { typeof(IReadGoods), typeof(IReadEnemy), typeof(IReadDoor), typeof(IReadWall), typeof(IReadNpc),
                                  typeof(IReadDialog), typeof(IReadStair), typeof(IReadStairUp), typeof(IReadStairDown) })
        {
            // Each reader is a child of Read named after its type.
            var reader = Go(t.Name, read).AddComponent(t);
            // The path drops the IRead prefix, so IReadStairUp reads Config/StairUp. Each of these
            // types needs a public field named Path.
            t.GetField("Path").SetValue(reader, "Config/" + t.Name.Substring("IRead".Length));
        }
        var heroMove = Add<IReadHeroMove>("HeroMove", r);
        heroMove.Path = "Config/HeroMove";
        var srcUnit = Add<IReadSrcUnit>("SrcUnit", r);
        srcUnit.MapPath = "UnitResources";
        var srcMap = Add<IReadSrcMap>("SrcMap", r);
        srcMap.MapPath = "Map/";
        var events = Add<IReadSpecialEvent>("Events", r);
        events.ListPath = new List<string> { "Event/Event1", "Event/Event2" };

        var unit = Go("Unit", prefabs);
        // The unit template: a SortingGroup on the unit and its sprite on a child, fading in and
        // out over 0.2 s.
        var uu = unit.AddComponent<UUnit>();
        uu.sortingGroup = unit.AddComponent<SortingGroup>();
        uu.spriteRenderer = Add<SpriteRenderer>("Sprite", unit.transform);
        uu.FadeInTime = 0.2f; uu.FadeOutTime = 0.2f;
        uu.LoweWall = Art("Wall/wall_low");
        // iData starts with an empty ElementData rather than null.
        uu.iData = new IData { elementData = new ElementData() };

        var global = Add<GlobalManager>("Global", r);
        // Saves go to /save, at most 10 of them, with an interval of 30.
        global.SaveDirectory = "/save";
        global.MaxSaveCount = 10;
        global.SaveInterval = 30;
        // A 13 by 13 map of 0.66-unit cells spans 8.58 units each way, and the 0.15 s MoveTime
        // fits within press's 0.25 s StepTime.
        global.GridSize = 0.66f; global.MapRow = 13; global.MapCol = 13; global.MoveTime = 0.15f;
        global.RoleAnimationRate = 0.3f;
        // Walls, enemies, NPCs and doors block the hero.
        global.ListBlockElement = new List<ElementType> { ElementType.wall, ElementType.enemy, ElementType.npc, ElementType.door };
        global.readSrcUnit = srcUnit; global.readSrcMap = srcMap; global.readHeroMove = heroMove; global.readSpecialEvent = events;
        // Global gets the same reader objects the game uses below, plus the Read parent and the
        // unit template.
        global.ReadParent = read; global.PrefabUnit = unit;

        // The map.
        var game = Add<IGameManager>("Game", r);
        game.gameObject.AddComponent<ControllerPC>();
        game.readSrcMap = srcMap;
        game.FloorConfigurePath = "FloorMap/";
        // The floor sprites, in Tiles order.
        game.ListFloor = Tiles.Select(t => Art("MapResources/" + t)).ToList();
        // All four bounds share one wall sprite.
        game.BoundUp = game.BoundDown = game.BoundLeft = game.BoundRight = Art("Wall/wall");
        // Bound, Floor, Wall and Units are empty layer objects directly under the root.
        game.BoundyLayer = Go("Bound", r).transform;
        game.FloorLayer = Go("Floor", r).transform;
        game.WallLayer = Go("Wall", r).transform;
        game.UnitLayer = Go("Units", r).transform;
        // The hero sits outside the layer objects, with its own SortingGroup and a sprite child.
        var hero = Add<UHero>("Hero", r);
        hero.gameObject.AddComponent<SortingGroup>();
        hero.spriteRenderer = Add<SpriteRenderer>("Sprite", hero.transform);
        game.uHero = hero;
        game.skeletonMazeFlyBack = Add<Spine.Unity.SkeletonAnimation>("MazeFlyBack", r);
        game.skeletonMazeFlySrc = Add<Spine.Unity.SkeletonAnimation>("MazeFlySrc", r);

        // Canvas is a plain object, and every panel below hangs from it.
        var canvas = Go("Canvas", r).transform;
        var pool = Add<PoolManager>("Pool", r);

        // HUD: arrows, panels opened by buttons, the debug floor jump.
        var hud = Go("HUD", canvas).transform;
        // Four arrows named ArrowUp, ArrowDown, ArrowLeft and ArrowRight, which `click` drives
        // through pointer down and up.
        foreach (var d in new[] { MoveDirecion.Up, MoveDirecion.Down, MoveDirecion.Left, MoveDirecion.Right })
        {
            var arrow = Add<OnButtonPressed>("Arrow" + d, hud);
            arrow.gameObject.AddComponent<Image>();
            arrow.Direcion = d;
        }
        // To jump floors, use `type LayerInput N` and then `click BtnGoLayer`, which calls gotMap.
        game.TextMapLayer = Add<InputField>("LayerInput", hud);
        Btn("BtnGoLayer", hud, game, nameof(IGameManager.gotMap));

        // Panels.
        var dialogue = Add<DialoguePanel>("DialoguePanel", canvas, false);
        dialogue.HeroHead = Art("Portrait/hero");
        dialogue.TextSentence = Tmp("Sentence", dialogue.transform);
        dialogue.ImageSpeaker = Add<Image>("Speaker", dialogue.transform);
        dialogue.BtnOk = Btn("BtnOk", dialogue.transform, dialogue, nameof(DialoguePanel.OnClickAction));
        dialogue.BtnConfirm = Btn("BtnConfirm", dialogue.transform, dialogue, nameof(DialoguePanel.OnClickActionAskYes));
        dialogue.BtnCancel = Btn("BtnCancel", dialogue.transform, dialogue, nameof(DialoguePanel.OnClickActionAskNo));
        game.dialoguePanel = dialogue;

        var fight = Add<FightPanel>("FightPanel", canvas);
        // Attack timings, in seconds.
        fight.AttackInterval = 0.1f; fight.MaxAttackTime = 1.5f; fight.MinAttackTime = 0.5f; fight.AttackSoundInterval = 0.1f;
        fight.ImageHero = Add<Image>("ImageHero", fight.transform);
        fight.ImageEnemy = Add<Image>("ImageEnemy", fight.transform);
        Texts(fight, nameof(fight.EnemyName), nameof(fight.EnemyHp), nameof(fight.EnemyAttack), nameof(fight.EnemyDefnese),
              nameof(fight.HeroHp), nameof(fight.HeroAttack), nameof(fight.HeroDefnese));
        // Boss and FirstAttack are hidden markers inside the fight panel.
        fight.Boss = Go("Boss", fight.transform, false);
        fight.FirstAttack = Go("FirstAttack", fight.transform, false);
        game.fightPanel = fight;

        var shop = Add<ShopPanel>("ShopPanel", canvas, false);
        shop.TextPrice = Tmp("Price", shop.transform);
        // Three shop options, each with a text and a buy button that has no call wired here.
        for (int i = 0; i < 3; i++)
        {
            var item = Add<UShopItem>("Option" + i, shop.transform);
            item.TextItem = Tmp("Text", item.transform);
            item.BtnBuy = Btn("BtnBuy", item.transform, null, null);
            shop.ListShopItem.Add(item);
        }
        Btn("BtnClose", shop.transform, shop, nameof(ShopPanel.Close));
        game.shopPanel = shop;

        var dark = Add<DarkPanel>("DarkPanel", canvas, false);
        // The dark panel's image is black with zero alpha, so it starts fully transparent.
        dark.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        dark.TextLayer = Add<Text>("Layer", dark.transform, false);
        // Showing a floor takes 0.3 s in, 0.4 s stay and 0.3 s out, 1 s in all.
        dark.LayerInTime = 0.3f; dark.LayerStayTime = 0.4f; dark.LayerOutTime = 0.3f;
        game.darkPanel = dark;

        var message = Add<Message>("Message", canvas);
        // Messages show for 1.5 s.
        message.ShowTime = 1.5f;
        message.TextMessage = Tmp("Text", message.transform);

        var bag = Add<BagPanel>("BagPanel", canvas);
        bag.Context = Go("Context", bag.transform).transform;
        bag.ImageTool = Add<Image>("ImageTool", bag.transform);
        Texts(bag, nameof(bag.TextToolName), nameof(bag.TextDescription));
        bag.ToolButton = Btn("BtnUse", bag.transform, bag, nameof(BagPanel.UseTools));
        bag.CountBG = Go("CountBG", bag.transform);
        bag.ToolCount = Tmp("ToolCount", bag.CountBG.transform);
        bag.UseZero = Go("UseZero", bag.transform);
        Btn("BtnClose", bag.transform, bag, nameof(BagPanel.ClosePanel));
        // The bag cell is a template under Prefabs and the pool's only prefab.
        var bagCell = Add<BagGoodCell>("BagGoodCell", prefabs);
        bagCell.ToolImage = bagCell.gameObject.AddComponent<Image>();
        Btn("BtnShow", bagCell.transform, bagCell, nameof(BagGoodCell.OnClickShowTool));
        pool.ListPrefabs = new List<GameObject> { bagCell.gameObject };
        Btn("BtnBag", hud, bag, nameof(BagPanel.OpenPanel));

        var flyCell = Add<UFlyCell>("FlyCell", prefabs);
        flyCell.gameObject.AddComponent<Image>();
        flyCell.Btn = Btn("Btn", flyCell.transform, flyCell, nameof(UFlyCell.OnClickGoLayer));
        flyCell.TextContext = Tmp("Text", flyCell.transform);
        // The fly cell uses floor_1 for not, floor_0 for yes and the up stair for in.
        flyCell.NotSprite = Art("MapResources/floor_1"); flyCell.YesSprite = Art("MapResources/floor_0"); flyCell.InSprite = Art("Unit/stair_up");
        var fly = Add<UFlyPanel>("FlyPanel", canvas, false);
        fly.PrefabsBtn = flyCell.gameObject;
        fly.Context = Go("Context", fly.transform).transform;
        // Floor 50 is the only floor listed as not flyable.
        fly.ListNotFlyLayer = new List<int> { 50 };
        Btn("BtnClose", fly.transform, fly, nameof(UFlyPanel.onClickClose));
        Btn("BtnFly", hud, fly, nameof(UFlyPanel.OpenPanel));

        var note = Add<NoteCell>("NoteCell", prefabs);
        note.TextContext = Tmp("Text", note.transform);
        var help = Add<HelpTips>("HelpPanel", canvas, false);
        help.PrefabsCell = note.gameObject;
        help.NoteParent = Go("Notes", help.transform).transform;
        help.ListHelp = new List<string> { "方向键或屏幕上的箭头移动勇士", "钥匙打开同色的门", "碰到怪物自动战斗", "背包里的道具点击后使用" };
        Btn("BtnClose", help.transform, help, nameof(HelpTips.onClickClose));
        // BtnHelp only shows the panel; hiding it goes through the panel's own BtnClose, which
        // calls onClickClose.
        Toggle("BtnHelp", hud, help.gameObject, true);

        // Diamond shop, gold shop, beginner gift, promotion.
        var rmbCell = Add<RMBCell>("RMBCell", prefabs);
        Texts(rmbCell, nameof(rmbCell.TextCount), nameof(rmbCell.TextPrice));
        rmbCell.BtnBuy = Btn("BtnBuy", rmbCell.transform, null, null);
        var shopCell = Add<ShopCell>("ShopCell", prefabs);
        shopCell.GoodsIcon = Add<Image>("Icon", shopCell.transform);
        Texts(shopCell, nameof(shopCell.GoodsName), nameof(shopCell.TextCount), nameof(shopCell.Price));
        shopCell.BtnBuy = Btn("BtnBuy", shopCell.transform, null, null);
        var line = Add<PerLineShop>("PerLine", prefabs);
        line.PerGoodsPrefabs = shopCell.gameObject;
        // A line of shop cells uses its own object as the parent of its goods.
        line.GoodsParent = line.transform;

        var diamondShop = Add<RMBShopManager>("DiamondShop", canvas, false);
        diamondShop.PerLineGoodsPrefabs = line.gameObject;
        diamondShop.NormalShop = Go("NormalShop", diamondShop.transform);
        diamondShop.BeginnerShop = Go("BeginnerShop", diamondShop.transform);
        diamondShop.LineGoodsParent = diamondShop.NormalShop.transform;
        diamondShop.LineBeginnerGoodsParent = diamondShop.BeginnerShop.transform;
        // One view per goods type, each with a name and an icon.
        diamondShop.ListShopViewConfigure = new List<ShopGoodsView>
        {
            new ShopGoodsView { GoodsName = "攻击", GoodsType = ShopGoodsType.Attack, GoodsIcon = Art("Unit/gem_red") },
            new ShopGoodsView { GoodsName = "防御", GoodsType = ShopGoodsType.Defense, GoodsIcon = Art("Unit/gem_blue") },
            new ShopGoodsView { GoodsName = "黄钥匙", GoodsType = ShopGoodsType.YellowKey, GoodsIcon = Art("Unit/key_yellow") },
            new ShopGoodsView { GoodsName = "蓝钥匙", GoodsType = ShopGoodsType.BlueKey, GoodsIcon = Art("Unit/key_blue") },
            new ShopGoodsView { GoodsName = "红钥匙", GoodsType = ShopGoodsType.RedKey, GoodsIcon = Art("Unit/key_red") },
        };
        // What each goods ID sells and for how many diamonds: attack_10 gives 10 attack for 30.
        diamondShop.ListShopConfigure = new List<ShopConfigure>
        {
            new ShopConfigure { ShopGoodsID = "attack_10", GoodsType = ShopGoodsType.Attack, Count = 10, DiamondPrice = 30 },
            new ShopConfigure { ShopGoodsID = "defense_10", GoodsType = ShopGoodsType.Defense, Count = 10, DiamondPrice = 30 },
            new ShopConfigure { ShopGoodsID = "yellow_key_5", GoodsType = ShopGoodsType.YellowKey, Count = 5, DiamondPrice = 20 },
            new ShopConfigure { ShopGoodsID = "blue_key_2", GoodsType = ShopGoodsType.BlueKey, Count = 2, DiamondPrice = 30 },
            new ShopConfigure { ShopGoodsID = "red_key_1", GoodsType = ShopGoodsType.RedKey, Count = 1, DiamondPrice = 50 },
        };
        // GoldShop and RMB are children of the diamond shop, so they are hidden whenever it is.
        var goldShop = Add<UGoldShop>("GoldShop", diamondShop.transform);
        Texts(goldShop, nameof(goldShop.TextRMB), nameof(goldShop.TextBeginnerRMB));
        Btn("BtnYellow", goldShop.transform, goldShop, nameof(UGoldShop.BuyYellow));
        Btn("BtnBlue", goldShop.transform, goldShop, nameof(UGoldShop.BuyBlue));
        Btn("BtnRed", goldShop.transform, goldShop, nameof(UGoldShop.BuyRed));
        Btn("BtnCoin", goldShop.transform, goldShop, nameof(UGoldShop.BuyCoid));
        Btn("BtnClose", goldShop.transform, goldShop, nameof(UGoldShop.onClickClosed));
        var rmb = Add<RMBManager>("RMB", diamondShop.transform);
        rmb.RMBCellPrefabs = rmbCell.gameObject;
        rmb.TextRMB = Tmp("TextRMB", rmb.transform);
        rmb.CellParent = Go("Cells", rmb.transform).transform;
        Btn("BtnClose", rmb.transform, rmb, nameof(RMBManager.OnClickClosed));
        diamondShop.RMBGO = rmb.gameObject;
        Btn("BtnRMB", diamondShop.transform, diamondShop, nameof(RMBShopManager.OPenRMB));
        // The diamond shop's own BtnClose hides it and the HUD's BtnShop shows it. With several
        // BtnClose objects about, `click DiamondShop/BtnClose` picks this one.
        Toggle("BtnClose", diamondShop.transform, diamondShop.gameObject, false);
        Toggle("BtnShop", hud, diamondShop.gameObject, true);

        var gift = Add<UIBeginnerGift>("BeginnerGift", canvas, false);
        gift.GiftBuyBtn = Btn("BtnBuy", gift.transform, gift, nameof(UIBeginnerGift.OnClickBuy));
        // The beginner package costs 6 and gives seven kinds of goods.
        gift.BeginnerPackageData = new BeginnerPackage
        {
            ProductName = "新手礼包", ProductId = "tower.beginner", Money = 6,
            ListBeginnerGifts = new[] { (PromotionType.Coin, 500), (PromotionType.Attack, 10), (PromotionType.Defense, 10), (PromotionType.Money, 60),
                                        (PromotionType.YellowKey, 5), (PromotionType.BlueKey, 2), (PromotionType.RedKey, 1) }
                .Select(g => new BeginnerGiftContent { Type = g.Item1, Count = g.Item2, TMCount = Tmp(g.Item1.ToString(), gift.transform) }).ToList(),
        };
        Toggle("BtnClose", gift.transform, gift.gameObject, false);
        Toggle("BtnGift", hud, gift.gameObject, true);

        var promotion = Add<UIPromotionManager>("PromotionUI", canvas);
        // The promotion button and panel start hidden under an active manager.
        promotion.BtnPromotion = Add<UIPromotionBtn>("PromotionButton", promotion.transform, false);
        promotion.BtnPromotion.BtnPromotion = Btn("Btn", promotion.BtnPromotion.transform, promotion, nameof(UIPromotionManager.OnClickBtnPromotion));
        var promotionPanel = Add<UIPromotion>("PromotionPanel", promotion.transform, false);
        promotionPanel.UIRoot = Go("Root", promotionPanel.transform);
        Texts(promotionPanel, nameof(promotionPanel.OriginalPrice), nameof(promotionPanel.SalePrice), nameof(promotionPanel.CoinsTotal));
        promotionPanel.UITitile = Add<Image>("Title", promotionPanel.UIRoot.transform);
        // Eight sprites shared by every product slot, in this order.
        var productArt = new[] { "gold", "gem_red", "gem_blue", "gold", "key_yellow", "key_blue", "key_red", "potion_red" }.Select(n => Art("Unit/" + n)).ToList();
        // Six product slots, all hidden at first.
        for (int i = 0; i < 6; i++)
        {
            var product = Add<PromotionProduct>("Product" + i, promotionPanel.UIRoot.transform, false);
            product.ProductView = Add<Image>("View", product.transform);
            product.ProductCount = Tmp("Count", product.transform);
            product.ListProductTexture = productArt;
            promotionPanel.ListPromotionProduct.Add(product);
        }
        // Buy and close on the panel call the manager, not the panel.
        Btn("BtnBuy", promotionPanel.transform, promotion, nameof(UIPromotionManager.OnClickBuy));
        Btn("BtnClose", promotionPanel.transform, promotion, nameof(UIPromotionManager.OnClickClose));
        promotion.uIPromotion = promotionPanel;

        // Start screen and saves.
        var tips = Add<UTips>("Tips", canvas);
        tips.TextTips = Tmp("Text", tips.transform);
        Btn("BtnOK", tips.transform, tips, nameof(UTips.onClickOK));
        Btn("BtnCancel", tips.transform, tips, nameof(UTips.onClickCancel));

        var start = Add<StartPannel>("StartPanel", canvas);
        // With a null target, the template's load button calls the cell's own onClickLoad.
        var saveCell = SaveCell("SaveCell", prefabs, null, nameof(USaveCell.onClickLoad));
        var load = Add<UIPaneSave>("LoadPanel", canvas, false);
        load.PrefabsSaveCell = saveCell.gameObject;
        load.CellParent = Go("Cells", load.transform).transform;
        // The continue row loads the autosave through the start panel.
        load.ContinueCell = SaveCell("ContinueCell", load.transform, start, nameof(StartPannel.onClickLoadAutoSaveGame));
        load.ContinueCell.BtnDelete.SetActive(false); // the autosave row only loads
        load.ContinueCell.BtnSave.SetActive(false);
        Toggle("BtnClose", load.transform, load.gameObject, false);
        start.LoadPanel = load;
        // The HUD's save button opens the load panel in its save mode (a listener: a persistent call can't carry the enum).
        Btn("BtnSave", hud, null, null).onClick.AddListener(() => load.SetLoadMode(LoadSaveMode.SaveCover));
        start.PanelStart = Go("PanelStart", start.transform);
        Btn("BtnStart", start.PanelStart.transform, start, nameof(StartPannel.OnClickStart));
        Btn("BtnLoad", start.PanelStart.transform, start, nameof(StartPannel.onClickOpenLoadPanel));
        // BtnSound is kept as the button's Image, not its Button.
        start.BtnSound = Btn("BtnSound", start.PanelStart.transform, start, nameof(StartPannel.onClickSound)).GetComponent<Image>();
        start.VersionName = Add<Text>("Version", start.PanelStart.transform);
        // The load-game choices start hidden beside the start choices.
        start.PanelLoadGame = Go("PanelLoadGame", start.transform, false);
        Btn("BtnContinue", start.PanelLoadGame.transform, start, nameof(StartPannel.onClickLoadAutoSaveGame));
        Btn("BtnNewGame", start.PanelLoadGame.transform, start, nameof(StartPannel.onClickNewGame));
        Btn("BtnLoad", start.PanelLoadGame.transform, start, nameof(StartPannel.onClickOpenLoadPanel));

        var signature = Add<SignatureVerify>("SignatureVerify", r);
        // Both prompts start hidden under the canvas.
        signature.DownloadOfficial = Go("DownloadOfficial", canvas, false);
        Btn("BtnDownload", signature.DownloadOfficial.transform, signature, nameof(SignatureVerify.OnClickDownload));
        signature.UpdateNewVersion = Go("UpdateNewVersion", canvas, false);
        Btn("BtnUpdate", signature.UpdateNewVersion.transform, signature, nameof(SignatureVerify.OnClickUpdate));
        Toggle("BtnClose", signature.UpdateNewVersion.transform, signature.UpdateNewVersion, false);

        // Activating the root last means every component under it wakes with its fields already
        // set.
        root.SetActive(true);
        return root;
    }

    /// <summary>One save slot row: figures, its blank placeholders and its buttons; its load button calls loadTarget (the cell itself when null).</summary>
    static USaveCell SaveCell(string name, Transform parent, Object loadTarget, string loadMethod)
    {
        var cell = Add<USaveCell>(name, parent);
        // The figures and buttons sit under Context, and the blank placeholders sit beside it.
        cell.GOContext = Go("Context", cell.transform);
        foreach (var f in new[] { nameof(cell.TextTime), nameof(cell.TextLifeTime), nameof(cell.TextHp), nameof(cell.TextAttack),
                                  nameof(cell.TextDefense), nameof(cell.TextMoney), nameof(cell.TextMaxLayer) })
            typeof(USaveCell).GetField(f).SetValue(cell, Tmp(f, cell.GOContext.transform));
        cell.BtnLoad = Btn("BtnLoad", cell.GOContext.transform, loadTarget ?? cell, loadMethod).gameObject;
        cell.BtnDelete = Btn("BtnDelete", cell.GOContext.transform, cell, nameof(USaveCell.onClickDelete)).gameObject;
        cell.BtnSave = Btn("BtnSave", cell.GOContext.transform, cell, nameof(USaveCell.onClickSaveCover)).gameObject;
        // Both blank parts start hidden, and BlankSave is a button that calls onClickSaveBlank.
        cell.GOBlank = Go("Blank", cell.transform, false);
        cell.GOBlankSave = Btn("BlankSave", cell.transform, cell, nameof(USaveCell.onClickSaveBlank), false).gameObject;
        return cell;
    }

    /// <summary>The floor generator tool's scene: FloorSpawn with the floor tiles and their weights.</summary>
    public static GameObject BuildFloorSpawn()
    {
        var root = new GameObject("FloorSpawnScene");
        // The same pattern as Build: an inactive root, activated once the fields are set.
        root.SetActive(false);
        var spawn = Add<FloorSpawn>("FloorSpawn", root.transform);
        spawn.inputField = Add<InputField>("FileName", root.transform);
        spawn.FloorParent = Go("Floor", root.transform).transform;
        // Zip pairs tiles with weights in order: floor_0 8, floor_1 1, floor_2 1, so floor_0
        // carries 8 of the 10.
        spawn.ListFloor = Tiles.Zip(new[] { 8, 1, 1 }, (t, w) => new FloorConfigure { FloorSprite = Art("MapResources/" + t), Weight = w }).ToList();
        root.SetActive(true);
        return root;
    }
}
