/*
 * Exercises the game's rules and failure paths through short scenarios: flower-shop count parsing,
 * the withdraw dialog once new-user tiers run out, the JSON callback dispatcher, failing API
 * results, the web bridge and PoorTween's repeat modes. Most tests call Start, sometimes with a
 * hook that edits the starting game data. They then drive the UI with Tap and read back Toast,
 * Balance, Output and object state. Tests that change shared config or Console.Error save the old
 * value and restore it in finally, so later tests see the original state.
 */
using System;
using System.IO;
using System.Linq;
using Entities;
using GARTALIO;
using GARTALIO.Entities;
using UnityEngine;
using Utils;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void FlowerShopGroup_ParsesToZeroBasedPlants_AndABadPairThrows()
        {
            // Plant numbers in the string are one-based and stored minus one, while counts are
            // kept as written: "1-5" becomes (0, 5) and "4-2" becomes (3, 2).
            var counts = new XSFlowerShopConfig { countConfigsString = "1-5,4-2" }.GetCountConfigs();
            Assert.Equal(new[] { (0, 5), (3, 2) }, counts.Select(c => (c.plantNo, c.plantCount)));
            // An entry with no "-count" part must make parsing throw.
            Assert.ThrowsAny<Exception>(() => new XSFlowerShopConfig { countConfigsString = "1" }.GetCountConfigs());
        }

        [Fact]
        public void Withdraw_WithNoNewUserTierLeftOnReopen_SelectsNoneAndCannotCashOut()
        {
            // These tier objects are changed in place below, so their residues are saved first and
            // restored in finally.
            var tiers = GartaLioClient.BusiApi.GetWithdrawInfo().GetNewUserWithdrawConfigs();
            var residues = tiers.Select(c => c.residue).ToList();
            try
            {
                Start();
                // The dialog is opened and closed once before the tiers are emptied, so the
                // assertions check the state after reopening.
                Tap("GameUI/Amount/Btn");
                Tap("DialogContainer/DialogWithdraw/BtnClose");
                tiers.ForEach(c => c.residue = 0);
                Tap("GameUI/Amount/Btn");
                const string bar = "DialogContainer/DialogWithdraw/Background/";
                // With every residue at zero, the cost shows "0", the cash button is disabled and
                // no tier row can be picked.
                Assert.Equal("0", Text(bar + "FubiBar/BtnCash/Cost"));
                Assert.False(Interactable(bar + "FubiBar/BtnCash"));
                Assert.All(Enumerable.Range(0, tiers.Count), i => Assert.False(Interactable(bar + "CashBar/ContentBar/Content0/" + i + "/Background")));
            }
            finally
            {
                for (var i = 0; i < tiers.Count; i++)
                {
                    tiers[i].residue = residues[i];
                }
            }
        }

        [Fact]
        public void Callback_DispatchesEachActionAndAdId()
        {
            // Plot 0 is set to growing so that the speed-up ad reward has a plot to act on.
            Start(g => g.plantFieldStatus[0] = Plot(PlantFieldState.Growing));
            var callback = UnityEngine.Object.FindObjectOfType<GartaLioCallback>();
            callback.callback("{\"action\":\"toast\",\"jsonData\":{\"msg\":\"hello\"}}");
            Assert.Equal("hello", Toast);
            callback.callback("{\"action\":\"ad_error\"}");
            // The failure toast is checked only after 1.2 seconds of play time have passed.
            Wait(1.2f);
            Assert.Equal("视频加载失败，请稍后重试", Toast);
            callback.callback("{\"action\":\"beans_add_sync\",\"jsonData\":{\"addAmount\":5,\"userAmount\":777}}");
            Assert.Equal(777, Balance);
            Obj("GameUI/Amount/Btn/Dot").SetActive(false);
            callback.callback("{\"action\":\"withdraw_redot\",\"jsonData\":null}");
            Assert.True(Active("GameUI/Amount/Btn/Dot"));
            // Ad id 99 leaves the speed-up count unchanged at 10, while ad id 2 uses one (10 to 9)
            // and sets plot 0's stateTimeSpan to 5 minutes.
            callback.callback("{\"action\":\"ad_over\",\"jsonData\":{\"ad_id\":99,\"ad_type\":\"reward_video\",\"ad_source\":99}}");
            Assert.Equal(10, GameData.Current.canUseBufferAddSpeedTimes);
            callback.callback("{\"action\":\"ad_over\",\"jsonData\":{\"ad_id\":2,\"ad_type\":\"reward_video\",\"ad_source\":2}}");
            Assert.Equal(9, GameData.Current.canUseBufferAddSpeedTimes);
            Assert.Equal(TimeSpan.FromMinutes(5), GameData.Current.plantFieldStatus[0].stateTimeSpan);
        }

        [Fact]
        public void FailedResults_ToastTheirMessages()
        {
            Start();
            Tap("GameUI/Amount/Btn");
            // 12345 matches no config, so the call fails with a toast and logs the
            // cashPopInBtnFailCli event.
            GartaLioClient.BusiApi.Withdraw(12345);
            Assert.Equal("提现配置不存在", Toast);
            Assert.Contains("eventId: cashPopInBtnFailCli", Output);
            GartaLioClient.BusiApi.InvestReward(12345);
            Wait(1.2f);
            Assert.Equal("基金档位不存在", Toast);
            // The failed invest call leaves the balance at its starting 100.
            Assert.Equal(100, Balance);
        }

        [Fact]
        public void WebBridge_IgnoresUnknownBadOrDataLessRequests_AndRefusesAShortPayment()
        {
            // Console.Error is captured so the bridge's request errors can be asserted, and
            // restored in finally.
            var console = Console.Error;
            var errors = new StringWriter();
            Console.SetError(errors);
            try
            {
                Start();
                Tap("GameUI/BtnDuobao");
                // None of these three requests produces a "webview: js" reply. The non-JSON
                // request and the data-less on-event request each write a "WebApi Request Error"
                // line.
                Do("page {\"invokeId\":\"1\",\"action\":\"no-such-action\"}");
                Do("page not json");
                Do("page {\"invokeId\":\"2\",\"action\":\"on-event\"}");
                Assert.DoesNotContain("webview: js", Output);
                Assert.Contains("WebApi Request Error: not json", errors.ToString());
                Assert.Contains("WebApi Request Error: {\"invokeId\":\"2\"", errors.ToString());
                // A pay request with no data gets a status-1 reply, and the balance is not
                // charged.
                Do("page {\"invokeId\":\"3\",\"action\":\"duobao-pay\"}");
                Assert.Contains("{\"invokeId\":\"3\",\"status\":1,\"message\":\"金币余额不足\",\"data\":null}", Output);
                Assert.Equal(100, Balance);
            }
            finally
            {
                Console.SetError(console);
            }
        }

        [Fact]
        public void PoorTween_PingPongTurnsBackAndOneShotClamps()
        {
            // With these arguments, the ping-pong tween after 1.25 s has reached 1 at 1 s and come
            // back 0.25, giving 0.75. The one-shot tween stays clamped at 1.
            var pingPong = new PoorTween(0, 1, 1, true, PoorTween.RepeatMode.PingPong);
            var once = new PoorTween(0, 1, 1, false, PoorTween.RepeatMode.Normal);
            Host.Frame(1.25f);
            pingPong.Update();
            once.Update();
            Assert.Equal(0.75f, pingPong.GetCurrentValue(), 3);
            Assert.Equal(1f, once.GetCurrentValue());
            Host.Frame(1f);
            pingPong.Update();
            // At 2.25 s in total, the ping-pong tween reached 0 at 2 s and has risen 0.25 again.
            Assert.Equal(0.25f, pingPong.GetCurrentValue(), 3);
        }
    }
}
