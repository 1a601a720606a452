/*
 * Investment settings parsed from JSON: fund tiers with id, times and price, plus videoAcTime and
 * the investAmount that one Invest call costs.
 */
using System.Collections.Generic;

namespace GARTALIO.Entities
{
    public class XSInvestConfig
    {
        public List<FundConfig> fundConfigs;
        public float videoAcTime;
        public int investAmount;

        public class FundConfig
        {
            public int id;
            public float times;
            /// <summary>
            /// 红豆
            /// </summary>
            public int price;
        }
    }
}
