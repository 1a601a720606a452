/*
 * Shows how many of each plant are in storage, one grid slot per plant index. Awake walks the grid
 * slots in order, gives slot i the icon plantIcons[i], and keeps each slot's count text in a list.
 * ShowDialog activates the dialog and fills the counts from GameData once. The counts are not
 * refreshed while the dialog stays open. Opening and closing report the warehouse banner source to
 * the ad API.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;
using Entities;
using Preload;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.WareHouse
{
    public class DialogWareHouse : MonoBehaviour
    {
        public Farmland farmland;

        private SpritePreload _spritePreload;

        /// <summary>
        /// Count labels in grid-child order, so entry i belongs to plant index i.
        /// </summary>
        private List<Text> _textCounts;

        // Use this for initialization
        void Awake()
        {
            _spritePreload = SpritePreload.Get();
            _textCounts = new List<Text>();
            var objGrid = transform.Find("Background/Grid");
            // Slot i is paired with plantIcons[i] and later with store index i, so grid order must
            // match plant index order, and plantIcons needs at least as many entries as there are
            // slots.
            for (int i = 0; i < objGrid.childCount; ++i)
            {
                var objSlot = objGrid.GetChild(i);
                var objPlantChild = objSlot.Find("PlantChild");
                //种子效果相对固定且动画用不着，不作贴图替换处理
                var imgSeed = objPlantChild.Find("Icon").GetComponent<Image>();
                imgSeed.sprite = _spritePreload.plantIcons[i];
                var textCount = objPlantChild.Find("Count").GetComponent<Text>();
                _textCounts.Add(textCount);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }
        }

        void UpdateDisplay()
        {
            // The loop bound comes from the field count, not from the grid, so the grid must hold
            // at least that many slots or _textCounts[i] throws.
            for (int i = 0; i < PlantFieldConfig.FieldCount(); ++i)
            {
                _textCounts[i].text = "x" + GameData.Current.GetPlantStoreCount(i);
            }
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
            // Counts are read only here; a store change while open shows on the next ShowDialog.
            UpdateDisplay();
            GartaLioClient.AdApi.OnGameWindowShow(XSAdSource.BannerDialogWareHouse, 1);
        }

        public void HideDialog()
        {
            GartaLioClient.AdApi.OnGameWindowClose(XSAdSource.BannerDialogWareHouse, 1);
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            if (!App.ClickLocker.CanClick()) { return; }
            HideDialog();
            Widget.SoundManager.Get().PlaySfxButton();
        }
    }
}
