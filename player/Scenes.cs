/*
 * Builds the object trees that the game's scripts look up by path, before any of them wakes.
 * Register first builds the shared templates, pulls each one out of the root list with Host.Prefab
 * and keeps it in a field or under a resource path. It then registers the two scene builders,
 * which Host runs only when a scene is activated. The builders wire each dialog and widget to the
 * one Farmland component and to those templates, and Btn connects each button click to its
 * handler. Node walks a slash path, reusing what exists and creating what is missing, so later
 * calls can add components to nodes made earlier.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dialogs.InvestFund;
using Dialogs.ItemShop;
using Dialogs.PlantBrokenTip;
using Dialogs.RedeemShop;
using Dialogs.UseItem;
using Dialogs.WareHouse;
using Dialogs.Withdraw;
using GARTALIO;
using Game;
using Preload;
using Title;
using Utils;
using Widget;

namespace Player
{
    /// <summary>
    /// Builds in code what the game's two scenes and its prefabs hold: just the objects and
    /// components that the scripts look up, with blank named placeholder art, and every handler
    /// wired to its button.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// These templates are made once by BuildPrefabs and handed to scene components as prefab
        /// fields. Host.Prefab took them out of the root list, and unloading a scene destroys only
        /// roots, so they survive for every later build of GameScene.
        /// </summary>
        private static GameObject _incomeEffect;
        private static GameObject _redeemChild;
        private static GameObject _redeemIncomeEffect;
        private static GameObject _multipleChild;
        private static GameObject _plusEffect;
        private static GameObject _cashChild;
        private static GameObject _recordChild;

        public static void Register()
        {
            // Templates are built at once, before any scene, because the GameScene builder reads
            // these fields. They never wake, since Host wakes only objects that are in the scene.
            BuildPrefabs();
            Host.RegisterScene("TitleScene", BuildTitleScene);
            Host.RegisterScene("GameScene", BuildGameScene);
        }

        /// <summary>
        /// The object at the path of child names under parent (a root without it), made where
        /// missing.
        /// </summary>
        private static Transform Node(string path, Transform parent = null)
        {
            foreach (var part in path.Split('/'))
            {
                var next = parent == null ? Host.roots.FirstOrDefault(r => r.name == part)?.transform : parent.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    if (parent != null)
                    {
                        next.SetParent(parent);
                    }
                }
                parent = next;
            }
            return parent;
        }

        /// <summary>
        /// Each call adds a fresh component, even when one of that type is already there, so
        /// several calls on one path stack components on one object: SoundManager gets an
        /// AudioSource and then a SoundManager.
        /// </summary>
        private static T Add<T>(string path, Transform parent = null) where T : Component, new()
        {
            return Node(path, parent).gameObject.AddComponent<T>();
        }

        /// <summary>
        /// The Button and its listener are added together, so every button built here already calls
        /// its handler when it is clicked.
        /// </summary>
        private static void Btn(string path, UnityAction onClick, Transform parent = null)
        {
            Add<Button>(path, parent).onClick.AddListener(onClick);
        }

        /// <summary>
        /// The node is created if needed before it is deactivated. Children built under it keep
        /// their own active flag but are inactive in the hierarchy.
        /// </summary>
        private static void Hide(string path, Transform parent = null)
        {
            Node(path, parent).gameObject.SetActive(false);
        }

        private static Sprite Spr(string name)
        {
            return new Sprite { name = name };
        }

        private static Sprite[] Sprites(string prefix)
        {
            // Makes nine placeholder sprites: Sprites("plant") gives plant0 through plant8.
            return Enumerable.Range(0, 9).Select(i => Spr(prefix + i)).ToArray();
        }

        private static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        /// <summary>
        /// Lays out a plant entry on an existing node: the PlantChild component, an Icon, and a
        /// Progress image that holds Value and Count.
        /// </summary>
        private static void MakePlantChild(Transform t)
        {
            t.gameObject.AddComponent<PlantChild>();
            Add<Image>("Icon", t);
            Add<Image>("Progress", t);
            Add<Image>("Progress/Value", t);
            Add<Text>("Progress/Count", t);
        }

        private static void BuildPrefabs()
        {
            var preload = Add<SpritePreload>("SpritePreload");
            preload.plants = Sprites("plant");
            preload.brokenPlants = Sprites("brokenPlant");
            preload.plantIcons = Sprites("plantIcon");
            preload.plantSeeds = Sprites("plantSeed");
            preload.iconCoin = Spr("iconCoin");
            preload.iconHongbaobi = Spr("iconHongbaobi");
            // With this resource path a script can fetch the object through Resources.Load; the
            // object itself becomes a template outside any scene.
            Host.Prefab(preload.gameObject, "Prefabs/Preload/SpritePreload");

            Add<AudioSource>("SoundManager");
            var sound = Add<SoundManager>("SoundManager");
            sound.sfxButton = Clip("sfxButton");
            sound.sfxGetGold = Clip("sfxGetGold");
            sound.sfxSpend = Clip("sfxSpend");
            sound.sfxSuccess = Clip("sfxSuccess");
            sound.sfxFail = Clip("sfxFail");
            Host.Prefab(sound.gameObject, "Prefabs/Widget/SoundManager");

            Add<SpriteRenderer>("Toast");
            var toast = Add<Toast>("Toast");
            var toastText = Add<TextMesh>("Toast/Text");
            toastText.font = new Font { name = "font" };
            toastText.fontSize = 20;
            // The toast template gets no resource path and is reached only through
            // ToastManager.prefabToast. The manager is found by name on the next line while it is
            // still a root, and only then turned into a template.
            Host.Prefab(toast.gameObject);
            Add<ToastManager>("ToastManager").prefabToast = toast.gameObject;
            Host.Prefab(Node("ToastManager").gameObject, "Prefabs/Widget/ToastManager");

            Add<SpriteRenderer>("IncomeEffect");
            // The order matters here. Prefab removes the first IncomeEffect object from the roots,
            // so the Add of Image on the next line finds no root of that name and starts a second
            // object, which becomes the RedeemShop template. Without that removal, the Image and
            // the second IncomeEffect would land on the first object.
            _incomeEffect = Host.Prefab(Add<Game.IncomeEffect>("IncomeEffect").gameObject);
            Add<Image>("IncomeEffect");
            _redeemIncomeEffect = Host.Prefab(Add<Dialogs.RedeemShop.IncomeEffect>("IncomeEffect").gameObject);
            Add<Text>("PlusEffect");
            _plusEffect = Host.Prefab(Add<PlusEffect>("PlusEffect").gameObject);

            // Builds a redeem row: Background holds a plain Tag node, a coin image, a price text,
            // the redeem button, and four plant entries PlantChild0 to PlantChild3.
            var redeemChild = Add<RedeemChild>("RedeemChild");
            var t = redeemChild.transform;
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 300);
            Node("Background/Tag", t);
            Add<Image>("Background/Coin", t);
            Add<Text>("Background/Price", t);
            Btn("Background/BtnRedeem", redeemChild.OnBtnRedeemClick, t);
            for (var i = 0; i < 4; i++)
            {
                MakePlantChild(Node("Background/PlantParent/PlantChild" + i, t));
            }
            // This template goes to the redeem shop dialog as its row template instead of being
            // registered under a path.
            _redeemChild = Host.Prefab(t.gameObject);

            var multipleChild = Add<MultipleChild>("MultipleChild");
            t = multipleChild.transform;
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 200);
            Add<Text>("Background/Multiple", t);
            Add<Text>("Background/TimeSpan", t);
            Add<Image>("Background/ProgressValue", t);
            Btn("Background/BtnReceive", multipleChild.OnBtnReceiveClick, t);
            // The label is added after the button, so Find reuses the BtnReceive node for it.
            Add<Text>("Background/BtnReceive/Text", t);
            _multipleChild = Host.Prefab(t.gameObject);

            var cashChild = Add<CashChild>("CashChild");
            cashChild.sprCashChildBackgroundActivated = Spr("cashChildActivated");
            cashChild.sprCashChildBackgroundActivated2 = Spr("cashChildActivated2");
            cashChild.sprCashChildBackgroundNormal = Spr("cashChildNormal");
            cashChild.sprCashChildBackgroundNormal2 = Spr("cashChildNormal2");
            t = cashChild.transform;
            // Btn creates the Background node, and the next Add finds that node and puts the Image
            // beside the Button.
            Btn("Background", cashChild.OnBtnBackgroundClick, t);
            Add<Image>("Background", t);
            Add<Text>("Background/TextAmount", t);
            Add<Text>("Background/TextCount", t);
            _cashChild = Host.Prefab(t.gameObject);

            var recordChild = Add<RecordChild>("RecordChild");
            recordChild.colorStatusPass = new Color(0, 0.6f, 0, 1);
            recordChild.colorStatusDoing = new Color(1, 0.6f, 0, 1);
            recordChild.colorStatusRefuse = new Color(0.8f, 0, 0, 1);
            t = recordChild.transform;
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 120);
            foreach (var name in new[] { "Date", "Status", "Amount", "Message" })
            {
                Add<Text>("Background/" + name, t);
            }
            _recordChild = Host.Prefab(t.gameObject);
        }

        /// <summary>
        /// This runs inside scene activation while Host is in its building state, so no Awake runs
        /// until the whole scene exists; Host then wakes each active root in order.
        /// </summary>
        private static void BuildTitleScene()
        {
            var title = Add<TitleScene>("TitleScene");
            Add<Image>("UI/Loading/Progress");
            // The retry button is built before its parent is hidden. Hide deactivates only
            // AlertNoNetwork, so the button keeps its own active flag and can be tapped once the
            // alert is shown.
            Btn("UI/AlertNoNetwork/BtnRetry", title.OnAlertNoNetworkBtnRetryClick);
            Hide("UI/AlertNoNetwork");
            Node("UI/CheckNetwork");
        }

        private static void BuildGameScene()
        {
            Add<Camera>("Main Camera");
            Add<CameraResolutionAdapter>("Main Camera");
            Add<EventSystem>("EventSystem");
            var callback = Add<GartaLioCallback>("GartaLioCallback");
            var farmland = Add<Farmland>("Farmland");
            // The callback gets the same Farmland that the dialogs and the task bar are given
            // below.
            callback.farmland = farmland;
            farmland.prefabIncomeEffect = _incomeEffect;
            // Nine slots, Slot0 to Slot8, each hold a PlantField with its bubble and progress
            // sprites. A slot has no Button, so tap reaches it by message at a path such as
            // Farmland/Slots/Slot0/PlantField.
            for (var i = 0; i < 9; i++)
            {
                var field = Add<PlantField>("Farmland/Slots/Slot" + i + "/PlantField");
                field.sprBubbleAddSpeed = Spr("bubbleAddSpeed");
                field.sprBubbleBugging = Spr("bubbleBugging");
                field.sprBubbleCoin = Spr("bubbleCoin");
                field.sprBubbleHongbaobi = Spr("bubbleHongbaobi");
                field.sprProgressGrowing = Spr("progressGrowing");
                field.sprProgressBugging = Spr("progressBugging");
                var t = field.transform;
                t.gameObject.AddComponent<SpriteButton>().onClick.AddListener(field.OnBtnFieldElementClick);
                // Each slot holds a locked board with a coin and a price, and an active part with
                // plant, seed, bubble and progress sprites plus a progress text.
                Add<SpriteRenderer>("FieldLockedParent/Board/Coin", t);
                Add<TextMesh>("FieldLockedParent/Board/UnlockPrice", t);
                foreach (var name in new[] { "Plant", "Seed", "Bubble", "Progress/Value" })
                {
                    Add<SpriteRenderer>("FieldActiveParent/" + name, t);
                }
                Add<TextMesh>("FieldActiveParent/Progress/Text", t);
                Node("SowingEffect", t);
                Add<TextMesh>("AmountEffect", t);
            }
            Add<SpriteTargetGuide>("Farmland/GuideUnlockPlantField");
            Add<SpriteButton>("Farmland/WareHouse").onClick.AddListener(farmland.OnBtnWareHouseClick);

            Add<Text>("GameUI/Amount/Text");
            Add<Image>("GameUI/Amount/Coin");
            Btn("GameUI/Amount/Btn", farmland.OnBtnWithdrawClick);
            Node("GameUI/Amount/Btn/Dot");
            Btn("GameUI/BtnDailyDividend/Btn", farmland.OnBtnDailyDividendClick);
            Add<BtnDailyDividendEffect>("GameUI/BtnDailyDividend/Btn");
            Add<Text>("GameUI/BtnDailyDividend/Btn/Amount");
            Add<GUITargetGuide>("GameUI/BtnDailyDividend/Guide");
            Btn("GameUI/BtnRedeemShop", farmland.OnBtnRedeemShopClick);
            Btn("GameUI/BtnInvestFund", farmland.OnBtnInvestFundClick);
            Btn("GameUI/BtnItemShop", farmland.OnBtnItemShopClick);
            Btn("GameUI/BtnDuobao", farmland.OnBtnDuobaoClick);
            Add<BtnDuobao>("GameUI/BtnDuobao");
            Btn("GameUI/BtnBufferAddSpeed", farmland.OnBtnBufferAddSpeedClick);
            Add<BtnBufferAddSpeed>("GameUI/BtnBufferAddSpeed");
            // The task bar repeats the redeem row layout of Tag, coin, price and four plant
            // entries. It is built straight into the scene and has no redeem button.
            Add<RedeemTaskBar>("GameUI/RedeemTaskBar").farmland = farmland;
            Node("GameUI/RedeemTaskBar/Background/Tag");
            Add<Image>("GameUI/RedeemTaskBar/Background/Coin");
            Add<Text>("GameUI/RedeemTaskBar/Background/Price");
            for (var i = 0; i < 4; i++)
            {
                MakePlantChild(Node("GameUI/RedeemTaskBar/Background/PlantParent/PlantChild" + i));
            }
            Add<AdBanner>("GameUI/AdBanner");
            Node("IncomeEffectParent");

            // All dialogs hang under this one root, and the builder deactivates them together at
            // its end.
            var container = Node("DialogContainer");
            var wareHouse = Add<DialogWareHouse>("DialogWareHouse", container);
            wareHouse.farmland = farmland;
            // Each warehouse slot gets only an Icon and a Count under a plain PlantChild node,
            // without the PlantChild component or the Progress part that MakePlantChild adds.
            for (var i = 0; i < 9; i++)
            {
                Add<Image>("Background/Grid/Slot" + i + "/PlantChild/Icon", wareHouse.transform);
                Add<Text>("Background/Grid/Slot" + i + "/PlantChild/Count", wareHouse.transform);
            }
            Btn("BtnClose", wareHouse.OnBtnCloseClick, wareHouse.transform);

            var useItem = Add<DialogUseItem>("DialogUseItem", container);
            useItem.farmland = farmland;
            var u = useItem.transform;
            Add<Text>("Background/Title/Text", u);
            Add<Image>("Background/Center/ParentFreeCoin/Image", u);
            Node("Background/Center/ParentAddSpeed", u);
            Node("Background/Center/ParentBufferAddSpeed", u);
            Node("Background/Center/ParentDebugging", u);
            Add<Text>("Background/Message", u);
            Btn("Background/Bottom/ByItem/Button", useItem.OnBtnUseByItemClick, u);
            Add<Text>("Background/Bottom/ByItem/Message", u);
            Btn("Background/Bottom/ByAd/Button", useItem.OnBtnUseByAdClick, u);
            Add<Text>("Background/Bottom/ByAd/Message", u);
            Btn("BtnClose", useItem.OnBtnCloseClick, u);

            var brokenTip = Add<DialogPlantBrokenTip>("DialogPlantBrokenTip", container);
            brokenTip.farmland = farmland;
            Btn("BtnClose", brokenTip.OnBtnCloseClick, brokenTip.transform);

            var redeemShop = Add<DialogRedeemShop>("DialogRedeemShop", container);
            redeemShop.farmland = farmland;
            redeemShop.prefabRedeemChild = _redeemChild;
            redeemShop.prefabIncomeEffect = _redeemIncomeEffect;
            var r = redeemShop.transform;
            Node("IncomeEffectParent", r);
            Add<Image>("Background/Amount/Coin", r);
            Add<Text>("Background/Amount/Text", r);
            Node("Background/List/Viewport/Content", r);
            Btn("BtnClose", redeemShop.OnBtnCloseClick, r);

            var investFund = Add<DialogInvestFund>("DialogInvestFund", container);
            investFund.farmland = farmland;
            investFund.prefabMultipleChild = _multipleChild;
            var f = investFund.transform;
            Btn("Banner/BtnBuy", investFund.OnBtnBuyClick, f);
            Add<Text>("Banner/BtnBuy/Text", f);
            Add<Text>("Banner/CostAmount", f);
            Btn("Banner/BtnIntro", investFund.OnBtnShowDialogIntroClick, f);
            Add<Twinkle>("Banner/Twinkle", f);
            Add<BannerTitle>("Banner/Title", f);
            Node("List/Viewport/Content", f);
            Btn("DialogIntro/BtnHide", investFund.OnBtnHideDialogIntroClick, f);
            Hide("DialogIntro", f);
            Btn("BtnClose", investFund.OnBtnCloseClick, f);

            var itemShop = Add<DialogItemShop>("DialogItemShop", container);
            itemShop.farmland = farmland;
            itemShop.prefabPlusEffect = _plusEffect;
            var s = itemShop.transform;
            Add<Image>("Background/Amount/Coin", s);
            Add<Text>("Background/Amount/Text", s);
            // The cast on the first handler gives the array the element type of a string paired
            // with a UnityAction, and the second method group then converts to that type. Both
            // items get the same subtree: icon, count, buy button with its label, and tip.
            foreach (var (item, onClick) in new[] { ("ParentItemAddSpeed", (UnityAction)itemShop.OnBtnBuyItemAddSpeedClick), ("ParentItemDebugging", itemShop.OnBtnBuyItemDebuggingClick) })
            {
                var p = Node("Background/Content/" + item + "/Background", s);
                Add<Image>("Icon", p);
                Add<Text>("Count", p);
                Btn("Button", onClick, p);
                Add<Text>("Button/Text", p);
                Add<Text>("Tip", p);
            }
            Btn("BtnClose", itemShop.OnBtnCloseClick, s);

            var withdraw = Add<DialogWithdraw>("DialogWithdraw", container);
            withdraw.farmland = farmland;
            withdraw.colorCashTabTextActivated = new Color(1, 1, 1, 1);
            withdraw.colorCashTabTextNormal = new Color(0.5f, 0.5f, 0.5f, 1);
            withdraw.sprCashTabBackgroundActivated = Spr("cashTabActivated");
            withdraw.sprCashTabBackgroundNormal = Spr("cashTabNormal");
            var w = withdraw.transform;
            Add<Text>("Background/AmountBar/TextCoin", w);
            Add<Text>("Background/AmountBar/TextRMB", w);
            Btn("Background/BtnBindWx", withdraw.OnBtnWxBindClick, w);
            Add<Text>("Background/BtnBindWx/Text", w);
            for (var i = 0; i < 2; i++)
            {
                // Copying i is needed because the lambda captures the variable and a for loop has
                // a single i. Capturing i directly would make both tabs call OnTabSelected(2), its
                // value after the loop ends.
                var tab = i;
                Btn("Background/CashTabBar/Tab" + i, () => withdraw.OnTabSelected(tab), w);
                Add<Image>("Background/CashTabBar/Tab" + i, w);
                Add<Text>("Background/CashTabBar/Tab" + i + "/Text", w);
                Node("Background/CashBar/ArrowBar/Arrow" + i, w);
                // Each tab has its own content holder, and both use the cash row template.
                Add<CashContent>("Background/CashBar/ContentBar/Content" + i, w).prefabCashChild = _cashChild;
            }
            Add<Text>("Background/FubiBar/Amount/Value/Text", w);
            Btn("Background/FubiBar/BtnCash", withdraw.OnBtnCashClick, w);
            Add<Text>("Background/FubiBar/BtnCash/Cost", w);
            Btn("Background/FubiBar/BtnCash2", withdraw.OnBtnCashClick, w);
            Btn("Background/BtnRecords", withdraw.OnBtnRecordsClick, w);
            // The records dialog lives inside the withdraw dialog and is hidden on its own, so
            // opening the withdraw dialog still leaves the records hidden.
            var records = Add<DialogWithdrawRecords>("DialogWithdrawRecords", w);
            records.prefabRecordChild = _recordChild;
            Node("List/Viewport/Content", records.transform);
            Btn("BtnClose", records.OnBtnCloseClick, records.transform);
            Hide("DialogWithdrawRecords", w);
            Btn("BtnClose", withdraw.OnBtnCloseClick, w);

            // Every dialog starts inactive. Host wakes only objects that are active in the
            // hierarchy, so none of the dialogs gets Awake when the scene wakes.
            foreach (Transform dialog in container)
            {
                dialog.gameObject.SetActive(false);
            }
        }
    }
}
