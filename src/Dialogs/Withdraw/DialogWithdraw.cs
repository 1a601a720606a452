/*
 * Runs the withdrawal dialog: the coin balance, the WeChat bind state, two tabs of withdrawal
 * options and a nested records dialog. ShowDialog calls ReloadDisplay(false), which fetches
 * withdrawal info, sets up both CashContent lists (mode 1 for new users, mode 2 without limit),
 * and resets to tab 0. Withdraw and bind requests return through the Handle methods, which reload
 * with refresh set to true so the tab and selection survive. The active CashContent pushes its
 * chosen config into OnWithdrawConfigChanged, which updates the cost text and cash button, and
 * OnBtnCashClick sends that config's id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;
using Entities;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class DialogWithdraw : MonoBehaviour
    {
        public Farmland farmland;

        /// <summary>
        /// Activated and normal looks are swapped onto the two tab buttons in OnTabSelected.
        /// </summary>
        public Color colorCashTabTextActivated;
        public Color colorCashTabTextNormal;

        public Sprite sprCashTabBackgroundActivated;
        public Sprite sprCashTabBackgroundNormal;

        private Transform _objAmountTextCoin;
        private Transform _objAmountTextRMB;
        private Transform _objBtnBindWx;
        private Transform _objBtnBindWxText;

        private Transform _objCashTabBar;
        private Transform _objCashArrowBar;
        private Transform _objCashContentBar;

        private Transform _objFubiAmount;
        private Transform _objFubiCost;
        private Transform _objFubiAmountBar;
        private Transform _objBtnCash;
        private Transform _objBtnCash2;

        private DialogWithdrawRecords _dialogWithdrawRecords;

        /// <summary>
        /// -1 means no tab; ReloadDisplay sets it back to -1 before selecting tab 0 so the same-tab
        /// early return does not skip the setup.
        /// </summary>
        private int _currentSelectedTab = -1;

        /// <summary>
        /// Set by ReloadDisplay and read every frame by UpdateStep, so ReloadDisplay must run
        /// before the dialog's first Update.
        /// </summary>
        private XSWithdrawInfo _withdrawInfo;
        private XSWithdrawConfig _currentWithdrawConfig;

        // Use this for initialization
        void Awake()
        {
            _objAmountTextCoin = transform.Find("Background/AmountBar/TextCoin");
            _objAmountTextRMB = transform.Find("Background/AmountBar/TextRMB");
            _objBtnBindWx = transform.Find("Background/BtnBindWx");
            _objBtnBindWxText = transform.Find("Background/BtnBindWx/Text");

            _objCashTabBar = transform.Find("Background/CashTabBar");
            _objCashArrowBar = transform.Find("Background/CashBar/ArrowBar");
            _objCashContentBar = transform.Find("Background/CashBar/ContentBar");

            _objFubiAmount = transform.Find("Background/FubiBar/Amount/Value/Text");
            _objFubiCost = transform.Find("Background/FubiBar/BtnCash/Cost");
            _objFubiAmountBar = transform.Find("Background/FubiBar/Amount");
            _objBtnCash = transform.Find("Background/FubiBar/BtnCash");
            _objBtnCash2 = transform.Find("Background/FubiBar/BtnCash2");

            _dialogWithdrawRecords = transform.Find("DialogWithdrawRecords").GetComponent<DialogWithdrawRecords>();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape closes the nested records dialog first and the whole dialog only when
                // records are not showing.
                if (_dialogWithdrawRecords.gameObject.activeSelf)
                {
                    _dialogWithdrawRecords.HideDialog();
                }
                else
                {
                    OnBtnCloseClick();
                }
            }
            UpdateStep();
        }

        void UpdateDisplay(bool refresh)
        {
            //绑定微信处理
            var wxBind = GartaLioClient.BusiApi.IsWxBind();
            _objBtnBindWx.GetComponent<Button>().interactable = !wxBind;
            _objBtnBindWxText.GetComponent<Text>().text = wxBind ? "已绑定" : "绑微信";
            //新用户提现
            var contentBar0 = _objCashContentBar.GetChild(0);
            var cc0 = contentBar0.GetComponent<CashContent>();
            cc0.SetupData(this, refresh, 1, _withdrawInfo.GetNewUserWithdrawConfigs());
            //免费福币提现
            var contentBar1 = _objCashContentBar.GetChild(1);
            var cc1 = contentBar1.GetComponent<CashContent>();
            cc1.SetupData(this, refresh, 2, _withdrawInfo.GetNoLimitWithdrawConfigs());
        }

        void UpdateStep()
        {
            _objAmountTextCoin.GetComponent<Text>().text = UserData.Current.GetAmount().ToString();
            // The amount is divided by 10000 and formatted with two decimals, so 12345 shows as
            // 1.23.
            _objAmountTextRMB.GetComponent<Text>().text = "约：" + ((float)UserData.Current.GetAmount() / 10000).ToString("#0.00") + "元";
            _objFubiAmount.GetComponent<Text>().text = _withdrawInfo.fjAccount.ToString();
        }

        void UpdateWithdrawConfigDisplay()
        {
            var text = _objFubiCost.GetComponent<Text>();
            // With no selected config the cost reads 0 and the cash button is disabled.
            if (_currentWithdrawConfig == null)
            {
                text.text = "0";
            }
            else
            {
                text.text = _currentWithdrawConfig.fjBeans.ToString();
            }
            _objBtnCash.GetComponent<Button>().interactable = _currentWithdrawConfig != null;
        }

        void ReloadDisplay(bool refresh)
        {
            _withdrawInfo = GartaLioClient.BusiApi.GetWithdrawInfo();
            if (_withdrawInfo == null)
            {
                // An empty fallback lets the display code run without server data; the lists then
                // produce no option entries.
                _withdrawInfo = new XSWithdrawInfo()
                {
                    fjAccount = 0,
                    withdrawConfigs = new List<XSWithdrawConfig>()
                };
            }
            UpdateDisplay(refresh);
            UpdateStep();
            // A fresh open always lands on tab 0, and selecting the tab makes its content report
            // its config.
            if (!refresh)
            {
                _currentSelectedTab = -1;
                OnTabSelected(0);
            }
            else
            {
                // MakeupChildObjects never notifies, and in mode 1 it recomputes the selection on
                // every setup, so tab 0 must send its config again; tab 1 keeps its position on
                // refresh and is not notified here.
                if (_currentSelectedTab == 0)
                {
                    //需要通知新用户配置发生变化
                    var contentBar0 = _objCashContentBar.GetChild(0);
                    var cc0 = contentBar0.GetComponent<CashContent>();
                    cc0.NotifyDialogWithdrawConfigChanged();
                }
            }
        }
        public void OnWithdrawConfigChanged(XSWithdrawConfig withdrawConfig)
        {
            _currentWithdrawConfig = withdrawConfig;
            UpdateWithdrawConfigDisplay();
        }
        public void HandleWithdrawResult(XSWithdrawResultData data)
        {
            if (data.code == 0)
            {
                Widget.ToastManager.ShowText("提现成功");
                GartaLioClient.CoreApi.OnEvent(XSEventId.CashPopInBtnSucCli);
                Widget.SoundManager.Get().PlaySfxSpend();
            }
            else
            {
                Widget.ToastManager.ShowText(data.msg);
                GartaLioClient.CoreApi.OnEvent(XSEventId.CashPopInBtnFailCli);
                Widget.SoundManager.Get().PlaySfxFail();
            }
            // Reloads after either outcome so balances and residues reflect the server while
            // keeping the current tab and selection.
            ReloadDisplay(true);
        }
        public void HandleWithdrawRecordResult(XSWithdrawRecordResultData data)
        {
            if (data.code == 0)
            {
                // The records dialog opens only on a success code; failures only show the message.
                _dialogWithdrawRecords.ShowDialog(data.data);
            }
            else
            {
                Widget.ToastManager.ShowText(data.msg);
            }
        }
        public void HandleWxBindResult(XSWxBindResultData data)
        {
            if (data.code == 0)
            {
                Widget.ToastManager.ShowText("微信绑定成功");
                Widget.SoundManager.Get().PlaySfxSuccess();
            }
            else
            {
                Widget.ToastManager.ShowText(data.msg);
                Widget.SoundManager.Get().PlaySfxFail();
            }
            ReloadDisplay(true);
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
            // Ensures the dialog never opens with a records list left over from a previous visit.
            _dialogWithdrawRecords.HideDialog();
            ReloadDisplay(false);
            GartaLioClient.CoreApi.OnEvent(XSEventId.CashPopOpen);
        }

        public void HideDialog()
        {
            GartaLioClient.CoreApi.OnEvent(XSEventId.CashPopClose);
            _dialogWithdrawRecords.HideDialog();
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            HideDialog();
            Widget.SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnRecordsClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            // Only sends the request for page 0; the list appears when HandleWithdrawRecordResult
            // receives a success code.
            GartaLioClient.BusiApi.GetWithdrawRecord(0);
            Widget.SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnWxBindClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            GartaLioClient.CoreApi.OnEvent(XSEventId.WxBind);
            GartaLioClient.BusiApi.WxBind();
            Widget.SoundManager.Get().PlaySfxButton();
        }

        public void OnTabSelected(int position)
        {
            // ReloadDisplay also calls this directly, so the click lock check applies to that call
            // as well.
            if (!App.ClickLocker.CanClick()) { return; }
            if (_currentSelectedTab == position) { return; }
            _currentSelectedTab = position;
            // Exactly two tabs are assumed; child i of the tab, arrow and content bars all belong
            // to tab i.
            for (int i = 0; i < 2; ++i)
            {
                var cashTab = _objCashTabBar.GetChild(i);
                cashTab.GetComponent<Image>().sprite = i == _currentSelectedTab ?
                    sprCashTabBackgroundActivated : sprCashTabBackgroundNormal;
                cashTab.Find("Text").GetComponent<Text>().color = i == _currentSelectedTab ?
                    colorCashTabTextActivated : colorCashTabTextNormal;
                _objCashArrowBar.GetChild(i).gameObject.SetActive(i == _currentSelectedTab);
                var content = _objCashContentBar.GetChild(i);
                content.gameObject.SetActive(i == _currentSelectedTab);
                // Each content learns whether it is selected, and the selected one immediately
                // pushes its config to OnWithdrawConfigChanged.
                content.GetComponent<CashContent>().OnContentSelected(i == _currentSelectedTab);
            }
            // The footer depends on the tab: tab 0 shows the balance and BtnCash, tab 1 shows only
            // BtnCash2.
            _objFubiAmountBar.gameObject.SetActive(false);
            _objBtnCash.gameObject.SetActive(false);
            _objBtnCash2.gameObject.SetActive(false);
            if (_currentSelectedTab == 0)
            {
                _objFubiAmountBar.gameObject.SetActive(true);
                _objBtnCash.gameObject.SetActive(true);
            }
            else if (_currentSelectedTab == 1)
            {
                _objBtnCash2.gameObject.SetActive(true);
            }
            Widget.SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnCashClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            // Without a selected config no request is sent, though the button sound still plays.
            if (_currentWithdrawConfig != null)
            {
                GartaLioClient.BusiApi.Withdraw(_currentWithdrawConfig.id);
            }
            Widget.SoundManager.Get().PlaySfxButton();
        }
    }
}
