/*
 * Runs the invest-fund dialog. It loads the invest config once, builds one MultipleChild row per
 * fund config, and refreshes the balance text and buy button every frame while active. Buying
 * calls the business API's Invest. On success it deducts the invest amount from a temporary
 * balance and seeds per-fund online time and claim flags in GameData, keyed by fund id. Rows send
 * their receive clicks here, and each click either requests the fund reward or plays a rewarded
 * video. The two outcomes are applied in HandleRewardResult and HandleAddSpeedReward. ShowDialog
 * and HideDialog send matching window-show and window-close notices to the ad API.
 */
using System;
using System.Collections.Generic;
using App;
using Entities;
using Game;
using UnityEngine;
using UnityEngine.UI;
using GARTALIO;
using GARTALIO.Entities;
using Widget;

namespace Dialogs.InvestFund
{
    public class DialogInvestFund : MonoBehaviour
    {
        public Farmland farmland;
        /// <summary>
        /// Row prefab; MakeupChildObjects reads both a MultipleChild and a RectTransform from every
        /// row it keeps.
        /// </summary>
        public GameObject prefabMultipleChild;
        
        private Transform _objBtnBuy;
        private Transform _objBtnBuyText;
        private Transform _objCostAmount;
        private Transform _objContent;
        private Transform _objDialogIntro;


        private XSInvestConfig _config;
        
        /// <summary>
        /// The fund whose speed-up video was last requested; it stays null until the first such
        /// request.
        /// </summary>
        private XSInvestConfig.FundConfig _currentFundConfig;
        private void Awake()
        {
            _objBtnBuy = transform.Find("Banner/BtnBuy");
            _objBtnBuyText = transform.Find("Banner/BtnBuy/Text");
            _objCostAmount = transform.Find("Banner/CostAmount");
            _objContent = transform.Find("List/Viewport/Content");
            _objDialogIntro = transform.Find("DialogIntro");
            _config = GartaLioClient.BusiApi.GetInvestConfig();
        }
        
        private void Start()
        {
            MakeupChildObjects();
        }

        private void MakeupChildObjects()
        {
            // Negative when the content already holds more rows than configs; then nothing is
            // instantiated and the surplus is destroyed below.
            var newChildCount = _config.fundConfigs.Count - _objContent.childCount;
            if (newChildCount > 0)
            {
                for (var i = 0; i < newChildCount; i++)
                {
                    Instantiate(prefabMultipleChild, _objContent);
                }
            }

            float totalHeight = 0;
            // Unity defers Destroy to the end of the frame, so childCount stays fixed during this
            // loop. Example: 3 configs and 5 existing rows set up rows 0 to 2 and destroy rows 3
            // and 4.
            for (var i = 0; i < _objContent.childCount; i++)
            {
                var obj = _objContent.GetChild(i);
                if (i < _config.fundConfigs.Count)
                {
                    obj.GetComponent<MultipleChild>().SetupData(this, _config.investAmount, _config.fundConfigs[i]);
                    var rectTransform = obj.GetComponent<RectTransform>();
                    totalHeight += rectTransform.rect.height;
                }
                else
                {
                    Destroy(obj.gameObject);
                }
            }

            var rtContent = _objContent.GetComponent<RectTransform>();
            // The content height becomes the sum of the kept row heights, so the scroll area spans
            // exactly those rows; the width is unchanged.
            rtContent.sizeDelta = new Vector2(rtContent.sizeDelta.x, totalHeight);
        }


        private void Update()
        {
            // Escape goes through OnBtnCloseClick, so it respects ClickLocker just like the close
            // button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }

            UpdateStep();
        }

        private void UpdateStep()
        {
            _objCostAmount.GetComponent<Text>().text = "余额：" + UserData.Current.GetAmount() + ", 可投资：" + _config.investAmount;
            _objBtnBuy.GetComponent<Button>().interactable = !GameData.Current.investFundDone;
            _objBtnBuyText.GetComponent<Text>().text = GameData.Current.investFundDone ? "已投资" : "投 资";
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
            UpdateStep();
            GartaLioClient.AdApi.OnGameWindowShow(XSAdSource.BannerDialogInvestFund, 1);
        }

