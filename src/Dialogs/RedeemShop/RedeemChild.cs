/*
 * Displays one redeem offer: a tag for type 1 configs, the sell price, up to one PlantChild per
 * required plant, and a redeem button. DialogRedeemShop calls SetupData with itself and a config.
 * Update then keeps the button disabled while a type 1 config is at its daily cap, and clicks are
 * passed back to the dialog with this row's config.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARTALIO.Entities;
using Entities;
using Preload;
using App;

namespace Dialogs.RedeemShop
{
    public class RedeemChild : MonoBehaviour
    {
        private SpritePreload _spritePreload;
        private Transform _objTag;
        private Transform _objCoin;
        private Transform _objPrice;
        private Transform _objBtnRedeem;
        private List<PlantChild> _plantChildren;
        private DialogRedeemShop _dialog;
        private XSFlowerShopConfig _config;

        private void Awake()
        {
            _spritePreload = SpritePreload.Get();
            _objTag = transform.Find("Background/Tag");
            _objCoin = transform.Find("Background/Coin");
            _objPrice = transform.Find("Background/Price");
            _objBtnRedeem = transform.Find("Background/BtnRedeem");
            // Plant slots come from the prefab and are collected in hierarchy order; their number
            // fixes how many plants a row can show.
            var plantParent = transform.Find("Background/PlantParent");
            _plantChildren = new List<PlantChild>();
            foreach (Transform transPlant in plantParent)
            {
                PlantChild plantChild = transPlant.GetComponent<PlantChild>();
                _plantChildren.Add(plantChild);
            }
        }

        private void Start()
        {
            _objCoin.GetComponent<Image>().sprite = _spritePreload.GetIconMoneyMode();
        }

        /// <summary>
        /// DialogRedeemShop uses this as the start point of coin effects after a successful redeem.
        /// </summary>
        public Vector3 GetObjCoinPosition()
        {
            return _objCoin.position;
        }

        public void SetupData(DialogRedeemShop dialog, XSFlowerShopConfig config)
        {
            _dialog = dialog;
            _config = config;
            UpdateDisplay();
            UpdateStep();
        }

        private void Update()
        {
            UpdateStep();
        }

        private void UpdateDisplay()
        {
            _objTag.gameObject.SetActive(_config.type == 1);
            _objPrice.GetComponent<Text>().text = "x" + _config.sellPrice.ToString();
            for (var i = 0; i < _plantChildren.Count; i++)
            {
                var plantChild = _plantChildren[i];
                // Slot i shows count config i. For example, 4 slots and 2 configs activates two
                // slots and hides two, and any configs beyond the slot count are not shown.
                if (i < _config.GetCountConfigs().Count)
                {
                    plantChild.gameObject.SetActive(true);
                    plantChild.SetupData(_config, _config.GetCountConfigs()[i]);
                }
                else
                {
                    plantChild.gameObject.SetActive(false);
                }
            }
        }

        private void UpdateStep()
        {
            // This is the same daily-cap rule the dialog checks before redeeming.
            var dailyLimitReached = _config.type == 1 && GameData.Current.GetRedeemDailyTimes(_config.id) >= _config.times;
            _objBtnRedeem.GetComponent<Button>().interactable = !dailyLimitReached;
        }

        public void OnBtnRedeemClick()
        {
            if (!ClickLocker.CanClick())
            {
                return;
            }
            // The dialog does the limit and stock checks and sends the request; this row only
            // passes its config along.
            _dialog.OnChildBtnRedeemClick(_config);
        }
    }
}
