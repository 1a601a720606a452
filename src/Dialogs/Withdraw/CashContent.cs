/*
 * Builds one withdrawal tab's list of options from a config list, reusing pooled CashChild
 * objects, and tracks which entry is selected. Mode 1 is the new-user list: entries before the
 * first config with a positive residue are disabled, and that entry is selected. In other modes
 * the first entry is selected unless the call is a refresh. The selected config is forwarded to
 * DialogWithdraw only while this content's tab is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using Entities;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class CashContent : MonoBehaviour
    {
        public GameObject prefabCashChild;

        private DialogWithdraw _dialog;
        private int _mode;
        private List<XSWithdrawConfig> _configs;
        /// <summary>
        /// -1 means nothing is selected; in mode 1 it can hold int.MaxValue when no config has
        /// residue, which NotifyDialogWithdrawConfigChanged treats as no selection.
        /// </summary>
        private int _currentSelectedChildPosition = -1;
        private bool _tabSelected;

        public void SetupData(DialogWithdraw dialog, bool refresh, int mode, List<XSWithdrawConfig> configs)
        {
            _dialog = dialog;
            _mode = mode;
            _configs = configs;

            MakeupChildObjects(refresh);
        }

        private void MakeupChildObjects(bool refresh)
        {
            var objContent = transform;
            //先检查是否生成了足够的子显示对象
            var newChildCount = _configs.Count - objContent.childCount;
            if (newChildCount > 0)
            {
                for (int i = 0; i < newChildCount; ++i)
                {
                    Instantiate(prefabCashChild, objContent);
                }
            }
            //做第一轮处理，找出新用户标签，获取联间，还未提现的配置信息
            XSWithdrawConfig newUserWithdrawConfig = null;
            int newUserWithdrawConfigPosition = int.MaxValue;
            // Finds the first config with residue above zero; with residues [0, 0, 3, 1] the
            // position is 2.
            for (int i = 0; i < _configs.Count; ++i)
            {
                var config = _configs[i];
                if (config.residue > 0)
                {
                    newUserWithdrawConfig = config;
                    newUserWithdrawConfigPosition = i;
                    break;
                }
            }
            //选择项处理
            if (_mode == 1)
            {
                //如果是新用户提现,选择首个可选项
                _currentSelectedChildPosition = newUserWithdrawConfigPosition;
            }
            else if (!refresh)
            {
                //如果是免费提现，且非刷新，一律选择首个子对象
                _currentSelectedChildPosition = 0;
            }
            //核对并刷新显示对象
            for (int i = 0; i < objContent.childCount; ++i)
            {
                var child = objContent.GetChild(i);
                if (i < _configs.Count)
                {
                    var cashChild = child.GetComponent<CashChild>();
                    var config = _configs[i];
                    var enable = true;
                    if (_mode == 1)
                    {
                        // With a first available position of 2, entries 0 and 1 are disabled; with
                        // no such entry every entry is disabled.
                        enable = i >= newUserWithdrawConfigPosition;
                    }
                    cashChild.SetupData(this, i, config, newUserWithdrawConfig, enable);
                }
                else
                {
                    // Destroy takes effect at the end of the frame, so these children still count
                    // in childCount when selection display runs just after.
                    Destroy(child.gameObject);
                }
            }
            //更新显示
            UpdateChildrenSelectedDisplay();
        }

        private void UpdateChildrenSelectedDisplay()
        {
            var objContent = transform;
            for (int i = 0; i < objContent.childCount; ++i)
            {
                var child = objContent.GetChild(i);
                var cashChild = child.GetComponent<CashChild>();
                cashChild.SetTabSelected(_currentSelectedChildPosition == i);
            }
        }

        /// <summary>
        /// Ignores a repeat selection, so children can report every click without causing a
        /// redundant notify.
        /// </summary>
        public void OnChildSelected(int childPosition)
        {
            //未在CashChild中预处理未切换的情况（可省去简单的子对象操作事件发送）
            if (_currentSelectedChildPosition == childPosition)
            {
                return;
            }
            _currentSelectedChildPosition = childPosition;
            UpdateChildrenSelectedDisplay();
            NotifyDialogWithdrawConfigChanged();
        }

        /// <summary>
        /// DialogWithdraw calls this for both tabs on each tab switch; only the one passed true
        /// will report its config.
        /// </summary>
        public void OnContentSelected(bool tabSelected)
        {
            _tabSelected = tabSelected;
            NotifyDialogWithdrawConfigChanged();
        }

        /// <summary>
        /// An out-of-range position reports null, which shows a cost of 0 and disables the cash
        /// button.
        /// </summary>
        public void NotifyDialogWithdrawConfigChanged()
        {
            if (_tabSelected)
            {
                XSWithdrawConfig config = null;
                if (_currentSelectedChildPosition >= 0 && _currentSelectedChildPosition < _configs.Count)
                {
                    config = _configs[_currentSelectedChildPosition];
                }
                _dialog.OnWithdrawConfigChanged(config);
            }
        }
    }
}
