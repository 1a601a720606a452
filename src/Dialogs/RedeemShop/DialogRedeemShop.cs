/*
 * Runs the redeem shop, where stored plants are traded for currency according to flower shop
 * configs fetched once in Awake. Start builds one RedeemChild row per config, and each row
 * forwards its click to OnChildBtnRedeemClick. That method checks limits and stock locally before
 * calling BusiApi.SellFlower. HandleRedeemResult applies a successful sale to GameData and
 * launches coin effects toward the balance icon. The _redeeming flag blocks new requests between
 * those two calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARTALIO;
using Entities;
using GARTALIO.Entities;
using App;
using Game;
using Preload;
using Widget;

namespace Dialogs.RedeemShop
{
    public class DialogRedeemShop : MonoBehaviour
    {
        public Farmland farmland;
        public GameObject prefabRedeemChild;
        public GameObject prefabIncomeEffect;
        private SpritePreload _spritePreload;
        private Transform _objIncomeEffectParent;
        private Transform _objAmountCoin;
        private Transform _objAmountText;
        private Transform _objContent;
        /// <summary>
        /// Row i of the content list shows _configs[i]; HandleRedeemResult relies on this index
        /// match to find the row to animate from.
        /// </summary>
        private List<XSFlowerShopConfig> _configs;
        /// <summary>
        /// Set when a sell request is sent and cleared in HandleRedeemResult whatever the outcome;
        /// while it is set, further redeem clicks are ignored.
        /// </summary>
        private bool _redeeming;

        private void Awake()
        {
            _spritePreload = SpritePreload.Get();
            _objIncomeEffectParent = transform.Find("IncomeEffectParent");
            _objAmountCoin = transform.Find("Background/Amount/Coin");
            _objAmountText = transform.Find("Background/Amount/Text");
            _objContent = transform.Find("Background/List/Viewport/Content");
            _configs = GartaLioClient.BusiApi.GetFlowerShopConfigs();
        }

        private void Start()
        {
            MakeupChildObjects();
            _objAmountCoin.GetComponent<Image>().sprite = _spritePreload.GetIconMoneyMode();
        }

        private void MakeupChildObjects()
        {
            // Rows are added only when configs outnumber existing children; for example, 5 configs
            // and 3 children instantiates 2 more.
            var redeemChildNewCount = _configs.Count - _objContent.childCount;
            if (redeemChildNewCount > 0)
            {
                for (var i = 0; i < redeemChildNewCount; i++)
                {
                    Instantiate(prefabRedeemChild, _objContent);
                }
            }
            float totalHeight = 0;
            for (var i = 0; i < _objContent.childCount; i++)
            {
                var objChild = _objContent.GetChild(i);
                if (i < _configs.Count)
                {
                    objChild.GetComponent<RedeemChild>().SetupData(this, _configs[i]);
                    RectTransform trans = objChild.GetComponent<RectTransform>();
                    totalHeight += trans.rect.height;
                }
                else
                {
                    // Surplus rows are destroyed. Unity defers Destroy to the end of the frame, so
                    // childCount and GetChild(i) stay stable during this loop.
                    Destroy(objChild.gameObject);
                }
            }
            RectTransform content = _objContent.GetComponent<RectTransform>();
            // Content height becomes the sum of the configured rows' heights, so the scroll view
            // covers exactly those rows; for example, three 200-unit rows give 600.
            content.sizeDelta = new Vector2(content.sizeDelta.x, totalHeight);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }
            UpdateStep();
        }

        private void UpdateStep()
        {
            _objAmountText.GetComponent<Text>().text = UserData.Current.GetMoneyModeText() + "余额：" + UserData.Current.GetAmount();
        }

        private void PlayCoinRaiseAnimation(int coinCount, Vector3 fromPosition)
        {
            // One coin per 500 of price, using integer division, with at least one coin: a price
            // of 1200 gives 2 coins, and 300 gives 1.
            coinCount /= 500;
            if (coinCount == 0)
            {
                coinCount = 1;
            }
            // Delays count down in 0.05 s steps so coins leave one after another: with 2 coins,
            // the first waits 0.1 s and the second 0.05 s.
            var delayTime = coinCount * 0.05f;
            for (var i = 0; i < coinCount; i++)
            {
                IncomeEffect.Create(prefabIncomeEffect, _objIncomeEffectParent, fromPosition, _objAmountCoin.position, delayTime);
                delayTime -= 0.05f;
            }
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
            UpdateStep();
        }

        public void HideDialog()
        {
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            if (!ClickLocker.CanClick())
            {
                return;
            }
            HideDialog();
            SoundManager.Get().PlaySfxButton();
        }

        public void OnChildBtnRedeemClick(XSFlowerShopConfig config)
        {
            if (_redeeming)
            {
                return;
            }
            // Type 1 configs have a daily cap held in config.times; other types skip this check.
            if (config.type == 1 && GameData.Current.GetRedeemDailyTimes(config.id) >= config.times)
            {
                ToastManager.ShowText("超值组合限兑次数超过每日限制");
                SoundManager.Get().PlaySfxFail();
                return;
            }
            var countConfig = config.GetCountConfigs();
            // Every required plant must be in stock before any request is sent, so a single
            // shortfall stops the redeem without touching GameData.
            foreach (var pl in countConfig)
            {
                if (GameData.Current.GetPlantStoreCount(pl.plantNo) < pl.plantCount)
                {
                    ToastManager.ShowText("库存不足");
                    SoundManager.Get().PlaySfxFail();
                    return;
                }
            }
            // The sale is not applied here; GameData changes only when HandleRedeemResult receives
            // code 0.
            _redeeming = true;
            GartaLioClient.BusiApi.SellFlower(config.id);
            SoundManager.Get().PlaySfxButton();
        }

        public void HandleRedeemResult(XSSellResultData data)
        {
            // Code 0 means success; any other code shows data.msg as a toast and changes no data.
            if (data.code == 0)
            {
                for (var i = 0; i < _configs.Count; i++)
                {
                    var config = _configs[i];
                    // Matches by id; if no config matches, nothing is applied, but _redeeming is
                    // still cleared below.
                    if (config.id == data.id)
                    {
                        GameData.Current.AddRedeemDailyTimes(config.id, 1);
                        var countConfig = config.GetCountConfigs();
                        foreach (var pl in countConfig)
                        {
                            // Stock is reduced by each required count, mirroring the check in
                            // OnChildBtnRedeemClick.
                            GameData.Current.AddPlantStoreCount(pl.plantNo, -pl.plantCount);
                        }
                        GameData.Current.Save();
                        var redeemChild = _objContent.GetChild(i).GetComponent<RedeemChild>();
                        PlayCoinRaiseAnimation(config.sellPrice, redeemChild.GetObjCoinPosition());
                        SoundManager.Get().PlaySfxGetGold();
                        break;
                    }
                }
            }
            else
            {
                ToastManager.ShowText(data.msg);
            }
            _redeeming = false;
        }
    }
}
