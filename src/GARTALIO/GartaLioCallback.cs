/*
 * Receives SDK results as a JSON object with an action key and a jsonData key, and sends each
 * action to its handler on the Farmland dialogs, on UserData or on the toast. Native results and
 * those built by MockCallback take the same path, because MockCallback serializes its pair and
 * calls callback. Ad completion goes on to HandleAdOverReward, which picks a reward by the ad id;
 * the shown ad APIs set that id from the source passed to ShowAd. Handlers run synchronously
 * inside callback, in the order results arrive.
 */
using System;
using System.Collections.Generic;
using Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Game;
using UnityEngine;
using Widget;
using GARTALIO.Entities;

namespace GARTALIO
{
    public class GartaLioCallback : MonoBehaviour
    {
        private const string ResultKeyAction = "action";
        private const string ResultKeyData = "jsonData";

        /// <summary>
        /// Set in the scene; the sell, invest, withdraw and redot branches and most ad rewards
        /// reach their dialogs through it.
        /// </summary>
        public Farmland farmland;
        
        /// <summary>
        /// Actions are compared as strings with the XSAction constants, and an action that matches
        /// none of them is ignored. jsonData is read only in the branches that use it, so elsewhere
        /// it may be absent or null.
        /// </summary>
        public void callback(String resultJson)
        {
            var result = JsonConvert.DeserializeObject<JObject>(resultJson);
            var action = result[ResultKeyAction].ToObject<String>();
            // AdPlay and AdCd are accepted but do nothing.
            if (XSAction.AdPlay.Equals(action))
            {

            } else if (XSAction.AdError.Equals(action))
            {
                ToastManager.ShowText("视频加载失败，请稍后重试");
            } else if (XSAction.AdOver.Equals(action))
            {
                // The reward is chosen by data.id, which is filled from the ad_id key.
                var data = result[ResultKeyData].ToObject<XSAdResultData>();
                HandleAdOverReward(data);
            } else if (XSAction.AdCd.Equals(action))
            {
                
            } else if (XSAction.BeansChanged.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSBeansChangedResultData>();
                // The balance is set to the absolute userAmount; addAmount is not read here.
                UserData.Current.SetAmount(data.userAmount);
            }
            else if (XSAction.Sell.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSSellResultData>();
                farmland.dialogRedeemShop.HandleRedeemResult(data);
            }
            else if (XSAction.Invest.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSInvestResultData>();
                farmland.dialogInvestFund.HandleRewardResult(data);
            }
            else if (XSAction.Withdraw.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSWithdrawResultData>();
                farmland.dialogWithdraw.HandleWithdrawResult(data);
            }
            else if (XSAction.WithdrawRecord.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSWithdrawRecordResultData>();
                farmland.dialogWithdraw.HandleWithdrawRecordResult(data);
            }
            else if (XSAction.WxBind.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSWxBindResultData>();
                farmland.dialogWithdraw.HandleWxBindResult(data);
            }
            else if (XSAction.Toast.Equals(action))
            {
                var data = result[ResultKeyData].ToObject<XSToastResultData>();
                ToastManager.ShowText(data.msg);
            }
            else if (XSAction.WithdrawRedot.Equals(action))
            {
                // WithdrawRedot carries no payload; GartaLioBusiApiMock sends it with null data
                // after every balance change.
                farmland.ShowWithdrawDot();
            }
        }

        /// <summary>
        /// Sends mock results through the same JSON round trip as native ones, so JsonProperty keys
        /// such as ad_id are used here too. If no GartaLioCallback is in the scene, the result is
        /// dropped. The call is synchronous, so the dialog handler finishes before the mock call
        /// returns.
        /// </summary>
        public static void MockCallback(string action, object data)
        {
            var sdkCallback = FindObjectOfType<GartaLioCallback>();
            if (sdkCallback != null)
            {
                var resultJson = JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                    {ResultKeyAction, action},
                    {ResultKeyData, data},
                });
                sdkCallback.callback(resultJson);
            }
        }

        /// <summary>
        /// Compares data.id with the XSAdSource constants in turn, and an id that matches none of
        /// them gives no reward. Every branch except InvestFundAddSpeed hides the use-item dialog
        /// first.
        /// </summary>
        public void HandleAdOverReward(XSAdResultData data)
        {
            if(XSAdSource.FreeCoin == data.id)
            {
                farmland.dialogUseItem.HideDialog();
                // MakeTemporary runs before ReceiveVideoReward. With GartaLioBusiApiMock, that
                // call already fires BeansChanged, so SetAmount runs between MakeTemporary and
                // TemporaryAddAmount.
                UserData.Current.MakeTemporary();
                UserData.Current.TemporaryAddAmount(GartaLioClient.BusiApi.ReceiveVideoReward());
                // freeCoinReceivedTimes is raised, and GameData saved, only in the FreeCoin
                // branch.
                GameData.Current.freeCoinReceivedTimes++;
                GameData.Current.Save();
                SoundManager.Get().PlaySfxSuccess(); 
            }
            else if(XSAdSource.PlantBufferAddSpeed == data.id)
            {
                farmland.dialogUseItem.HideDialog();
                farmland.UseItemBufferAddSpeed();
            }
            else if(XSAdSource.PlantAddSpeed == data.id)
            {
                farmland.dialogUseItem.HideDialog();
                // fieldNo is read from dialogUseItem after HideDialog has run; the debugging
                // branch below does the same.
                farmland.UseItemAddSpeed(
                    farmland.dialogUseItem.fieldNo, 
                    false
                );
            }
            else if(XSAdSource.InvestFundAddSpeed == data.id)
            {
                farmland.dialogInvestFund.HandleAddSpeedReward();
            }
            else if(XSAdSource.PlantDebugging == data.id)
            {
                farmland.dialogUseItem.HideDialog();
                farmland.UseItemDebugging(
                    farmland.dialogUseItem.fieldNo, 
                    false
                );
            } 
        }
    }
}
