/*
 * Holds the persisted farm state and its daily counters, stored as one JSON string in PlayerPrefs
 * under a single key. Load deserializes it, or starts fresh when nothing is saved. It then adds a
 * default PlantFieldData for each missing field index, applies the daily reset if the last one
 * predates the latest 05:00 reset point, and saves only when one of those steps changed something.
 * The shared instance lives in Current; callers change it and call Save themselves, and
 * CheckAndResetDailyFlags lets a running game apply the reset after crossing 05:00.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using GARTALIO;
using GARTALIO.Entities;

namespace Entities
{

    public class GameData
    {
        /// <summary>
        /// Changing this key makes Load find no save and start from a fresh GameData.
        /// </summary>
        private const string KeySaveData = "save-data:game";


        /// <summary>
        /// Maps plant number to stored count; absent keys read as 0 through GetPlantStoreCount.
        /// </summary>
        public Dictionary<int, int> plantStore = new Dictionary<int, int>();

        /// <summary>
        /// Keyed by field index 0 to FieldCount() - 1; Load adds any missing entry.
        /// </summary>
        public Dictionary<int, PlantFieldData> plantFieldStatus = new Dictionary<int, PlantFieldData>();

        public int itemAddSpeedCount;

        public int itemDebuggingCount;


        // 最后一次重置数量的时间，每天5点重置数据
        public DateTimeOffset lastResetItemCountsTime = DateTimeOffset.MinValue;
        // 《每日重置》
        public int freeCoinReceivedTimes;
        // 《每日重置》免费获取的加速buff
        public bool freeItemAddSpeedReceived;
        // 《每日重置》免费获取的蔬菜保护buff
        public bool freeItemDebuggingReceived;
        // 《每日重置》可以购买的加速buff次数
        public int canBuyItemAddSpeedTimes = GameItemConfig.ItemAddSpeedBuyMaxTimesOneDay();
        // 《每日重置》可以购买的蔬菜保护buff次数
        public int canBuyItemDebuggingTimes = GameItemConfig.ItemDebuggingBuyMaxTimesOneDay();
        // 《每日重置》可使用广告加速次数
        public int canUseAdAddSpeedTimes = GameItemConfig.AdAddSpeedUseMaxTimesOneDay();
        // 《每日重置》可使用道具加速次数
        public int canUseBufferAddSpeedTimes = GameItemConfig.BufferAddSpeedUseMaxTimesOneDay();
        // 《每日重置》可以生成虫的地块数
        public int canAppearBuggingTimes = PlantFieldConfig.BuggingAppearMaxTimesOneDay();
        // 《每日重置》兑换数据
        public Dictionary<int, int> redeemDailyTimes = new Dictionary<int, int>();
        // 《每日重置》投资理财专案业务数据
        public bool investFundDone;
        public Dictionary<int, TimeSpan> investFundOnlineTimeSpans = new Dictionary<int, TimeSpan>();
        public Dictionary<int, bool> investFundReceiveFlags = new Dictionary<int, bool>();
        // 第一次植物成熟
        public bool firstPlantRipeDone;

        // 是否已经为未解锁地块显示过引导
        public bool displayGuideUnlockPlantFieldDone;
        // 是否已经显示过每日分红引导
        public bool displayGuideDailyDividendDone;


        public int GetPlantStoreCount(int plantNo)
        {
            if (plantStore.ContainsKey(plantNo))
            {
                return plantStore[plantNo];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds count to the stored total, creating the entry on first use, so a negative count
        /// lowers the total. For plant number 8 the new total is passed to ReportLevel and sent as
        /// the source of a Level event; for example, a stored 2 plus 1 reports 3.
        /// </summary>
        public void AddPlantStoreCount(int plantNo, int count)
        {
            if (plantStore.ContainsKey(plantNo))
            {
                plantStore[plantNo] += count;
            }
            else
            {
                plantStore.Add(plantNo, count);
            }
            // 兑换最高级产品时记录等级
            if (plantNo == 8)
            {
                GartaLioClient.BusiApi.ReportLevel(plantStore[plantNo]);
                GartaLioClient.CoreApi.OnEvent(XSEventId.Level, new Dictionary<string, string>() { { "source", plantStore[plantNo].ToString() } });
            }
        }

        public int GetRedeemDailyTimes(int configId)
        {
            if (redeemDailyTimes.ContainsKey(configId))
            {
                return redeemDailyTimes[configId];
            }
            return 0;
        }

        /// <summary>
        /// Same add-or-create pattern as AddPlantStoreCount, but for per-config daily redeem
        /// counts, which ResetDailyFlags clears.
        /// </summary>
        public void AddRedeemDailyTimes(int configId, int times)
        {
            if (redeemDailyTimes.ContainsKey(configId))
            {
                redeemDailyTimes[configId] += times;
            }
            else
            {
                redeemDailyTimes.Add(configId, times);
            }
        }

        // 每日凌晨5点刷新数量，记录最后一次刷新的时间
        // 如果上一次刷新时间在最近一次已过的凌晨5点（今日的，未到则昨日的）之前，则需要重置数量
        private bool NeedResetDailyFlags()
        {
            // The reset point is the latest 05:00 at a +08:00 offset at or before now: today's once
            // it has passed, else yesterday's. For example, a check at 06:00 or at 02:30 with the
            // last reset two days before resets, and a later check before the next 05:00 does not.
            DateTimeOffset resetTime = new DateTimeOffset(GartaLioClient.CoreApi.CurrentTime().ToOffset(TimeSpan.FromHours(8)).AddHours(-5).Date, TimeSpan.FromHours(8)).AddHours(5);
            // A fresh GameData starts at DateTimeOffset.MinValue, so the first Load always resets
            // the daily fields.
            return lastResetItemCountsTime < resetTime;
        }

        // 重置每天要重置的数据
        private void ResetDailyFlags()
        {
            freeCoinReceivedTimes = 0;
            freeItemAddSpeedReceived = false;
            freeItemDebuggingReceived = false;
            canBuyItemAddSpeedTimes = GameItemConfig.ItemAddSpeedBuyMaxTimesOneDay();
            canBuyItemDebuggingTimes = GameItemConfig.ItemDebuggingBuyMaxTimesOneDay();
            canUseAdAddSpeedTimes = GameItemConfig.AdAddSpeedUseMaxTimesOneDay();
            canUseBufferAddSpeedTimes = GameItemConfig.BufferAddSpeedUseMaxTimesOneDay();
            canAppearBuggingTimes = PlantFieldConfig.BuggingAppearMaxTimesOneDay();
            redeemDailyTimes.Clear();
            investFundDone = false;
            investFundOnlineTimeSpans.Clear();
            investFundReceiveFlags.Clear();
            // Stamping the current time rather than the reset point still lands after that point,
            // so further checks before the next 05:00 return false.
            lastResetItemCountsTime = GartaLioClient.CoreApi.CurrentTime();
        }

        public static GameData Load()
        {
            GameData gameData;
            string jsonStr = PlayerPrefs.GetString(KeySaveData, null);
            // A missing or whitespace-only save starts a new GameData with its field initializer
            // defaults.
            if (jsonStr == null || jsonStr.Trim().Equals(""))
            {
                gameData = new GameData();
            }
            else
            {
                gameData = JsonConvert.DeserializeObject<GameData>(jsonStr);
            }
            bool needSave = false;
            // 补全缺少的地块数据
            int fieldCount = PlantFieldConfig.FieldCount();
            for (int i = 0; i < fieldCount; i++)
            {
                // Example: a save holding fields 0 to 5 gets empty PlantFieldData for 6, 7 and 8
                // and is then saved once.
                if (!gameData.plantFieldStatus.ContainsKey(i))
                {
                    gameData.plantFieldStatus[i] = new PlantFieldData();
                    needSave = true;
                }
            }
            if (gameData.NeedResetDailyFlags())
            {
                gameData.ResetDailyFlags();
                needSave = true;
            }
            if (needSave)
            {
                gameData.Save();
            }
            return gameData;
        }

        public void Save()
        {
            // Serializes the public fields, so any new public field becomes part of the save.
            string jsonStr = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString(KeySaveData, jsonStr);
        }

        public void CheckAndResetDailyFlags()
        {
            if (NeedResetDailyFlags())
            {
                ResetDailyFlags();
                Save();
            }
        }

        /// <summary>
        /// Built by Load during static initialization, so the first use of GameData reads
        /// PlayerPrefs and may write back a reset save.
        /// </summary>
        public static GameData Current = Load();

    }

}
