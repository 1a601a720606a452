/*
 * Draws one fund row of the invest dialog: the payout percentage, elapsed versus target minutes, a
 * progress fill and a receive button. SetupData binds the row to its dialog, the invest amount and
 * a fund config. After that, every frame re-reads GameData's invested flag, claim flag and online
 * time for that fund's id. Clicks that pass ClickLocker go to the dialog's OnChildBtnReceiveClick,
 * which chooses between claiming and a speed-up video.
 */
using System;
using App;
using Entities;
using UnityEngine;
using UnityEngine.UI;
using GARTALIO.Entities;

namespace Dialogs.InvestFund
{
    public class MultipleChild : MonoBehaviour
    {
        private Text _textMultiple;
        private Text _textTimeSpan;
        private Image _imgProgressValue;
        private Button _btnReceive;
        private Text _textReceive;
        
        private DialogInvestFund _dialog;
        private int _investAmount;
        private XSInvestConfig.FundConfig _fundConfig;
        
        private void Awake()
        {
            // The paths are fixed relative to the row; if a child is missing, Find returns null
            // and GetComponent throws.
            _textMultiple = transform.Find("Background/Multiple").GetComponent<Text>();
            _textTimeSpan = transform.Find("Background/TimeSpan").GetComponent<Text>();
            _imgProgressValue = transform.Find("Background/ProgressValue").GetComponent<Image>();
            _btnReceive = transform.Find("Background/BtnReceive").GetComponent<Button>();
            _textReceive = transform.Find("Background/BtnReceive/Text").GetComponent<Text>();
        }
        
        /// <summary>
        /// UpdateDisplay runs only here, because the percentage depends on config alone.
        /// </summary>
        public void SetupData(DialogInvestFund dialog, int investAmount, XSInvestConfig.FundConfig fundConfig)
        {
            _dialog = dialog;
            _fundConfig = fundConfig;
            _investAmount = investAmount;
            UpdateDisplay();
            UpdateStep();
        }
        
        private void Update()
        {
            UpdateStep();
        }

        private void UpdateDisplay()
        {
            // Example: price 150 with investAmount 100 gives 150 / 100 * 100 = 150, shown as 150%.
            _textMultiple.text = (int) Math.Round((float) _fundConfig.price / _investAmount * 100) + "%领取";
        }

        private void UpdateStep()
        {
            var targetTimeSpan = TimeSpan.FromMinutes(_fundConfig.times);
            var value = targetTimeSpan;
            var receiveEnable = false;
            string receiveText;
            // Not invested shows zero progress with the button disabled. Claimed shows full
            // progress, also disabled. Otherwise the button is enabled, either to claim once the
            // stored time reaches the target or to ask for a speed-up.
            if (GameData.Current.investFundDone)
            {
                if (GameData.Current.investFundReceiveFlags[_fundConfig.id])
                {
                    value = targetTimeSpan;
                    receiveEnable = false;
                    receiveText = "已领取";
                }
                else
                {
                    value = GameData.Current.investFundOnlineTimeSpans[_fundConfig.id];
                    if (value >= targetTimeSpan)
                    {
                        // Clamped so that time credited past the target still draws a full bar and
                        // shows target/target.
                        value = targetTimeSpan;
                        receiveText = "领 取";
                    }
                    else
                    {
                        receiveText = "减时长";
                    }

                    receiveEnable = true;
                }
            }
            else
            {
                value = TimeSpan.Zero;
                receiveEnable = false;
                receiveText = "未投资";
            }

            // Minutes are truncated: 30.5 of 60 minutes shows 30/60.
            _textTimeSpan.text = (int) value.TotalMinutes + "/" + targetTimeSpan.TotalMinutes + "分钟";
            // The fill runs from 0 to 1 because value never exceeds targetTimeSpan.
            _imgProgressValue.fillAmount = (float)(value.TotalSeconds / targetTimeSpan.TotalSeconds);
            _btnReceive.interactable = receiveEnable;
            var colorText = _textReceive.color;
            // Text on a disabled button is drawn half-transparent; only the alpha changes.
            colorText.a = receiveEnable ? 1.0f : 0.5f;
            _textReceive.color = colorText;
            _textReceive.text = receiveText;
        }

        public void OnBtnReceiveClick()
        {
            if (!ClickLocker.CanClick()) return;
            _dialog.OnChildBtnReceiveClick(_fundConfig);
        }
    }
}
