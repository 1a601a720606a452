/*
 * Holds the user's account value and a list of withdrawal tiers, and splits that list into two
 * cached groups when first asked. Both public getters call MakeWithdrawConfigs first. That call
 * fills both private lists in one pass the first time either is requested. The JsonIgnore marks
 * keep those caches out of Json.NET serialization.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    [Serializable]
    public class XSWithdrawConfig
    {
        /// <summary>
        /// 充值档位ID
        /// </summary>
        public int id;
    
        /// <summary>
        /// 充值档位余额，用于显示
        /// </summary>
        public string balance;
    
        /// <summary>
        /// 提现法金账号
        /// </summary>
        public int fjBeans;
    
        /// <summary>
        /// 充值档位类型：1=新手专享；2=无限制购买
        /// </summary>
        public int type;
    
        /// <summary>
        /// 该档位充值剩余次数，仅当type==1有效
        /// </summary>
        public int residue;
    }
    
    [Serializable]
    public class XSWithdrawInfo
    {
        /// <summary>
        /// 用户法金账户，用于显示
        /// </summary>
        public int fjAccount;
    
        /// <summary>
        /// 提现档位列表，已按照折扣从高到低排序
        /// </summary>
        public List<XSWithdrawConfig> withdrawConfigs;
    
        /// <summary>
        /// 忽略，新用户提现档位
        /// </summary>
        [JsonIgnore]
        private List<XSWithdrawConfig> _newUserWithdrawConfigs;
    
        /// <summary>
        /// 忽略，不受限提现档位
        /// </summary>
        [JsonIgnore]
        private List<XSWithdrawConfig> _noLimitWithdrawConfigs;
    
        /// <summary>
        /// Builds the caches only while either one is still null, so later changes to
        /// withdrawConfigs are not reflected. withdrawConfigs must be non-null by the first call,
        /// or the foreach throws.
        /// </summary>
        private void MakeWithdrawConfigs()
        {
            if (_newUserWithdrawConfigs == null || _noLimitWithdrawConfigs == null)
            {
                _newUserWithdrawConfigs = new List<XSWithdrawConfig>();
                _noLimitWithdrawConfigs = new List<XSWithdrawConfig>();
                foreach (var config in withdrawConfigs)
                {
                    // Only type 1 goes to the new-user list, and every other value, 0 included,
                    // goes to the no-limit list. Source order is kept, so types [2,1,2] give [1]
                    // and [2,2].
                    if (config.type == 1)
                    {
                        _newUserWithdrawConfigs.Add(config);
                    }
                    else
                    {
                        _noLimitWithdrawConfigs.Add(config);
                    }
                }
            }
        }
    
        /// <summary>
        /// 获得新用户提现档位
        /// </summary>
        /// <returns></returns>
        public List<XSWithdrawConfig> GetNewUserWithdrawConfigs()
        {
            MakeWithdrawConfigs();
            // Returns the cached list itself, so a caller that edits it changes what later calls
            // return.
            return _newUserWithdrawConfigs;
        }
    
        /// <summary>
        /// 获得不受限提现档位
        /// </summary>
        /// <returns></returns>
        public List<XSWithdrawConfig> GetNoLimitWithdrawConfigs()
        {
            MakeWithdrawConfigs();
            return _noLimitWithdrawConfigs;
        }
    }
}
