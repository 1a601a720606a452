/*
 * Declares the business calls the game makes: bean balance, withdrawals and their records, Wx
 * binding, bonus, level reports, the flower shop and selling, the invest config, investing and its
 * reward, the Duobao config and payment, generic payments, video rewards, harvest reports and
 * money mode. Invest, PayDuobao and Payment return a bool status.
 */
using System.Collections.Generic;
using GARTALIO.Entities;

namespace GARTALIO.Contract
{
    public interface IXSSdkBusiApi
    {
        int GetBeansAmount();
        XSWithdrawInfo GetWithdrawInfo();
        bool IsWithdrawRedotShow();
        void Withdraw(int id);
        void GetWithdrawRecord(int maxId);
        bool IsWxBind();
        void WxBind();
        bool IsBonusShow();
        string GetBonusAmount();
        void ReportLevel(int level);
        List<XSFlowerShopConfig> GetFlowerShopConfigs();
        void SellFlower(int id);
        XSInvestConfig GetInvestConfig();
        bool Invest();
        void InvestReward(int id);
        XSDuobaoConfig GetDuobaoConfig();
        bool PayDuobao();
        bool Payment(int source, int amount);

        XSVideoRewardConfig GetVideoRewardConfig();
        int ReceiveVideoReward();

        int HarvestFlower(int plantNo, int plantCount);
        
        int GetMoneyMode();
    }
}
