/*
 * Shop entry for a flower bundle parsed from JSON. On first request, its group string (for example
 * "1-5,2-5") is turned into a cached list of zero-based plant numbers and counts.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSFlowerShopConfig
    {
        public int id;
        [JsonProperty("group")]
        public string countConfigsString;
        public int sellPrice;
        /// <summary>
        /// -1表示不限次数
        /// </summary>
        public int times;
        public int type;

        /// <summary>
        /// Not serialized; the first GetCountConfigs call builds it, and every later call returns
        /// the same list.
        /// </summary>
        [JsonIgnore]
        private List<CountConfig> countConfigs;
        
        public List<CountConfig> GetCountConfigs()
        {
            if (countConfigs == null)
            {
                countConfigs = new List<CountConfig>();
                var countStrs = countConfigsString.Split(',');
                foreach (var countStr in countStrs)
                {
                    var countSplits = countStr.Split('-');
                    // Each comma-separated part must be two integers joined by '-', or Convert or
                    // the index throws; "4-2" gives plantNo 3 with count 2.
                    var plantNo = Convert.ToInt32(countSplits[0]) - 1;
                    var plantCount = Convert.ToInt32(countSplits[1]);
                    countConfigs.Add(new CountConfig
                    {
                        plantNo = plantNo,
                        plantCount = plantCount,
                    });
                }
            }

            return countConfigs;
        }

        public class CountConfig
        {
            public int plantNo;
            public int plantCount;
        }
    }
}
