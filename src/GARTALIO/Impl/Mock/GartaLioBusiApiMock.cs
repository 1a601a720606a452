/*
 * Answers the business API in process, without native calls. Configs come from JSON constants
 * parsed once into static objects, and a bean balance is kept in memory and in PlayerPrefs. Every
 * balance change goes through ModifyAndNotifyUserAmount, which saves the new value and then fires
 * BeansChanged and WithdrawRedot through GartaLioCallback.MockCallback. Calls whose Android
 * versions return nothing also report through MockCallback, synchronously, so dialog handlers run
 * before the call returns. The static config objects are shared and some are changed in place,
 * such as withdraw residue, so those changes last until the process ends but are never saved.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioBusiApiMock : IXSSdkBusiApi
    {
        private const string LogTag = "GartaLioBusiApiMock";

        /// <summary>
        /// Parsed by the static constructor. The group strings follow the number-count format that
        /// GetCountConfigs expects, so entry 3 yields plantNo 0, 3 and 4 with counts 5, 2 and 1.
        /// </summary>
        private const string JsonFlowerShopConfigs = "[" +
                                                         "{\"id\":1,\"group\":\"1-5\",\"sellPrice\":500,\"times\":1,\"type\":1}," +
                                                         "{\"id\":2,\"group\":\"1-5,2-5\",\"sellPrice\":1200,\"times\":1,\"type\":1}," +
                                                         "{\"id\":3,\"group\":\"1-5,4-2,5-1\",\"sellPrice\":3800,\"times\":1,\"type\":1}," +
                                                         "{\"id\":4,\"group\":\"2-5,4-2,5-2,6-1\",\"sellPrice\":8700,\"times\":1,\"type\":1}," +
                                                         "{\"id\":5,\"group\":\"1-10,2-10\",\"sellPrice\":1000,\"times\":-1,\"type\":2}," +
                                                         "{\"id\":6,\"group\":\"3-10,4-10\",\"sellPrice\":3000,\"times\":-1,\"type\":2}," +
                                                         "{\"id\":7,\"group\":\"5-10,6-10\",\"sellPrice\":10000,\"times\":-1,\"type\":2}," +
                                                         "{\"id\":8,\"group\":\"5-10,6-10,8-10\",\"sellPrice\":22000,\"times\":-1,\"type\":2}," +
                                                         "{\"id\":9,\"group\":\"7-10,8-10,9-10\",\"sellPrice\":55000,\"times\":-1,\"type\":2}" +
                                                     "]";

        /// <summary>
        /// Invest costs investAmount 100 here; InvestReward pays the chosen tier's price, such as
        /// 1500 for id 3.
        /// </summary>
        private const string JsonInvestConfig = "{" +
                                                    "\"fundConfigs\":[" +
                                                        "{\"id\":1,\"times\":10.0,\"price\":600}," +
                                                        "{\"id\":2,\"times\":20.0,\"price\":1000}," +
                                                        "{\"id\":3,\"times\":30.0,\"price\":1500}," +
                                                        "{\"id\":4,\"times\":60.0,\"price\":3000}" +
                                                    "]," +
                                                    "\"videoAcTime\":10.0," +
                                                    "\"investAmount\":100" +
                                                "}";
        
        /// <summary>
        /// Uses the amout key to match the JsonProperty on XSDuobaoConfig; PayDuobao charges its
        /// 10000.
        /// </summary>
        private const string JsonDuobaoConfig = "{" +
                                                    "\"times\":720.0," +
                                                    "\"amout\":10000," +
                                                    "\"totalLimits\":6000," +
                                                    "\"limits\":20," +
                                                    "\"url\":\"http://duobao.example/\"" +
                                                "}";

        /// <summary>
        /// GetWithdrawInfo returns the object parsed from this, and Withdraw lowers residue on that
        /// same object.
        /// </summary>
        private const string JsonWithdrawInfo = "{\"fjAccount\":\"6300\",\"withdrawConfigs\":[{\"balance\":\"0.3\"," +
            "\"fjBeans\":600,\"id\":1,\"redBeans\":3000,\"residue\":0,\"type\":1},{\"balance\":\"0.5\",\"fjBeans\":4000,\"id\":11,\"redBeans\":5000,\"residue\":2,\"type\":1}," +
            "{\"balance\":\"1\",\"fjBeans\":10000,\"id\":13,\"redBeans\":10000,\"residue\":2,\"type\":1},{\"balance\":\"1.5\",\"fjBeans\":20000,\"id\":15,\"redBeans\":15000,\"residue\":2,\"type\":1}," +
            "{\"balance\":\"3\",\"fjBeans\":40000,\"id\":17,\"redBeans\":30000,\"residue\":2,\"type\":1},{\"balance\":\"15\",\"fjBeans\":150000,\"id\":19,\"redBeans\":150000,\"residue\":1,\"type\":1}," +
            "{\"balance\":\"300\",\"fjBeans\":0,\"id\":20,\"redBeans\":3000000,\"residue\":0,\"type\":2},{\"balance\":\"500\",\"fjBeans\":0,\"id\":21,\"redBeans\":5000000,\"residue\":0,\"type\":2}," +
            "{\"balance\":\"1000\",\"fjBeans\":0,\"id\":22,\"redBeans\":10000000,\"residue\":0,\"type\":2}]}";

        /// <summary>
        /// Sent unchanged by every GetWithdrawRecord call, whatever maxId is.
        /// </summary>
        private const string JsonWithdrawRecordResultData = "{\"code\":0,\"msg\":\"success\",\"data\":[{\"id\":5,\"date\":\"2021-01-27 00:27:23\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"},{\"id\":4,\"date\":\"2021-01-27 00:27:18\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"},{\"id\":3,\"date\":\"2021-01-27 00:27:13\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"},{\"id\":2,\"date\":\"2021-01-27 00:27:08\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"}]}";
        
        /// <summary>
        /// Set only by the static constructor and shared by all instances; the objects themselves
        /// stay mutable.
        /// </summary>
        private static readonly List<XSFlowerShopConfig> FlowerShopConfigs;
        private static readonly XSInvestConfig InvestConfig;
        private static readonly XSDuobaoConfig DuobaoConfig;
        private static readonly XSWithdrawInfo WithdrawInfo;
        private static readonly XSWithdrawRecordResultData WithdrawRecordResultData;
        private static readonly XSVideoRewardConfig VideoRewardConfig;
        /// <summary>
        /// Beans paid per HarvestFlower call, indexed by zero-based plantNo.
        /// </summary>
        private static readonly List<int> PlantFieldIncomeCoinCounts;
        
        /// <summary>
        /// Loads the balance from PlayerPrefs on first use, defaulting to 100 when the key is
        /// missing, then serves the cached value.
        /// </summary>
        private int GetUserAmount()
        {
            if (!_userAmount.HasValue)
            {
                _userAmount = PlayerPrefs.GetInt(KeyUserAmount, 100);
            }

            return _userAmount.Value;
        }
        
        private const string KeyUserAmount = "mock:user-amount";
        /// <summary>
        /// Per-instance cache of the balance; null until the first read or change.
        /// </summary>
        private int? _userAmount = null;
        
        /// <summary>
        /// amount is signed: Invest passes -100, so a balance of 250 becomes 150 and is saved, and
        /// BeansChanged reports addAmount -100 and userAmount 150.
        /// </summary>
        private void ModifyAndNotifyUserAmount(int amount)
        {
            // Loaded here first because adding to a null int? gives null, which would lose the
            // saved balance.
            if (!_userAmount.HasValue)
            {
                _userAmount = PlayerPrefs.GetInt(KeyUserAmount, 100);
            }

            _userAmount += amount;
            // GetUserAmount now returns the updated cache, so this writes the new balance.
            PlayerPrefs.SetInt(KeyUserAmount, GetUserAmount());
            
            var data = new XSBeansChangedResultData
            {
                addAmount = amount,
                userAmount = _userAmount.Value,
            };
            // BeansChanged goes first, so UserData holds the new balance before the redot callback
            // runs; both handlers finish before this method returns.
            GartaLioCallback.MockCallback(XSAction.BeansChanged,data);
            GartaLioCallback.MockCallback(XSAction.WithdrawRedot, null);
        }
        
        public int GetBeansAmount()
        {
            return GetUserAmount(); 
        }

        public XSWithdrawInfo GetWithdrawInfo()
        {
            return WithdrawInfo;
        }
        
        public bool IsWithdrawRedotShow()
        {
            return true;
        }

        public void Withdraw(int id)
        {
            // Matches the first withdraw config with this id and lowers its residue by one; no
            // balance is charged. An unknown id gives code 1, and refresh is true either way.
            XSWithdrawResultData data = null;
            foreach (var config in WithdrawInfo.withdrawConfigs)
            {
                if (config.id == id)
                {
                    config.residue--;
                    data = new XSWithdrawResultData
                        {code = 0, msg = "成功", refresh = true};
                    break;
                }
            }

            if (data == null)
            {
                data = new XSWithdrawResultData
                    {code = 1, msg = "提现配置不存在", refresh = true};
            }

            GartaLioCallback.MockCallback(XSAction.Withdraw, data);
        }
        
        public void GetWithdrawRecord(int maxId)
        {
            // maxId is not used; the same shared record object goes out each time.
            GartaLioCallback.MockCallback(XSAction.WithdrawRecord, WithdrawRecordResultData);
        }

        /// <summary>
        /// Kept only in memory, so a new process starts unbound again.
        /// </summary>
        private bool _isWxBind = false;
        
        public bool IsWxBind()
        {
            return _isWxBind;
        }

        public void WxBind()
        {
            // Set before the callback, so a handler that calls IsWxBind already sees true.
            _isWxBind = true;
            
            var data = new XSWxBindResultData
            {
                code = 0, msg="成功"
            };
            GartaLioCallback.MockCallback(XSAction.WxBind, data);
        }

        public bool IsBonusShow()
        {
            return true; 
        }

        public string GetBonusAmount()
        {
            return "88元";
        }

        public void ReportLevel(int level)
        {
            Debug.Log(LogTag + ".ReportLevel : " + level);
        }

        public List<XSFlowerShopConfig> GetFlowerShopConfigs()
        {
            return FlowerShopConfigs;
        }

        public void SellFlower(int id)
        {
            XSFlowerShopConfig config = null;
            foreach (var shopConfig in FlowerShopConfigs)
            {
                if (shopConfig.id == id)
                {
                    config = shopConfig;
                    break;
                }
            }

            // Unknown id: code 1 is sent and the balance is left as it is.
            if (config == null)
            {
                var failedData = new XSSellResultData
                {
                    code = 1,
                    id = id,
                    msg = "鲜花组合不存在",
                };
                GartaLioCallback.MockCallback(XSAction.Sell, failedData);
            }
            else
            {
                var successData = new XSSellResultData
                {
                    code = 0,
                    id = id,
                    amount = config.sellPrice,
                    msg = "成功",
                };
                // The sell result is sent before the balance changes, so HandleRedeemResult runs
                // while UserData still holds the old amount; id 2 then adds 1200.
                GartaLioCallback.MockCallback(XSAction.Sell, successData);
                ModifyAndNotifyUserAmount(config.sellPrice);
            }
        }

        public XSInvestConfig GetInvestConfig()
        {
            return InvestConfig;
        }

        public bool Invest()
        {
            // Succeeds only if the balance covers investAmount; a shortfall returns false with no
            // change and no callback.
            var userAmount = GetUserAmount();
            if (userAmount < InvestConfig.investAmount)
            {
                return false;
            }

            // The callbacks from the deduction run before true is returned.
            ModifyAndNotifyUserAmount(-InvestConfig.investAmount);
            return true;
        }

        public void InvestReward(int id)
        {
            XSInvestConfig.FundConfig config = null;
            foreach (var fundConfig in InvestConfig.fundConfigs)
            {
                if (fundConfig.id == id)
                {
                    config = fundConfig;
                    break;
                }
            }

            if (config == null)
            {
                var failedData = new XSInvestResultData
                {
                    code = 1,
                    id = id,
                    msg = "基金档位不存在",
                };
                GartaLioCallback.MockCallback(XSAction.Invest, failedData);
            }
            else
            {
                var successData = new XSInvestResultData
                {
                    code = 0,
                    id = id,
                    amount = config.price,
                    msg = "成功",
                };
                // As in SellFlower, the Invest result goes out before the price is credited; id 3
                // credits 1500.
                GartaLioCallback.MockCallback(XSAction.Invest, successData);
                ModifyAndNotifyUserAmount(config.price);
            }
        }

        public XSDuobaoConfig GetDuobaoConfig()
        {
            return DuobaoConfig;
        }

        public bool PayDuobao()
        {
            // Same check-then-charge flow as Invest, with DuobaoConfig.amount as the cost.
            var userAmount = GetUserAmount();
            if (userAmount < DuobaoConfig.amount)
            {
                return false;
            }

            ModifyAndNotifyUserAmount(-DuobaoConfig.amount);
            return true;
        }

        public bool Payment(int source, int amount)
        {
            // source is not used; an amount equal to the balance succeeds and leaves 0.
            int userAmount = GetUserAmount();
            if (userAmount < amount)
            {
                return false;
            }            
            ModifyAndNotifyUserAmount(-amount);
            return true;
        }

        public XSVideoRewardConfig GetVideoRewardConfig()
        {
            return VideoRewardConfig;
        }

        public int ReceiveVideoReward()
        {
            // Credits tvAmount, 300, and returns it; tvLimit is not read here, so every call pays.
            ModifyAndNotifyUserAmount(VideoRewardConfig.tvAmount);
            return VideoRewardConfig.tvAmount;
        }

        public int HarvestFlower(int plantNo, int plantCount)
        {
            // plantNo indexes the nine-entry list directly, so 0 to 8 are valid and 4 pays 50.
            // plantCount is not used, and any other index throws ArgumentOutOfRangeException.
            ModifyAndNotifyUserAmount(PlantFieldIncomeCoinCounts[plantNo]);
            return PlantFieldIncomeCoinCounts[plantNo];
        }

        public int GetMoneyMode()
        {
            return 0;
        }

        /// <summary>
        /// Runs once, before the first instance is made or any static member is used; a JSON
        /// constant that failed to parse would throw TypeInitializationException on that first use.
        /// </summary>
        static GartaLioBusiApiMock()
        {
            FlowerShopConfigs = JsonConvert.DeserializeObject<List<XSFlowerShopConfig>>(JsonFlowerShopConfigs);
            InvestConfig = JsonConvert.DeserializeObject<XSInvestConfig>(JsonInvestConfig);
            DuobaoConfig = JsonConvert.DeserializeObject<XSDuobaoConfig>(JsonDuobaoConfig);
            WithdrawInfo = JsonConvert.DeserializeObject<XSWithdrawInfo>(JsonWithdrawInfo);
            WithdrawRecordResultData = JsonConvert.DeserializeObject<XSWithdrawRecordResultData>(JsonWithdrawRecordResultData);
            VideoRewardConfig = new XSVideoRewardConfig
            {
                tvLimit = 3,
                tvAmount = 300,
            };
            // Each position in the list is the zero-based plant number that GetCountConfigs
            // produces.
            PlantFieldIncomeCoinCounts = new List<int>(){6, 13, 24, 33, 50, 72, 80, 140, 180};
        }
    }
}