        public void HideDialog()
        {
            // The close notice is sent before deactivation, mirroring ShowDialog, with the same
            // source and mode 1.
            GartaLioClient.AdApi.OnGameWindowClose(XSAdSource.BannerDialogInvestFund, 1);
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            if (!ClickLocker.CanClick()) return;
            HideDialog();
            SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnBuyClick()
        {
            if (!ClickLocker.CanClick()) return;
            if (!GameData.Current.investFundDone)
            {
                // Temporary mode is entered before Invest is called; on success the deduction goes
                // through TemporaryAddAmount.
                UserData.Current.MakeTemporary();
                if (GartaLioClient.BusiApi.Invest())
                {
                    UserData.Current.TemporaryAddAmount(-_config.investAmount);
                    GameData.Current.investFundDone = true;
                    // Both dictionaries are cleared first because Dictionary.Add throws on a key
                    // that is already present; fund ids in the config must therefore be unique.
                    GameData.Current.investFundOnlineTimeSpans.Clear();
                    GameData.Current.investFundReceiveFlags.Clear();
                    foreach (var config in _config.fundConfigs)
                    {
                        GameData.Current.investFundOnlineTimeSpans.Add(config.id, TimeSpan.Zero);
                        GameData.Current.investFundReceiveFlags.Add(config.id, false);
                    }
                    // Saving persists the invested flag together with the seeded zero times and
                    // false flags.
                    GameData.Current.Save();
                    SoundManager.Get().PlaySfxSpend();
                }
                else
                {
                    ToastManager.ShowText(UserData.Current.GetMoneyModeText() + "余额不足");
                    SoundManager.Get().PlaySfxFail();
                }
            }
        }

        /// <summary>
        /// There is no ClickLocker check here; MultipleChild checks before forwarding.
        /// </summary>
        public void OnChildBtnReceiveClick(XSInvestConfig.FundConfig fundConfig)
        {
            // The indexer throws KeyNotFoundException for a fund id that OnBtnBuyClick did not
            // seed.
            if (GameData.Current.investFundDone && !GameData.Current.investFundReceiveFlags[fundConfig.id])
            {
                // Example: with times 60, 60 or more accumulated minutes request the reward; 40
                // minutes show a speed-up video instead.
                if (GameData.Current.investFundOnlineTimeSpans[fundConfig.id] >= TimeSpan.FromMinutes(fundConfig.times))
                {
                    // The claim flag is not set here; HandleRewardResult sets it when the result
                    // code is 0.
                    GartaLioClient.BusiApi.InvestReward(fundConfig.id);
                }
                else
                {
                    _currentFundConfig = fundConfig;
                    GartaLioClient.AdApi.ShowAd(XSAdSource.InvestFundAddSpeed, XSAdType.RewardVideo);
                }
                
                SoundManager.Get().PlaySfxButton();
            }
        }

        public void HandleRewardResult(XSInvestResultData data)
        {
            // Only code 0 counts as success; any other code shows the message and leaves the flag
            // false, so the row stays claimable.
            if (data.code == 0)
            {
                GameData.Current.investFundReceiveFlags[data.id] = true;
                GameData.Current.Save();
                SoundManager.Get().PlaySfxGetGold();
            }
            else
            {
                ToastManager.ShowText(data.msg);
            }
        }

        public void HandleAddSpeedReward()
        {
            var delta = TimeSpan.FromMinutes(_config.videoAcTime);
            // Example: 40 stored minutes plus a videoAcTime of 10 gives 50. The total may pass the
            // target, and MultipleChild clamps it when drawing.
            GameData.Current.investFundOnlineTimeSpans[_currentFundConfig.id] += delta;
            GameData.Current.Save();
            ToastManager.ShowText("已减少时长" + delta.TotalMinutes + "分钟");
            SoundManager.Get().PlaySfxSuccess();
        }

        public void OnBtnShowDialogIntroClick()
        {
            if (!ClickLocker.CanClick()) return;
            _objDialogIntro.gameObject.SetActive(true);
            SoundManager.Get().PlaySfxButton();
        }

        public void OnBtnHideDialogIntroClick()
        {
            if (!ClickLocker.CanClick()) return;
            _objDialogIntro.gameObject.SetActive(false);
            SoundManager.Get().PlaySfxButton();
        }
    }
}
