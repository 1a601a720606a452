/*
 * Shows one required plant of a redeem row: its icon, plus a progress bar and a count of stored
 * versus required plants. RedeemChild calls SetupData with the config and one of its count
 * entries. After that, Update refreshes the progress and dims everything to half alpha once a type
 * 1 config reaches its daily cap.
 */
using UnityEngine;
using UnityEngine.UI;
using GARTALIO.Entities;
using Entities;
using Preload;

namespace Dialogs.RedeemShop
{
    public class PlantChild : MonoBehaviour
    {
        private SpritePreload _spritePreload;
        private Image _imgPlantIcon;
        private Image _imgProgressBackground;
        private Image _imgProgressValue;
        private Text _textCount;
        private XSFlowerShopConfig _config;
        private XSFlowerShopConfig.CountConfig _countConfig;

        private void Awake()
        {
            _spritePreload = SpritePreload.Get();
            _imgPlantIcon = transform.Find("Icon").GetComponent<Image>();
            _imgProgressBackground = transform.Find("Progress").GetComponent<Image>();
            _imgProgressValue = transform.Find("Progress/Value").GetComponent<Image>();
            _textCount = transform.Find("Progress/Count").GetComponent<Text>();
        }

        public void SetupData(XSFlowerShopConfig config, XSFlowerShopConfig.CountConfig countConfig)
        {
            _config = config;
            _countConfig = countConfig;
            UpdateDisplay();
            UpdateStep();
        }

        private void Update()
        {
            UpdateStep();
        }

        private void UpdateDisplay()
        {
            // plantIcons is indexed directly by plantNo.
            _imgPlantIcon.sprite = _spritePreload.plantIcons[_countConfig.plantNo];
        }

        private void UpdateStep()
        {
            var grayAlpha = _config.type == 1 && GameData.Current.GetRedeemDailyTimes(_config.id) >= _config.times ? 0.5f : 1;
            var co = _imgPlantIcon.color;
            co.a = grayAlpha;
            _imgPlantIcon.color = co;
            co = _imgProgressBackground.color;
            co.a = grayAlpha;
            _imgProgressBackground.color = co;
            co = _imgProgressValue.color;
            co.a = grayAlpha;
            _imgProgressValue.color = co;
            var storeCount = GameData.Current.GetPlantStoreCount(_countConfig.plantNo);
            // Ratio of stored to required, e.g. 3 of 5 fills 0.6; Image clamps fillAmount to 0–1,
            // so 7 of 5 shows a full bar while the text reads 7/5.
            _imgProgressValue.fillAmount = (float)storeCount / _countConfig.plantCount;
            _textCount.text = storeCount.ToString() + "/" + _countConfig.plantCount.ToString();
        }
    }
}
