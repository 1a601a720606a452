/*
 * Plays the game end to end through the Play helpers. Each test calls Start, usually with a
 * callback that edits the GameData and often a balance, then drives the scenes by tapping
 * scene-tree paths, sending keys and page messages, and letting frames or seconds pass. It then
 * checks active objects, texts, sprites, GameData.Current and the logged Output. Start hands back
 * the Farmland, which some tests call directly to get past a disabled button, and one test reads a
 * private field of it by reflection. Tests that need a second setup call Start again within the
 * same method, and one test instead runs the built player twice as separate processes that share a
 * prefs file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using App;
using Entities;
using GARTALIO;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// One test a job of the game, played through the player's scenes and commands.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The constants are scene-tree paths handed to the Play helpers. UseItem is one dialog
        /// reused for a short balance, for speeding up and for killing bugs, and the tests tell
        /// these apart by its title text.
        /// </summary>
        private const string UseItem = "DialogContainer/DialogUseItem";
        private const string UseItemTitle = UseItem + "/Background/Title/Text";
        private const string ByAd = UseItem + "/Background/Bottom/ByAd/Button";
        private const string ByAdMessage = UseItem + "/Background/Bottom/ByAd/Message";
        private const string ByItem = UseItem + "/Background/Bottom/ByItem/Button";
        private const string ItemShop = "DialogContainer/DialogItemShop";
        private const string AddSpeedItem = ItemShop + "/Background/Content/ParentItemAddSpeed/Background";
        private const string DebuggingItem = ItemShop + "/Background/Content/ParentItemDebugging/Background";
        private const string RedeemRows = "DialogContainer/DialogRedeemShop/Background/List/Viewport/Content";
        private const string Fund = "DialogContainer/DialogInvestFund";
        private const string Cash = "DialogContainer/DialogWithdraw";
        private const string DividendGuide = "GameUI/BtnDailyDividend/Guide";

        /// <summary>
        /// Reads the state of plot no from the loaded GameData on each call, so it follows the
        /// changes made during a test.
        /// </summary>
        private static PlantFieldState State(int no)
        {
            return GameData.Current.plantFieldStatus[no].state;
        }

        [Fact]
        public void Title_FillsTheBarChecksTheServiceAndOpensTheGameScene()
        {
            Start(scene: "TitleScene");
            // The alert is shown by hand, so Retry has to hide it and start the service check.
            Obj("UI/AlertNoNetwork").SetActive(true);
            Tap("UI/AlertNoNetwork/BtnRetry");
            Assert.False(Active("UI/AlertNoNetwork"));
            Assert.True(Active("UI/CheckNetwork"));
            // Half a second in, the bar is only partly filled and the game scene is not yet a
            // root. By 1.2 seconds it is, and the title scene is gone.
            Wait(0.5f);
            Assert.InRange(Obj("UI/Loading/Progress").GetComponent<Image>().fillAmount, 0.3f, 0.9f);
            Assert.DoesNotContain(Host.roots, r => r.name == "Farmland");
            Wait(0.7f);
            Assert.Contains(Host.roots, r => r.name == "Farmland");
            Assert.DoesNotContain(Host.roots, r => r.name == "TitleScene");
        }

        [Fact]
        public void GameStart_ShowsBalanceSavedPlotsDotDividendAndUnlockGuide()
        {
            // Plot 1 is saved ripe, so its coin bubble shows. The default balance read here, 100,
            // is the figure later tests subtract from.
            Start(g => g.plantFieldStatus[1] = Plot(PlantFieldState.Ripe));
            Assert.Equal("100", Text("GameUI/Amount/Text"));
            Assert.True(Active("GameUI/Amount/Btn/Dot"));
            Assert.Equal("88元", Text("GameUI/BtnDailyDividend/Btn/Amount"));
            Assert.True(Active("Farmland/GuideUnlockPlantField"));
            Assert.False(Active(DividendGuide));
            // Only the next plot in order shows its locked board: plot 0 shows it with a price of
            // 10, and plot 2 shows none.
            Assert.True(Active(Field(0) + "/FieldLockedParent/Board"));
            Assert.Equal("10", Obj(Field(0) + "/FieldLockedParent/Board/UnlockPrice").GetComponent<TextMesh>().text);
            Assert.False(Active(Field(2) + "/FieldLockedParent/Board"));
            Assert.Equal("bubbleCoin", Sprite(Field(1) + "/FieldActiveParent/Bubble"));
        }

        [Fact]
        public void UnlockPlot_PaysThePriceAndOffersTheNextOne()
        {
            Start();
            // Plot 2 is not next in order, so tapping it unlocks nothing.
            Tap(Field(2));
            Assert.False(GameData.Current.plantFieldStatus[2].active);
            Tap(Field(0));
            // Unlocking plot 0 takes its price of 10 (100 - 10 = 90). It also moves the locked
            // board on to plot 1 and records the unlock guide as done.
            Assert.Equal(90, Balance);
            Assert.True(GameData.Current.plantFieldStatus[0].active);
            Assert.True(Active(Field(0) + "/FieldActiveParent/Seed"));
            Assert.True(Active(Field(1) + "/FieldLockedParent/Board"));
            Assert.False(Active("Farmland/GuideUnlockPlantField"));
            Assert.True(GameData.Current.displayGuideUnlockPlantFieldDone);
            Assert.Contains("sound: sfxSpend", Output);
        }

        [Fact]
        public void UnlockPlot_WhenShort_OffersFreeCoinsUntilTheDailyLimitThenToasts()
        {
            // Plot 0 is already open, so plot 1 is next. With 15 coins its price is not met, so
            // the dialog opens and nothing is paid.
            Start(g => g.plantFieldStatus[0] = Plot(PlantFieldState.Idle), balance: 15);
            Tap(Field(1));
            Assert.True(Active(UseItem));
            Assert.Equal("余额不足", Text(UseItemTitle));
            Assert.False(GameData.Current.plantFieldStatus[1].active);
            Assert.Equal(15, Balance);
            Do("key escape");
            // Setting the received free coins to 3 reaches the daily limit, the denominator of the
            // dialog's x/3 count. The second tap therefore gives a toast and the fail sound
            // instead of the dialog.
            GameData.Current.freeCoinReceivedTimes = 3;
            Tap(Field(1));
            Assert.False(Active(UseItem));
            Assert.Equal("金币余额不足", Toast);
            Assert.Contains("sound: sfxFail", Output);
        }

        [Fact]
        public void Sow_PaysTheSeedAndStartsGrowing()
        {
            Start(g => g.plantFieldStatus[0] = Plot(PlantFieldState.Idle));
            Tap(Field(0));
            // Sowing costs 5 (100 - 5 = 95) and logs the plant event.
            Assert.Equal(95, Balance);
            Assert.Equal(PlantFieldState.Growing, State(0));
            Assert.Contains("eventId: plant1", Output);
            // After a second the plant sprite and the speed-up bubble are in place.
            Wait(1);
            Assert.Equal("plant0", Sprite(Field(0) + "/FieldActiveParent/Plant"));
            Assert.Equal("bubbleAddSpeed", Sprite(Field(0) + "/FieldActiveParent/Bubble"));
        }

        [Fact]
        public void SpeedUpOnePlot_ByAdOrItem_AddsFiveMinutes()
        {
            var farmland = Start(g =>
            {
                g.plantFieldStatus[8] = Plot(PlantFieldState.Growing);
                g.itemAddSpeedCount = 1;
            });
            // The entry is read once and checked after each use, so every use has to change this
            // same entry.
            var data = GameData.Current.plantFieldStatus[8];
            Tap(Field(8));
            Assert.Equal("浇水加速", Text(UseItemTitle));
            // An ad adds 5 minutes and uses one ad allowance, leaving 19. The single item then
            // adds 5 more, 10 in all, and leaves none.
            Tap(ByAd);
            Assert.False(Active(UseItem));
            Assert.Equal(TimeSpan.FromMinutes(5), data.stateTimeSpan);
            Assert.Equal(19, GameData.Current.canUseAdAddSpeedTimes);
            Tap(Field(8));
            Tap(ByItem);
            Assert.Equal(TimeSpan.FromMinutes(10), data.stateTimeSpan);
            Assert.Equal(0, GameData.Current.itemAddSpeedCount);
            Tap(Field(8));
            // With no item left the item button is disabled, and calling UseItemAddSpeed(8, true)
            // directly must not add time either.
            Assert.False(Interactable(ByItem));
            farmland.UseItemAddSpeed(8, true);
            Assert.Equal(TimeSpan.FromMinutes(10), data.stateTimeSpan);
        }

        [Fact]
        public void GrowthEnds_RipeOrBuggedByChance()
        {
            var farmland = Start(g =>
            {
                // Plot 0, saved with 61 as the second Plot argument, is ripe at start, while plot
                // 1 with the default is still growing.
                g.plantFieldStatus[0] = Plot(PlantFieldState.Growing, 61);
                g.plantFieldStatus[1] = Plot(PlantFieldState.Growing);
            });
            Assert.Equal(PlantFieldState.Ripe, State(0));
            Assert.Equal(PlantFieldState.Growing, State(1));
            // The configs are private to Farmland, so reflection reaches them. Setting buggingPr
            // to 1 on plot 1's config, allowing one bug and moving the start time 121 seconds back
            // makes the next frame end the growth as Bugging and spend the allowance.
            var configs = (List<PlantFieldConfig>)typeof(Farmland).GetField("_fieldConfigs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(farmland);
            configs[1].buggingPr = 1;
            GameData.Current.canAppearBuggingTimes = 1;
            GameData.Current.plantFieldStatus[1].stateStartTime = GameData.Current.plantFieldStatus[1].stateStartTime.AddSeconds(-121);
            Frame();
            Assert.Equal(PlantFieldState.Bugging, State(1));
            Assert.Equal(0, GameData.Current.canAppearBuggingTimes);
            Assert.Equal("bubbleBugging", Sprite(Field(1) + "/FieldActiveParent/Bubble"));
            // One more frame refreshes the progress text to the bug countdown.
            Frame();
            Assert.Equal("00:59:59", Obj(Field(1) + "/FieldActiveParent/Progress/Text").GetComponent<TextMesh>().text);
        }

        [Fact]
        public void Harvest_PaysCoinsStoresTheFlowerAndFliesTheEffects()
        {
            Start(g => g.plantFieldStatus[2] = Plot(PlantFieldState.Ripe));
            // Harvesting plot 2 pays 24 (100 to 124), stores one flower of that kind, returns the
            // plot to Idle and shows the dividend guide.
            Tap(Field(2));
            Assert.Equal(124, Balance);
            Assert.Equal(1, GameData.Current.GetPlantStoreCount(2));
            Assert.Equal(PlantFieldState.Idle, State(2));
            // The harvest sends out three effect objects, and all of them are gone after three
            // seconds.
            Assert.Equal(3, Obj("IncomeEffectParent").transform.childCount);
            Assert.True(Active(DividendGuide));
            Assert.Contains("sound: sfxGetGold", Output);
            Wait(3);
            Assert.Equal(0, Obj("IncomeEffectParent").transform.childCount);
            Assert.True(Active(Field(2) + "/FieldActiveParent/Seed"));
        }

        [Fact]
        public void KillBugs_ByItemOrAd_RipensThePlot()
        {
            Start(g =>
            {
                g.plantFieldStatus[0] = Plot(PlantFieldState.Bugging);
                g.plantFieldStatus[1] = Plot(PlantFieldState.Bugging);
                g.itemDebuggingCount = 1;
            });
            // Plot 0 uses the only bug item. Plot 1 then finds the item button disabled and uses
            // the ad, and both plots turn Ripe with a coin bubble.
            Tap(Field(0));
            Assert.Equal("消灭害虫", Text(UseItemTitle));
            Tap(ByItem);
            Assert.Equal(PlantFieldState.Ripe, State(0));
            Assert.Equal(0, GameData.Current.itemDebuggingCount);
            Tap(Field(1));
            Assert.False(Interactable(ByItem));
            Tap(ByAd);
            Assert.Equal(PlantFieldState.Ripe, State(1));
            Assert.Equal("bubbleCoin", Sprite(Field(1) + "/FieldActiveParent/Bubble"));
        }

        [Fact]
        public void BugTimeOut_BreaksThePlotAndTheTipLeavesItIdle()
        {
            Start(g =>
            {
                g.plantFieldStatus[0] = Plot(PlantFieldState.Bugging);
                // A half-second bug span runs out within the 0.6 seconds waited, which turns the
                // plot Broken.
                g.plantFieldStatus[0].stateTimeSpan = TimeSpan.FromSeconds(0.5);
            });
            Wait(0.6f);
            Assert.Equal(PlantFieldState.Broken, State(0));
            Assert.Equal("brokenPlant0", Sprite(Field(0) + "/FieldActiveParent/Plant"));
            // Tapping a broken plot shows the tip and sets the plot Idle at once, before the tip
            // is closed.
            Tap(Field(0));
            Assert.True(Active("DialogContainer/DialogPlantBrokenTip"));
            Assert.Equal(PlantFieldState.Idle, State(0));
            Assert.True(Active(Field(0) + "/FieldActiveParent/Seed"));
            Tap("DialogContainer/DialogPlantBrokenTip/BtnClose");
            Assert.False(Active("DialogContainer/DialogPlantBrokenTip"));
        }

        [Fact]
        public void SpeedUpAll_ByAd_OnlyWhenSomethingGrows()
        {
            Start(g => g.plantFieldStatus[0] = Plot(PlantFieldState.Idle));
            // With nothing growing, the button toasts instead of opening the dialog.
            Tap("GameUI/BtnBufferAddSpeed");
            Assert.False(Active(UseItem));
            Assert.Equal("需要有成长中的作物，才能全体加速", Toast);
            // A second Start replays with plots 7 and 8 growing. One ad adds 5 minutes to the
            // growing plots only, leaves idle plot 0 at zero and drops the allowance to 9.
            Start(g =>
            {
                g.plantFieldStatus[0] = Plot(PlantFieldState.Idle);
                g.plantFieldStatus[7] = Plot(PlantFieldState.Growing);
                g.plantFieldStatus[8] = Plot(PlantFieldState.Growing);
            });
            Tap("GameUI/BtnBufferAddSpeed");
            Assert.Equal("全体加速", Text(UseItemTitle));
            Tap(ByAd);
            Assert.Equal(TimeSpan.FromMinutes(5), GameData.Current.plantFieldStatus[7].stateTimeSpan);
            Assert.Equal(TimeSpan.FromMinutes(5), GameData.Current.plantFieldStatus[8].stateTimeSpan);
            Assert.Equal(TimeSpan.Zero, GameData.Current.plantFieldStatus[0].stateTimeSpan);
            Assert.Equal(9, GameData.Current.canUseBufferAddSpeedTimes);
            Assert.Contains("eventId: speedup", Output);
        }

        [Fact]
        public void FreeCoins_ByAd_UpToTheDailyLimit()
        {
            // With two of three free-coin gifts used, the dialog shows 1/3. The ad adds 300 (5 to
            // 305), counts the third gift and closes the dialog.
            Start(g => g.freeCoinReceivedTimes = 2, balance: 5);
            Tap(Field(0));
            Assert.Equal("今日剩余 1/3 次", Text(ByAdMessage));
            Tap(ByAd);
            Assert.Equal(305, Balance);
            Assert.Equal(3, GameData.Current.freeCoinReceivedTimes);
            Assert.False(Active(UseItem));
        }

        [Fact]
        public void WareHouse_ShowsTheStoredCounts()
        {
            // Each slot shows x followed by its stored count, with x0 for kinds never stored.
            Start(g =>
            {
                g.plantStore[0] = 2;
                g.plantStore[8] = 7;
            });
            Tap("Farmland/WareHouse");
            const string grid = "DialogContainer/DialogWareHouse/Background/Grid/";
            Assert.Equal("x2", Text(grid + "Slot0/PlantChild/Count"));
            Assert.Equal("x0", Text(grid + "Slot1/PlantChild/Count"));
            Assert.Equal("x7", Text(grid + "Slot8/PlantChild/Count"));
            Tap("DialogContainer/DialogWareHouse/BtnClose");
            Assert.False(Active("DialogContainer/DialogWareHouse"));
        }

        [Fact]
        public void ItemShop_FreeClaimThenBuyUntilTheDailyLimit()
        {
            // Only one paid purchase is allowed. The first press is free and gives 3 items at no
            // cost, the second costs 50 (100 to 50) for one more, and then the button is disabled.
            // Each press leaves a PlusEffect clone under the shop.
            Start(g => g.canBuyItemAddSpeedTimes = 1);
            Tap("GameUI/BtnItemShop");
            Assert.Equal("免费领取", Text(AddSpeedItem + "/Button/Text"));
            Tap(AddSpeedItem + "/Button");
            Assert.Equal(3, GameData.Current.itemAddSpeedCount);
            Assert.Equal(100, Balance);
            Assert.Equal("售价：50", Text(AddSpeedItem + "/Button/Text"));
            Tap(AddSpeedItem + "/Button");
            Assert.Equal(4, GameData.Current.itemAddSpeedCount);
            Assert.Equal(50, Balance);
            Assert.Equal("持有数量：4", Text(AddSpeedItem + "/Count"));
            Assert.False(Interactable(AddSpeedItem + "/Button"));
            Assert.Equal(2, Obj(ItemShop).transform.Cast<Transform>().Count(t => t.name == "PlusEffect(Clone)"));
        }

        [Fact]
        public void RedeemShop_SellsAFlowerSetWithinStockAndTheDailyCap()
        {
            // Six of flower 0 are stored against a need of five. Redeeming row 0 pays 500 (100 to
            // 600), leaves 1 flower, counts once for set 1 and disables the row.
            var farmland = Start(g => g.plantStore[0] = 6);
            Tap("GameUI/BtnRedeemShop");
            Assert.Equal(9, Obj(RedeemRows).transform.childCount);
            Assert.Equal("6/5", Text(RedeemRows + "/0/Background/PlantParent/PlantChild0/Progress/Count"));
            Tap(RedeemRows + "/0/Background/BtnRedeem");
            Assert.Equal(600, Balance);
            Assert.Equal(1, GameData.Current.GetPlantStoreCount(0));
            Assert.Equal(1, GameData.Current.GetRedeemDailyTimes(1));
            Assert.False(Interactable(RedeemRows + "/0/Background/BtnRedeem"));
            Assert.Contains("sound: sfxGetGold", Output);
            // Calling the handler directly with the first config gets past the disabled button,
            // and the daily-cap toast appears after a frame.
            farmland.dialogRedeemShop.OnChildBtnRedeemClick(GartaLioClient.BusiApi.GetFlowerShopConfigs()[0]);
            Frame();
            Assert.Equal("超值组合限兑次数超过每日限制", Toast);
            // The wait lets the previous toast go. Row 4 lacks stock, so its toast shows within
            // 1.2 seconds and the balance stays at 600.
            Wait(1);
            Tap(RedeemRows + "/4/Background/BtnRedeem");
            Wait(1.2f);
            Assert.Equal("库存不足", Toast);
            Assert.Equal(600, Balance);
        }

        [Fact]
        public void RedeemTaskBar_ShowsTheFirstSetStillOpenToday()
        {
            // With no set redeemed today, the bar shows the first set: price 500, one plant
            // needing 5, with 3 stored.
            Start(g => g.plantStore[0] = 3);
            const string bar = "GameUI/RedeemTaskBar/Background";
            Assert.Equal("x500", Text(bar + "/Price"));
            Assert.True(Active(bar + "/Tag"));
            Assert.Equal("3/5", Text(bar + "/PlantParent/PlantChild0/Progress/Count"));
            Assert.False(Active(bar + "/PlantParent/PlantChild1"));
            // Once set 1 is used today, the bar moves on to the next set, priced 1200 and with two
            // plants. With sets 2 to 4 also used, it shows 1000 and hides Tag.
            GameData.Current.AddRedeemDailyTimes(1, 1);
            Frame();
            Assert.Equal("x1200", Text(bar + "/Price"));
            Assert.True(Active(bar + "/PlantParent/PlantChild1"));
            for (var id = 2; id <= 4; id++)
            {
                GameData.Current.AddRedeemDailyTimes(id, 1);
            }
            Frame();
            Assert.Equal("x1000", Text(bar + "/Price"));
            Assert.False(Active(bar + "/Tag"));
        }

        [Fact]
        public void Investment_InvestAccrueShortenByAdClaimAndIntro()
        {
            // 99 coins are one short of the fund's price, so buying fails with a toast. A fresh
            // Start with 100 buys it and leaves 0.
            Start(balance: 99);
            Tap("GameUI/BtnInvestFund");
            Tap(Fund + "/Banner/BtnBuy");
            Assert.False(GameData.Current.investFundDone);
            Assert.Equal("金币余额不足", Toast);
            Start();
            Tap("GameUI/BtnInvestFund");
            Tap(Fund + "/Banner/BtnBuy");
            Assert.Equal(0, Balance);
            Assert.True(GameData.Current.investFundDone);
            Assert.False(Interactable(Fund + "/Banner/BtnBuy"));
            // One second of play adds at least a second of online time to entry 1, which row 0
            // displays.
            Wait(1);
            Assert.True(GameData.Current.investFundOnlineTimeSpans[1] >= TimeSpan.FromSeconds(1));
            const string row = Fund + "/List/Viewport/Content/0/Background";
            Assert.Equal("减时长", Text(row + "/BtnReceive/Text"));
            // The row's button first shortens the time and only then claims. Claiming pays 600
            // from 0, sets the entry's received flag and marks the row as claimed.
            Tap(row + "/BtnReceive");
            Assert.Equal("领 取", Text(row + "/BtnReceive/Text"));
            Tap(row + "/BtnReceive");
            Assert.Equal(600, Balance);
            Assert.True(GameData.Current.investFundReceiveFlags[1]);
            Assert.Equal("已领取", Text(row + "/BtnReceive/Text"));
            Tap(Fund + "/Banner/BtnIntro");
            Assert.True(Active(Fund + "/DialogIntro"));
            Tap(Fund + "/DialogIntro/BtnHide");
            Assert.False(Active(Fund + "/DialogIntro"));
        }

        [Fact]
        public void Withdraw_TabsTierRuleCashOutRecordsAndWeChat()
        {
            Start();
            // Opening the withdraw dialog clears the dot on the amount.
            Tap("GameUI/Amount/Btn");
            Assert.False(Active("GameUI/Amount/Btn/Dot"));
            // The tiers come from BusiApi, and the first one with residue left is the current
            // tier. Its cost shows on the cash button and its slot carries the activated sprite.
            var tiers = GartaLioClient.BusiApi.GetWithdrawInfo().GetNewUserWithdrawConfigs();
            var first = tiers.First(c => c.residue > 0);
            var at = tiers.IndexOf(first);
            const string content = Cash + "/Background/CashBar/ContentBar/Content0/";
            Assert.Equal(first.fjBeans.ToString(), Text(Cash + "/Background/FubiBar/BtnCash/Cost"));
            Assert.Equal("cashChildActivated", Obj(content + at + "/Background").GetComponent<Image>().sprite.name);
            // Slot 0 is tappable exactly when it is the current tier.
            Assert.Equal(at == 0, Interactable(content + "0/Background"));
            // Tapping the tier after the current one toasts that the current tier's balance must
            // be withdrawn first.
            Tap(content + (at + 1) + "/Background");
            Assert.Equal("请先提现" + first.balance + "元", Toast);
            var residue = first.residue;
            // Cashing out takes one from the current tier's residue.
            Tap(Cash + "/Background/FubiBar/BtnCash");
            Assert.Equal(residue - 1, first.residue);
            Assert.Contains("eventId: cashPopInBtnSucCli", Output);
            Tap(Cash + "/Background/CashTabBar/Tab1");
            Assert.True(Active(Cash + "/Background/FubiBar/BtnCash2"));
            Assert.False(Active(Cash + "/Background/FubiBar/BtnCash"));
            Assert.True(Active(Cash + "/Background/CashBar/ContentBar/Content1"));
            // Escape closes only the records dialog and leaves the withdraw dialog open.
            Tap(Cash + "/Background/BtnRecords");
            Assert.Equal(4, Obj(Cash + "/DialogWithdrawRecords/List/Viewport/Content").transform.childCount);
            Do("key escape");
            Assert.False(Active(Cash + "/DialogWithdrawRecords"));
            Assert.True(Active(Cash));
            // Binding marks the button as bound and disables it.
            Tap(Cash + "/Background/BtnBindWx");
            Assert.Equal("已绑定", Text(Cash + "/Background/BtnBindWx/Text"));
            Assert.False(Interactable(Cash + "/Background/BtnBindWx"));
            Tap(Cash + "/BtnClose");
            Assert.Contains("eventId: cashPopClose", Output);
        }

        [Fact]
        public void DailyDividend_OpensThePageAndRetiresTheGuide()
        {
            // firstPlantRipeDone alone is enough to show the guide at start.
            Start(g => g.firstPlantRipeDone = true);
            Assert.True(Active(DividendGuide));
            // The button opens a local page through the core API mock, which is logged in Output,
            // and records the guide as done.
            Tap("GameUI/BtnDailyDividend/Btn");
            Assert.Contains("GartaLioCoreApiMock.StartLocalPage : com.dorbero.android.sdk.DailyBonusActivity", Output);
            Assert.False(Active(DividendGuide));
            Assert.True(GameData.Current.displayGuideDailyDividendDone);
        }

        [Fact]
        public void TreasurePage_AnswersTheBridgeAndLocksClicks()
        {
            // The page's pay action takes all 10000 coins, leaving 0.
            Start(balance: 10000);
            Tap("GameUI/BtnDuobao");
            Assert.Contains("webview: load http://duobao.example/", Output);
            // While the page is open, clicks on the game are locked, so the shop stays shut.
            Tap("GameUI/BtnItemShop");
            Assert.False(Active(ItemShop));
            // Each page message carries an invokeId that the reply echoes with status 0. The
            // user-info reply also carries a uid starting with mock: and the current balance.
            Do("page {\"invokeId\":\"1\",\"action\":\"query-user-info\"}");
            Assert.Matches("\\{\"invokeId\":\"1\",\"status\":0,\"message\":\"OK\",\"data\":\\{\"uid\":\"mock:[^\"]+\",\"amount\":10000,\"moneyMode\":0\\}\\}", Output);
            Do("page {\"invokeId\":\"2\",\"action\":\"query-duobao-config\"}");
            Assert.Contains("\"invokeId\":\"2\",\"status\":0,\"message\":\"OK\",\"data\":{\"times\":720.0,\"amount\":10000,\"totalLimits\":6000,\"limits\":20}", Output);
            Do("page {\"invokeId\":\"3\",\"action\":\"on-event\",\"data\":{\"eventId\":\"pageEvent\",\"eventData\":{\"k\":\"v\"}}}");
            Assert.Contains("eventId: pageEvent", Output);
            Assert.Contains("\"invokeId\":\"3\",\"status\":0", Output);
            Do("page {\"invokeId\":\"4\",\"action\":\"duobao-pay\"}");
            Assert.Contains("\"invokeId\":\"4\",\"status\":0", Output);
            Assert.Contains("eventId: treasureJoin", Output);
            Assert.Equal(0, Balance);
            // Close removes the web view container and unlocks clicks, so the shop opens again.
            Do("page {\"invokeId\":\"5\",\"action\":\"close\"}");
            Assert.Contains("\"invokeId\":\"5\",\"status\":0", Output);
            Assert.Null(GameObject.Find("WebViewContainer"));
            Tap("GameUI/BtnItemShop");
            Assert.True(Active(ItemShop));
        }

        [Fact]
        public void TreasurePage_BackGoesBackThenCloses()
        {
            Start();
            Tap("GameUI/BtnDuobao");
            // After a navigation inside the page, escape goes back one page and keeps the
            // container. The page's nav-back action then closes it and unlocks clicks.
            Do("pagenav http://duobao.example/item");
            Do("key escape");
            Assert.Contains("webview: back to http://duobao.example/", Output);
            Assert.NotNull(GameObject.Find("WebViewContainer"));
            Do("page {\"invokeId\":\"6\",\"action\":\"nav-back\"}");
            Assert.Contains("\"invokeId\":\"6\",\"status\":0", Output);
            Assert.Null(GameObject.Find("WebViewContainer"));
            Assert.True(ClickLocker.CanClick());
        }

        [Fact]
        public void DailyReset_OnLoad_RefillsTheDailyCountersWhenAFiveAtPlusEightPassedSinceTheLastReset()
        {
            // The loop runs twice: a last reset two days back must trigger a reset, and one made
            // just now must not.
            foreach (var (ago, resets) in new[] { (TimeSpan.FromDays(2), true), (TimeSpan.Zero, false) })
            {
                Start(g =>
                {
                    g.lastResetItemCountsTime = GartaLioClient.CoreApi.CurrentTime() - ago;
                    g.freeCoinReceivedTimes = 3;
                    g.canBuyItemAddSpeedTimes = 0;
                    g.redeemDailyTimes[1] = 1;
                    g.investFundDone = true;
                    // Saving and loading inside the setup makes the game start from data read by
                    // GameData.Load, as it would after a restart.
                    g.Save();
                    GameData.Current = GameData.Load();
                }, balance: 5);
                // A reset refills the purchase allowance to 3 and clears both set 1's daily count
                // and the fund purchase.
                Assert.Equal(resets ? 3 : 0, GameData.Current.canBuyItemAddSpeedTimes);
                Assert.Equal(resets ? 0 : 1, GameData.Current.GetRedeemDailyTimes(1));
                Assert.Equal(!resets, GameData.Current.investFundDone);
                // With a balance of 5, plot 0 cannot be unlocked. After a reset the free-coin
                // count is back to 0, so the dialog offers 3/3; without one the limit of 3 is used
                // up, so a toast shows instead.
                Tap(Field(0));
                Assert.Equal(resets, Active(UseItem));
                Assert.Equal(resets ? "今日剩余 3/3 次" : "金币余额不足", resets ? Text(ByAdMessage) : Toast);
            }
        }

        [Fact]
        public void SaveAndReload_AcrossRestarts()
        {
            // A fresh temp prefs file keeps these runs apart from any other saved data.
            var prefs = Path.Combine(Path.GetTempPath(), "farm-restart-" + Guid.NewGuid() + ".json");
            // The first run unlocks plot 0 (10) and sows it (5), leaving 100 - 15 = 85. The second
            // run, with the same file, must show 85 and the sown plant.
            RunPlayer(prefs, "wait 1.5\ntap Farmland/Slots/Slot0/PlantField\ntap Farmland/Slots/Slot0/PlantField\n");
            var shown = RunPlayer(prefs, "wait 1.5\nshow GameUI/Amount\nshow Farmland/Slots/Slot0\n");
            // The file is deleted before the asserts, so a failing assert does not leave it
            // behind.
            File.Delete(prefs);
            Assert.Contains("0 Text \"85\"", shown);
            Assert.Contains("0 Plant sprite=plant0", shown);
        }

        private static string RunPlayer(string prefs, string input)
        {
            // Runs the built player beside the test assembly as its own process, with its input
            // and output piped.
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // The prefs file is passed through the environment, which is how both runs share their
            // saved data.
            start.Environment["PLAYERPREFS_FILE"] = prefs;
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                // Input is closed before reading, and output is read to the end before
                // WaitForExit, so a full output pipe cannot stall both processes.
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void ToastsQueueAndSoundsPlay()
        {
            Start();
            // Two toasts queue up. The first shows after a frame and the second by 1.1 seconds,
            // and none remains 2.5 seconds later.
            Widget.ToastManager.ShowText("one");
            Widget.ToastManager.ShowText("two");
            Frame();
            Assert.Equal("one", Toast);
            Wait(1.1f);
            Assert.Equal("two", Toast);
            Wait(2.5f);
            Assert.Null(Toast);
            // Any button tap plays the button sound.
            Tap("GameUI/BtnItemShop");
            Assert.Contains("sound: sfxButton", Output);
        }

        [Fact]
        public void Escape_ClosesTheOpenDialog()
        {
            Start();
            // Each pair is a button and the dialog it opens, and escape must close each dialog
            // before the next one opens.
            var opens = new[]
            {
                ("GameUI/BtnItemShop", "DialogItemShop"), ("GameUI/BtnRedeemShop", "DialogRedeemShop"),
                ("GameUI/BtnInvestFund", "DialogInvestFund"), ("Farmland/WareHouse", "DialogWareHouse"),
                ("GameUI/Amount/Btn", "DialogWithdraw"),
            };
            foreach (var (button, dialog) in opens)
            {
                Tap(button);
                Assert.True(Active("DialogContainer/" + dialog));
                Do("key escape");
                Assert.False(Active("DialogContainer/" + dialog));
            }
        }
    }
}
