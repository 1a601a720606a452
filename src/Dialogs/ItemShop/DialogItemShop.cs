/*
 * Runs the item shop dialog for two consumables, a speed-up item and a debugging item. Each item
 * offers one free batch claim and then a limited number of paid purchases. Awake caches child
 * transforms by hierarchy path and reads the video reward config. UpdateStep rewrites every label,
 * button state and alpha from GameData and UserData on each frame, so the buy handlers only need
 * to change the data and save it. Each buy handler passes through ClickLocker and then either
 * grants the free batch or charges through BusiApi.Payment. When payment fails, it opens the
 * free-coin dialog or shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;
using GARTALIO;
using Entities;
using GARTALIO.Entities;
using App;
using Game;
using Dialogs.UseItem;
using Preload;
using Widget;

namespace Dialogs.ItemShop
{
    public class DialogItemShop : MonoBehaviour
    {
        /// <summary>
        /// Supplies the use-item dialog that a failed payment opens in free-coin mode.
        /// </summary>
        public Farmland farmland;
        /// <summary>
        /// Prefab passed to PlusEffect.Create for the floating count shown above an item icon.
        /// </summary>
        public GameObject prefabPlusEffect;
        private SpritePreload _spritePreload;
        private Transform _objAmountCoin;
        private Transform _objAmountText;
        private Transform _objItemAddSpeedIcon;
        private Transform _objItemAddSpeedCount;
        private Transform _objItemAddSpeedBtn;
        private Transform _objItemAddSpeedBtnText;
        private Transform _objItemAddSpeedTip;
        private Transform _objItemDebuggingIcon;
        private Transform _objItemDebuggingCount;
        private Transform _objItemDebuggingBtn;
        private Transform _objItemDebuggingBtnText;
        private Transform _objItemDebuggingTip;
        /// <summary>
        /// Read once in Awake; its tvLimit caps how many times a failed payment redirects to the
        /// free-coin dialog instead of showing the insufficient-balance toast.
        /// </summary>
        private XSVideoRewardConfig _videoRewardConfig;

        /// <summary>
        /// Each path is relative to this dialog, so renaming a node in the prefab makes Find return
        /// null, and the first GetComponent call on it in UpdateStep then throws.
        /// </summary>
        private void Awake()
        {
            _spritePreload = SpritePreload.Get();
            _objAmountCoin = transform.Find("Background/Amount/Coin");
            _objAmountText = transform.Find("Background/Amount/Text");
            _objItemAddSpeedIcon = transform.Find("Background/Content/ParentItemAddSpeed/Background/Icon");
            _objItemAddSpeedCount = transform.Find("Background/Content/ParentItemAddSpeed/Background/Count");
            _objItemAddSpeedBtn = transform.Find("Background/Content/ParentItemAddSpeed/Background/Button");
            _objItemAddSpeedBtnText = transform.Find("Background/Content/ParentItemAddSpeed/Background/Button/Text");
            _objItemAddSpeedTip = transform.Find("Background/Content/ParentItemAddSpeed/Background/Tip");
            _objItemDebuggingIcon = transform.Find("Background/Content/ParentItemDebugging/Background/Icon");
            _objItemDebuggingCount = transform.Find("Background/Content/ParentItemDebugging/Background/Count");
            _objItemDebuggingBtn = transform.Find("Background/Content/ParentItemDebugging/Background/Button");
            _objItemDebuggingBtnText = transform.Find("Background/Content/ParentItemDebugging/Background/Button/Text");
            _objItemDebuggingTip = transform.Find("Background/Content/ParentItemDebugging/Background/Tip");
            _videoRewardConfig = GartaLioClient.BusiApi.GetVideoRewardConfig();
        }

        private void Start()
        {
            // The coin icon is set only here, once, from the money mode current at Start.
            _objAmountCoin.GetComponent<Image>().sprite = _spritePreload.GetIconMoneyMode();
        }

        private void Update()
        {
            // Escape goes through OnBtnCloseClick, so it obeys the same ClickLocker gate and plays
            // the same sound as the close button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }
            // Refreshing every frame keeps counts, prices and button states in step with GameData
            // after a purchase or any outside change, with no explicit refresh calls needed.
            UpdateStep();
        }

        private void UpdateStep()
        {
            // Balance line: the money mode label followed by the current amount.
            _objAmountText.GetComponent<Text>().text = UserData.Current.GetMoneyModeText() + "余额：" + UserData.Current.GetAmount();
            // ItemAddSpeed
            var objItemAddSpeedCount = _objItemAddSpeedCount.GetComponent<Text>();
            var objItemAddSpeedBtnText = _objItemAddSpeedBtnText.GetComponent<Text>();
            var objItemAddSpeedTip = _objItemAddSpeedTip.GetComponent<Text>();
            var objItemAddSpeedBtn = _objItemAddSpeedBtn.GetComponent<Button>();
            var objItemAddSpeedIcon = _objItemAddSpeedIcon.GetComponent<Image>();
            // Until the free batch is claimed, the button claims it; after that, it buys one item
            // for the configured price.
            objItemAddSpeedCount.text = "持有数量：" + GameData.Current.itemAddSpeedCount;
            // Free state: the button is always enabled and alpha is forced back to 1, which undoes
            // any dimming left over from the paid state.
            if (!GameData.Current.freeItemAddSpeedReceived)
            {
                objItemAddSpeedBtnText.text = "免费领取";
                objItemAddSpeedTip.text = "每日可以免费\n领取 " + GameItemConfig.FreeItemAddSpeedCountOneDay() + " 个";
                objItemAddSpeedBtn.interactable = true;
                var alpha = 1.0f;
                var color = objItemAddSpeedIcon.color;
                color.a = alpha;
                objItemAddSpeedIcon.color = color;
                color = objItemAddSpeedBtnText.color;
                color.a = alpha;
                objItemAddSpeedBtnText.color = color;
            }
            else
            {
                objItemAddSpeedBtnText.text = "售价：" + GameItemConfig.PriceOfItemAddSpeed();
                objItemAddSpeedTip.text = "今日还可以\n购买：" + GameData.Current.canBuyItemAddSpeedTimes + " 个";
                // Paid state: the button is enabled only while purchases remain. For example,
                // canBuyItemAddSpeedTimes of 2 gives alpha 1, while 0 disables the button and dims
                // the icon and label to 0.5.
                objItemAddSpeedBtn.interactable = GameData.Current.canBuyItemAddSpeedTimes > 0;
                var alpha = GameData.Current.canBuyItemAddSpeedTimes > 0 ? 1.0f : 0.5f;
                var color = objItemAddSpeedIcon.color;
                color.a = alpha;
                objItemAddSpeedIcon.color = color;
                color = objItemAddSpeedBtnText.color;
                color.a = alpha;
                objItemAddSpeedBtnText.color = color;
            }
            // ItemDebugging
            var objItemDebuggingCount = _objItemDebuggingCount.GetComponent<Text>();
            var objItemDebuggingBtnText = _objItemDebuggingBtnText.GetComponent<Text>();
            var objItemDebuggingTip = _objItemDebuggingTip.GetComponent<Text>();
            var objItemDebuggingBtn = _objItemDebuggingBtn.GetComponent<Button>();
            var objItemDebuggingIcon = _objItemDebuggingIcon.GetComponent<Image>();
            // The debugging item repeats the speed-up block, using its own GameData fields and
            // GameItemConfig values.
            objItemDebuggingCount.text = "持有数量：" + GameData.Current.itemDebuggingCount;
            if (!GameData.Current.freeItemDebuggingReceived)
            {
                objItemDebuggingBtnText.text = "免费领取";
                objItemDebuggingTip.text = "每日可以免费\n领取 " + GameItemConfig.FreeItemDebuggingCountOneDay() + " 个";
                objItemDebuggingBtn.interactable = true;
                var alpha = 1.0f;
                var color = objItemDebuggingIcon.color;
                color.a = alpha;
                objItemDebuggingIcon.color = color;
                color = objItemDebuggingBtnText.color;
                color.a = alpha;
                objItemDebuggingBtnText.color = color;
            }
            else
            {
                objItemDebuggingBtnText.text = "售价：" + GameItemConfig.PriceOfItemDebugging();
                objItemDebuggingTip.text = "今日还可以\n购买：" + GameData.Current.canBuyItemDebuggingTimes + " 个";
                objItemDebuggingBtn.interactable = GameData.Current.canBuyItemDebuggingTimes > 0;
                var alpha = GameData.Current.canBuyItemDebuggingTimes > 0 ? 1.0f : 0.5f;
                var color = objItemDebuggingIcon.color;
                color.a = alpha;
                objItemDebuggingIcon.color = color;
                color = objItemDebuggingBtnText.color;
                color.a = alpha;
                objItemDebuggingBtnText.color = color;
            }
        }

        private void PlayItemPlusAnimation(Vector3 startPosition, int count)
        {
            // The effect is parented under this dialog and starts 0.5 units right and 0.3 units up
            // from the given world position.
            PlusEffect.Create(prefabPlusEffect, transform, startPosition + new Vector3(0.5f, 0.3f, 0), count);
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
            // UpdateStep runs at once so the first visible frame already shows current values, not
            // whatever the labels held when the dialog was last hidden.
            UpdateStep();
            // Reports the window to AdApi under BannerDialogItemShop; HideDialog sends the
            // matching close notice.
            GartaLioClient.AdApi.OnGameWindowShow(XSAdSource.BannerDialogItemShop, 1);
        }

        public void HideDialog()
        {
            // The close notice is sent before deactivation, mirroring the order in ShowDialog.
            GartaLioClient.AdApi.OnGameWindowClose(XSAdSource.BannerDialogItemShop, 1);
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            // When ClickLocker.CanClick returns false, the click is dropped entirely and no sound
            // plays.
            if (!ClickLocker.CanClick())
            {
                return;
            }
            HideDialog();
            SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnBuyItemAddSpeedClick()
        {
            if (!ClickLocker.CanClick())
            {
                return;
            }
            // Free claim: set the flag, add the free amount, save, then animate that amount; the
            // flag switches the button to paid mode on the next UpdateStep.
            if (!GameData.Current.freeItemAddSpeedReceived)
            {
                GameData.Current.freeItemAddSpeedReceived = true;
                GameData.Current.itemAddSpeedCount += GameItemConfig.FreeItemAddSpeedCountOneDay();
                GameData.Current.Save();
                PlayItemPlusAnimation(_objItemAddSpeedIcon.position, GameItemConfig.FreeItemAddSpeedCountOneDay());
                SoundManager.Get().PlaySfxSuccess();
            }
            else
            {
                // The daily limit is rechecked here, so the handler does not depend on UpdateStep
                // having already disabled the button at zero.
                if (GameData.Current.canBuyItemAddSpeedTimes <= 0)
                {
                    ToastManager.ShowText("今日购买次数已用完，请明天再来");
                    SoundManager.Get().PlaySfxFail();
                    return;
                }
                // MakeTemporary is called before Payment, and TemporaryAddAmount runs only after a
                // successful payment; keep this order when changing the flow.
                UserData.Current.MakeTemporary();
                // A true result from Payment counts as success: the price is deducted, one
                // purchase is used up, one item is added and GameData is saved.
                if (GartaLioClient.BusiApi.Payment(XSAdSource.PayItemAddSpeed, GameItemConfig.PriceOfItemAddSpeed()))
                {
                    UserData.Current.TemporaryAddAmount(-GameItemConfig.PriceOfItemAddSpeed());
                    GameData.Current.canBuyItemAddSpeedTimes--;
                    GameData.Current.itemAddSpeedCount++;
                    GameData.Current.Save();
                    PlayItemPlusAnimation(_objItemAddSpeedIcon.position, 1);
                    SoundManager.Get().PlaySfxSpend();
                }
                else
                {
                    // Failed payment: while freeCoinReceivedTimes is below tvLimit, the shop
                    // closes and opens the use-item dialog in FreeCoin mode. For example, with
                    // tvLimit 3, values 0 to 2 redirect and 3 shows the insufficient-balance
                    // toast.
                    if (GameData.Current.freeCoinReceivedTimes < _videoRewardConfig.tvLimit)
                    {
                        HideDialog();
                        farmland.dialogUseItem.ShowDialog(DialogUseItem.Mode.FreeCoin, -1);
                    }
                    else
                    {
                        ToastManager.ShowText(UserData.Current.GetMoneyModeText() + "余额不足");
                        SoundManager.Get().PlaySfxFail();
                    }
                }
            }
        }

        public void OnBtnBuyItemDebuggingClick()
        {
            if (!ClickLocker.CanClick())
            {
                return;
            }
            // Same free-then-paid flow as the speed-up handler, using the debugging flags,
            // counters, price and the PayItemDebugging source.
            if (!GameData.Current.freeItemDebuggingReceived)
            {
                GameData.Current.freeItemDebuggingReceived = true;
                GameData.Current.itemDebuggingCount += GameItemConfig.FreeItemDebuggingCountOneDay();
                GameData.Current.Save();
                PlayItemPlusAnimation(_objItemDebuggingIcon.position, GameItemConfig.FreeItemDebuggingCountOneDay());
                SoundManager.Get().PlaySfxSuccess();
            }
            else
            {
                if (GameData.Current.canBuyItemDebuggingTimes <= 0)
                {
                    ToastManager.ShowText("今日购买次数已用完，请明天再来");
                    SoundManager.Get().PlaySfxFail();
                    return;
                }
                UserData.Current.MakeTemporary();
                if (GartaLioClient.BusiApi.Payment(XSAdSource.PayItemDebugging, GameItemConfig.PriceOfItemDebugging()))
                {
                    UserData.Current.TemporaryAddAmount(-GameItemConfig.PriceOfItemDebugging());
                    GameData.Current.canBuyItemDebuggingTimes--;
                    GameData.Current.itemDebuggingCount++;
                    GameData.Current.Save();
                    PlayItemPlusAnimation(_objItemDebuggingIcon.position, 1);
                    SoundManager.Get().PlaySfxSpend();
                }
                else
                {
                    if (GameData.Current.freeCoinReceivedTimes < _videoRewardConfig.tvLimit)
                    {
                        HideDialog();
                        farmland.dialogUseItem.ShowDialog(DialogUseItem.Mode.FreeCoin, -1);
                    }
                    else
                    {
                        ToastManager.ShowText(UserData.Current.GetMoneyModeText() + "余额不足");
                        SoundManager.Get().PlaySfxFail();
                    }
                }
            }
        }
    }
}
