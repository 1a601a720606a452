/*
 * Implements the business API by calling static methods of one Java class through
 * AndroidJavaClass, passing ints and strings and reading ints, bools and strings back. Config
 * getters receive JSON text and deserialize it with Newtonsoft into the entity types, building a
 * new object on each call. Payment-style calls return a native code, and 0 means success.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Android
{
    /// <summary>
    /// Getters return native values or parse native JSON strings. Withdraw, SellFlower,
    /// InvestReward, WxBind and GetWithdrawRecord return nothing; their results arrive through
    /// GartaLioCallback.
    /// </summary>
    public class GartaLioBusiApiAndroid : IXSSdkBusiApi
    {
        /// <summary>
        /// Created with each instance. Each method below calls a Java static method by name, so
        /// those names must match the Java side exactly, including ones that differ from the C#
        /// name, such as getNewWithdrawConfig and isWXBind.
        /// </summary>
        private readonly AndroidJavaClass _ajc = new AndroidJavaClass("com.dorbero.android.xsbusi.XSBusiSdk");
        
        public int GetBeansAmount()
        {
            return _ajc.CallStatic<int>("getBeansAmount");
        }

        public XSWithdrawInfo GetWithdrawInfo()
        {
            var withdrawInfoStr = _ajc.CallStatic<string>("getNewWithdrawConfig");
            var withdrawInfo = JsonConvert.DeserializeObject<XSWithdrawInfo>(withdrawInfoStr);
            return withdrawInfo;
        }

        public bool IsWithdrawRedotShow()
        {
            return _ajc.CallStatic<bool>("isWithdrawRedotShow");
        }

        public void Withdraw(int id)
        {
            _ajc.CallStatic("withdraw", id);
        }

        public void GetWithdrawRecord(int maxId)
        {
            _ajc.CallStatic("getWithdrawRecord", maxId);
        }

        public bool IsWxBind()
        {
            return _ajc.CallStatic<bool>("isWXBind");
        }

        public void WxBind()
        {
            _ajc.CallStatic("wxBind");
        }

        public bool IsBonusShow()
        {
            return _ajc.CallStatic<bool>("isBonusShow");
        }

        public string GetBonusAmount()
        {
            return _ajc.CallStatic<string>("getBonusAmount");
        }

        public void ReportLevel(int level)
        {
            _ajc.CallStatic("reportLevel", level);
        }

        public List<XSFlowerShopConfig> GetFlowerShopConfigs()
        {
            var configsStr = _ajc.CallStatic<string>("getFlowerShopConfig");
            // A new list is built on each call, so the CountConfig cache inside each entry starts
            // empty each time.
            return JsonConvert.DeserializeObject<List<XSFlowerShopConfig>>(configsStr);
        }

        public void SellFlower(int id)
        {
            _ajc.CallStatic("sellFlower", id);
        }

        public XSInvestConfig GetInvestConfig()
        {
            string investConfigStr = _ajc.CallStatic<string>("getInvestConfig");
            return JsonConvert.DeserializeObject<XSInvestConfig>(investConfigStr);
        }

        /// <summary>
        /// Returns the outcome right away; only code 0 counts as success, and any other code gives
        /// false.
        /// </summary>
        public bool Invest()
        {
            var code = _ajc.CallStatic<int>("invest");
            return code == 0;
        }

        public void InvestReward(int id)
        {
            _ajc.CallStatic("investReward", id);
        }

        public XSDuobaoConfig GetDuobaoConfig()
        {
            var duobaoConfigStr = _ajc.CallStatic<string>("getDuobaoConfig");
            return JsonConvert.DeserializeObject<XSDuobaoConfig>(duobaoConfigStr);
        }

        public bool PayDuobao()
        {
            var code = _ajc.CallStatic<int>("duobao");
            return code == 0;
        }

        public bool Payment(int source, int amount)
        {
            var code = _ajc.CallStatic<int>("payment", source, amount);
            return code == 0;
        }

        public XSVideoRewardConfig GetVideoRewardConfig()
        {
            string videoRewardConfigStr = _ajc.CallStatic<string>("getVideoRewardConfig");
            return JsonConvert.DeserializeObject<XSVideoRewardConfig>(videoRewardConfigStr);
        }

        public int ReceiveVideoReward()
        {
            // Calls getVideoReward and returns the native int; GartaLioCallback adds it to the
            // temporary balance in the FreeCoin branch.
            return _ajc.CallStatic<int>("getVideoReward");
        }

        public int HarvestFlower(int plantNo, int plantCount)
        {
            // GetCountConfigs subtracts 1 from the group's plant number and this adds it back, so
            // plantNo 0 goes out as 1, the number written in the group string.
            return _ajc.CallStatic<int>("harvestFlower", plantNo + 1, plantCount);
        }

        public int GetMoneyMode()
        {
            return _ajc.CallStatic<int>("getMoneyMode");
        }
    }
}
