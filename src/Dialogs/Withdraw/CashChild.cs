/*
 * Drives one selectable withdrawal option tile. SetupData stores the owning CashContent, the
 * tile's position, its config and the first-cash config, then fills the amount and remaining-count
 * texts and enables or disables the button. SetTabSelected swaps the background sprite by
 * selection state and by whether the config's type is 1. OnBtnBackgroundClick reports a valid
 * click back to CashContent by position. SetupData must run before SetTabSelected or any click,
 * since both read the stored config.
 */
using Entities;
using UnityEngine;
using UnityEngine.UI;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class CashChild : MonoBehaviour
    {
        /// <summary>
        /// Sprites without the 2 suffix are used for configs of type 1, and the suffixed pair for
        /// every other type.
        /// </summary>
        public Sprite sprCashChildBackgroundActivated;
        public Sprite sprCashChildBackgroundActivated2;
        public Sprite sprCashChildBackgroundNormal;
        public Sprite sprCashChildBackgroundNormal2;

        private Transform _objBackground;
        private Transform _objTextAmount;
        private Transform _objTextCount;

        private CashContent _cashContent;
        private int _childPosition;
        private XSWithdrawConfig _config;
        private XSWithdrawConfig _firstCashConfig;
        private bool _configEnabled;
        private bool _childSelected;


        private void Awake()
        {
            // Child lookups are by name, so the prefab needs a Background child holding TextAmount
            // and TextCount; a renamed child makes Find return null here.
            _objBackground = transform.Find("Background");
            _objTextAmount = _objBackground.Find("TextAmount");
            _objTextCount = _objBackground.Find("TextCount");
        }

        /// <summary>
        /// 书写数据
        /// </summary>
        public void SetupData(CashContent cashContent, int childPosition, XSWithdrawConfig config, XSWithdrawConfig firstCashConfig, bool configEnabled)
        {
            _cashContent = cashContent;
            _childPosition = childPosition;
            _config = config;
            _firstCashConfig = firstCashConfig;
            _configEnabled = configEnabled;
            UpdateDisplay();
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        private void UpdateDisplay()
        {
            _objTextAmount.GetComponent<Text>().text = _config.balance;
            _objTextCount.GetComponent<Text>().text = "剩余 " + _config.residue.ToString() + " 次";
            _objBackground.GetComponent<Button>().interactable = _configEnabled;
        }

        public void SetTabSelected(bool childSelected)
        {
            _childSelected = childSelected;
            // The remaining-count text is visible only for type 1 configs, and it is set on each
            // selection change rather than in UpdateDisplay.
            _objTextCount.gameObject.SetActive(_config.type == 1);
            Image imageBackground = _objBackground.GetComponent<Image>();
            if (_childSelected)
            {
                imageBackground.sprite = _config.type == 1 ? sprCashChildBackgroundActivated : sprCashChildBackgroundActivated2;
            }
            else
            {
                imageBackground.sprite = _config.type == 1 ? sprCashChildBackgroundNormal : sprCashChildBackgroundNormal2;
            }
        }

        // 点击子菜单
        public void OnBtnBackgroundClick()
        {
            if (!App.ClickLocker.CanClick())
            {
                return;
            }
            // Disabled tiles and the tile that is already selected ignore clicks, so reselecting
            // does not notify CashContent again.
            if (!_configEnabled || _childSelected)
            {
                return;
            }
            // 如果需要先提现1元才能提现
            if (_config.type == 1 && _config != _firstCashConfig)
            {
                // Blocking here leaves the selection unchanged and plays the fail sound instead of
                // the button sound.
                Widget.ToastManager.ShowText("请先提现" + _firstCashConfig.balance + "元");
                Widget.SoundManager.Get().PlaySfxFail();
                return;
            }
            _cashContent.OnChildSelected(_childPosition);
            Widget.SoundManager.Get().PlaySfxButton();
        }
    }

}
