/*
 * Shows and hides a plain tip dialog; the close button and the Escape key both hide it through
 * OnBtnCloseClick.
 */
using UnityEngine;
using GARTALIO;
using Entities;
using App;
using Dialogs.UseItem;
using Game;
using Preload;
using Widget;

namespace Dialogs.PlantBrokenTip
{
    public class DialogPlantBrokenTip : MonoBehaviour
    {
        public Farmland farmland;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
        }

        public void HideDialog()
        {
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            // Clicks refused by ClickLocker are ignored, so the dialog stays open and no button
            // sound plays.
            if (!ClickLocker.CanClick())
            {
                return;
            }
            HideDialog();
            SoundManager.Get().PlaySfxButton();
        }
    }
}
