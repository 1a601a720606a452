/*
 * Shows a modal that offers one of four boosts for a field, paid for with an owned item or with a
 * rewarded video. ShowDialog stores the mode and field number. UpdateDisplay then chooses which
 * centre panel and bottom options are visible, and UpdateStep refreshes the counters and button
 * states from GameData every frame while the dialog is active. Item clicks close the dialog and
 * forward the stored field number to the farmland. Ad clicks only request a video, and the dialog
 * stays open. Showing and hiding report the same per-mode banner source to the ad API, so each
 * open has a matching close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;
using Entities;
using Preload;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.UseItem
{
    public class DialogUseItem : MonoBehaviour
    {
        /// <summary>
        /// Selects the title, message, visible panel, offered payment options, counter logic and ad
        /// sources; every branch below compares against these four values.
        /// </summary>
        public enum Mode
        {
            FreeCoin = 0,
            AddSpeed = 1,
            BufferAddSpeed = 2,
            Debugging = 3,
        }

        /// <summary>
        /// Receives item use for AddSpeed and Debugging, so it must be assigned before either item
        /// button can be clicked.
        /// </summary>
        public Farmland farmland;

        private SpritePreload _spritePreload;

        private Transform _objTitleText;

        private Transform _objParentFreeCoin;
        private Transform _objImageFreeCoin;

        private Transform _objParentAddSpeed;

        private Transform _objParentBufferAddSpeed;

        private Transform _objParentDebugging;

        private Transform _objMessage;

        private Transform _objByItem;
        private Transform _objByItemBtn;
        private Transform _objByItemMessage;

        private Transform _objByAd;
        private Transform _objByAdBtn;
        private Transform _objByAdMessage;

        /// <summary>
        /// Fetched once in Awake and not fetched again here; FreeCoin reads its reward amount and
        /// daily limit from it.
        /// </summary>
        private XSVideoRewardConfig _videoRewardConfig;

        public Mode mode;

        /// <summary>
        /// Passed to the farmland item calls; FreeCoin and BufferAddSpeed never read it.
        /// </summary>
        public int fieldNo;

        // Use this for initialization
        void Awake()
        {
            // Every path lookup below runs once, so each named child must exist in the prefab; a
            // missing parent makes the chained Find calls throw.
            _spritePreload = SpritePreload.Get();
            _objTitleText = transform.Find("Background/Title/Text");
            _objParentFreeCoin = transform.Find("Background/Center/ParentFreeCoin");
            _objImageFreeCoin = _objParentFreeCoin.Find("Image");
            _objParentAddSpeed = transform.Find("Background/Center/ParentAddSpeed");
            _objParentBufferAddSpeed = transform.Find("Background/Center/ParentBufferAddSpeed");
            _objParentDebugging = transform.Find("Background/Center/ParentDebugging");
            _objMessage = transform.Find("Background/Message");
            _objByItem = transform.Find("Background/Bottom/ByItem");
            _objByItemBtn = _objByItem.Find("Button");
            _objByItemMessage = _objByItem.Find("Message");
            _objByAd = transform.Find("Background/Bottom/ByAd");
            _objByAdBtn = _objByAd.Find("Button");
            _objByAdMessage = _objByAd.Find("Message");
            _videoRewardConfig = GartaLioClient.BusiApi.GetVideoRewardConfig();
        }

        private void Start()
        {
            _objImageFreeCoin.GetComponent<Image>().sprite = _spritePreload.GetIconMoneyMode();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Routes Escape through the close handler so the click lock and button sound apply
                // exactly as for the close button.
                OnBtnCloseClick();
            }
            // Runs every frame so the counters and button states follow GameData, for example
            // after an item count drops to zero.
            UpdateStep();
        }

        void UpdateDisplay()
        {
            // Hides every optional panel first so a mode switch never leaves the previous mode's
            // panels showing.
            _objParentFreeCoin.gameObject.SetActive(false);
            _objParentAddSpeed.gameObject.SetActive(false);
            _objParentBufferAddSpeed.gameObject.SetActive(false);
            _objParentDebugging.gameObject.SetActive(false);
            _objByItem.gameObject.SetActive(false);
            _objByAd.gameObject.SetActive(false);
            var titleText = _objTitleText.GetComponent<Text>();
            var message = _objMessage.GetComponent<Text>();
            if (mode == Mode.FreeCoin)
            {
                _objParentFreeCoin.gameObject.SetActive(true);
                _objByAd.gameObject.SetActive(true);
                titleText.text = "余额不足";
                message.text = "观看广告，立刻获取 " + _videoRewardConfig.tvAmount + " " + UserData.Current.GetMoneyModeText();
            }
            else if (mode == Mode.AddSpeed)
            {
                _objParentAddSpeed.gameObject.SetActive(true);
                // AddSpeed and Debugging offer both item and ad; FreeCoin and BufferAddSpeed offer
                // only the ad option.
                _objByItem.gameObject.SetActive(true);
                _objByAd.gameObject.SetActive(true);
                titleText.text = "浇水加速";
                message.text = "加速5分钟";
            }
            else if (mode == Mode.BufferAddSpeed)
            {
                _objParentBufferAddSpeed.gameObject.SetActive(true);
                _objByAd.gameObject.SetActive(true);
                titleText.text = "全体加速";
                message.text = "全体加速5分钟";
            }
            else if (mode == Mode.Debugging)
            {
                _objParentDebugging.gameObject.SetActive(true);
                _objByItem.gameObject.SetActive(true);
                _objByAd.gameObject.SetActive(true);
                titleText.text = "消灭害虫";
                message.text = "杀灭鲜花上的害虫";
            }
        }

        void UpdateStep()
        {
            var byItemMessage = _objByItemMessage.GetComponent<Text>();
            var byAdMessage = _objByAdMessage.GetComponent<Text>();
            var byItemBtn = _objByItemBtn.GetComponent<Button>();
            var byAdBtn = _objByAdBtn.GetComponent<Button>();
            if (mode == Mode.FreeCoin)
            {
                // Remaining count is the limit minus times already received; a limit of 5 with 2
                // received shows 3/5, and the button stays enabled while received is below the
                // limit.
                byAdMessage.text = "今日剩余 " + (_videoRewardConfig.tvLimit - GameData.Current.freeCoinReceivedTimes) + "/" + _videoRewardConfig.tvLimit + " 次";
                byAdBtn.interactable = GameData.Current.freeCoinReceivedTimes < _videoRewardConfig.tvLimit;
            }
            else if (mode == Mode.AddSpeed)
            {
                byItemMessage.text = "剩余道具 " + GameData.Current.itemAddSpeedCount + " 个";
                // Unlike FreeCoin, AddSpeed stores remaining uses directly, so the value is shown
                // as is against the daily maximum from GameItemConfig.
                byAdMessage.text = "今日剩余 " + GameData.Current.canUseAdAddSpeedTimes + "/" + GameItemConfig.AdAddSpeedUseMaxTimesOneDay() + " 次";
                byItemBtn.interactable = GameData.Current.itemAddSpeedCount > 0;
                byAdBtn.interactable = GameData.Current.canUseAdAddSpeedTimes > 0;
            }
            else if (mode == Mode.BufferAddSpeed)
            {
                byAdMessage.text = "今日剩余 " + GameData.Current.canUseBufferAddSpeedTimes + "/" + GameItemConfig.BufferAddSpeedUseMaxTimesOneDay() + " 次";
                byAdBtn.interactable = GameData.Current.canUseBufferAddSpeedTimes > 0;
            }
            else if (mode == Mode.Debugging)
            {
                byItemMessage.text = "剩余道具 " + GameData.Current.itemDebuggingCount + " 个";
                byAdMessage.text = "观看广告，立即杀虫";
                byItemBtn.interactable = GameData.Current.itemDebuggingCount > 0;
                // Debugging has no daily counter, so its ad button is always enabled.
                byAdBtn.interactable = true;
            }
        }

        /// <summary>
        /// Maps the current mode to the banner source used for window show and close reporting; -1
        /// is returned only for a value outside the four modes.
        /// </summary>
        int GetXSAdSource()
        {
            if (mode == Mode.FreeCoin)
            {
                return XSAdSource.BannerDialogFreeCoin;
            }
            else if (mode == Mode.AddSpeed)
            {
                return XSAdSource.BannerDialogUseItemAddSpeed;
            }
            else if (mode == Mode.BufferAddSpeed)
            {
                return XSAdSource.BannerDialogUseItemBufferAddSpeed;
            }
            else if (mode == Mode.Debugging)
            {
                return XSAdSource.BannerDialogUseItemDebugging;
            }
            return -1;
        }

        public void ShowDialog(Mode mode, int fieldNo)
        {
            gameObject.SetActive(true);
            // The mode is stored before the display calls and the ad report so that all three use
            // the new mode.
            this.mode = mode;
            this.fieldNo = fieldNo;
            UpdateDisplay();
            UpdateStep();
            GartaLioClient.AdApi.OnGameWindowShow(GetXSAdSource(), 0);
        }

        public void HideDialog()
        {
            // The close report reads the mode again, so it matches the show report only while the
            // mode is unchanged since ShowDialog.
            GartaLioClient.AdApi.OnGameWindowClose(GetXSAdSource(), 0);
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            HideDialog();
            Widget.SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnUseByItemClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            // Hides first, while the mode is still the one the dialog was shown with, then applies
            // the item to the stored field.
            HideDialog();
            if (mode == Mode.AddSpeed)
            {
                farmland.UseItemAddSpeed(fieldNo, true);
            }
            else if (mode == Mode.Debugging)
            {
                farmland.UseItemDebugging(fieldNo, true);
            }
        }

        public void OnBtnUseByAdClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            // Only the video is requested here; nothing in this method changes a counter or
            // touches the farmland.
            if (mode == Mode.FreeCoin)
            {
                GartaLioClient.AdApi.ShowAd(XSAdSource.FreeCoin, XSAdType.RewardVideo);
            }
            else if (mode == Mode.AddSpeed)
            {
                GartaLioClient.AdApi.ShowAd(XSAdSource.PlantAddSpeed, XSAdType.RewardVideo);
            }
            else if (mode == Mode.BufferAddSpeed)
            {
                // BufferAddSpeed also logs a Speedup event, with the source as a string, before
                // requesting its video.
                GartaLioClient.CoreApi.OnEvent(XSEventId.Speedup, new Dictionary<string, string> { { "source", XSAdSource.Speedup.ToString() } });
                GartaLioClient.AdApi.ShowAd(XSAdSource.PlantBufferAddSpeed, XSAdType.RewardVideo);
            }
            else if (mode == Mode.Debugging)
            {
                GartaLioClient.AdApi.ShowAd(XSAdSource.PlantDebugging, XSAdType.RewardVideo);
            }
            Widget.SoundManager.Get().PlaySfxButton();
        }
    }
}
