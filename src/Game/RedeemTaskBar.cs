/*
 * Shows the redeem step the player should work on next: a price, an optional tag, and one
 * PlantChild per requirement of the chosen flower shop config. Every frame it picks the current
 * config from the shop configs loaded in Awake and today's redeem counts in GameData. It rebuilds
 * the children only when that choice changes.
 */
using Dialogs.RedeemShop;
using Entities;
using Preload;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Widget;
using GARTALIO;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace Game
{

    // 兑换进度显示条
    public class RedeemTaskBar : MonoBehaviour
    {
        public Farmland farmland;

        private SpritePreload _spritePreload;

        private Transform _objTag;
        private Transform _objCoin;
        private Transform _objPrice;

        private List<PlantChild> _plantChildren;

        private List<XSFlowerShopConfig> _configs;
        private XSFlowerShopConfig _currentConfig;

        private void Awake()
        {
            _spritePreload = SpritePreload.Get();

            _objTag = transform.Find("Background/Tag");
            _objCoin = transform.Find("Background/Coin");
            _objPrice = transform.Find("Background/Price");

            Transform objPlantParent = transform.Find("Background/PlantParent");
            _plantChildren = new List<PlantChild>();
            // Children are gathered in hierarchy order, which is the order UpdateStep assigns
            // requirements in.
            foreach (Transform plantChild in objPlantParent)
            {
                PlantChild pc = plantChild.GetComponent<PlantChild>();
                _plantChildren.Add(pc);
            }

            _configs = GartaLioClient.BusiApi.GetFlowerShopConfigs();
        }

        // Start is called before the first frame update
        private void Start()
        {
            _objCoin.GetComponent<Image>().sprite = _spritePreload.GetIconMoneyMode();
            UpdateStep();
        }

        // Update is called once per frame
        private void Update()
        {
            UpdateStep();
        }

        // 获取当前应该兑换的配置
        private XSFlowerShopConfig GetCurrentConfig()
        {
            foreach (var config in _configs)
            {
                // The first config that is not type 1, or is type 1 with fewer redeems today than
                // its times limit, is chosen. Example: if the first is type 1 with times 2 and was
                // redeemed twice today, the next one is chosen; if every config is used up, the
                // first is shown.
                if (config.type != 1 || GameData.Current.GetRedeemDailyTimes(config.id) < config.times)
                {
                    return config;
                }
            }
            return _configs[0];
        }

        // 刷新兑换配置
        private void UpdateStep()
        {
            XSFlowerShopConfig currentConfig = GetCurrentConfig();
            // Comparing with the stored config keeps the per-frame call cheap, since texts and
            // children change only when the choice changes, such as after a redeem or the daily
            // reset.
            if (_currentConfig != currentConfig)
            {
                _currentConfig = currentConfig;

                _objTag.gameObject.SetActive(_currentConfig.type == 1);

                _objPrice.GetComponent<Text>().text = "x" + _currentConfig.sellPrice.ToString();
                for (int i = 0; i < _plantChildren.Count; i++)
                {
                    PlantChild pc = _plantChildren[i];
                    // Children beyond the config's requirement count are hidden; for example,
                    // three requirements with five children hides the last two.
                    if (i < _currentConfig.GetCountConfigs().Count)
                    {
                        pc.gameObject.SetActive(true);
                        pc.SetupData(_currentConfig, _currentConfig.GetCountConfigs()[i]);
                    }
                    else
                    {
                        pc.gameObject.SetActive(false);
                    }
                }
            }
        }

    }

}
