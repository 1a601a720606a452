/*
 * Shows a scrolling list of withdrawal records inside the withdrawal dialog. ShowDialog stores the
 * list, reuses or adds pooled RecordChild rows to match its length, and destroys surplus rows. It
 * then sets the scroll content height to the sum of the kept rows' heights.
 */
using System.Collections.Generic;
using UnityEngine;
using Widget;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class DialogWithdrawRecords : MonoBehaviour
    {
        public GameObject prefabRecordChild;

        private Transform _objContent;

        private List<XSWithdrawRecord> _records;

        // Use this for initialization
        void Awake()
        {
            _objContent = transform.Find("List/Viewport/Content");
        }

        private void MakeupChildObjects()
        {
            //先检查是否生成了足够的子显示对象
            var newChildCount = _records.Count - _objContent.childCount;
            if (newChildCount > 0)
            {
                for (int i = 0; i < newChildCount; ++i)
                {
                    Instantiate(prefabRecordChild, _objContent);
                }
            }
            //刷新所有显示对象
            float childHeightTotal = 0;
            for (int i = 0; i < _objContent.childCount; ++i)
            {
                var child = _objContent.GetChild(i);
                if (i < _records.Count)
                {
                    var recordChild = child.GetComponent<RecordChild>();
                    var record = _records[i];
                    recordChild.SetupData(record);
                    var childRect = child.GetComponent<RectTransform>();
                    // Only kept rows add height; three rows 120 units tall give a content height
                    // of 360.
                    childHeightTotal += childRect.rect.height;
                }
                else
                {
                    // Destroyed rows are left out of the height total, so the content shrinks at
                    // once even though destruction is deferred.
                    Destroy(child.gameObject);
                }
            }
            //设置Content的高度
            var contentRect = _objContent.GetComponent<RectTransform>();
            // Width is kept and only height changes, so the scroll range covers exactly the listed
            // rows.
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, childHeightTotal);
        }

        public void ShowDialog(List<XSWithdrawRecord> records)
        {
            gameObject.SetActive(true);
            _records = records;
            MakeupChildObjects();
        }

        public void HideDialog()
        {
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            HideDialog();
            SoundManager.Get().PlaySfxButton();
        }
    }
}
