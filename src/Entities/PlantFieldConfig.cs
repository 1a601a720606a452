/*
 * Describes each plant field's unlock price, growth time in seconds, pest chance, seed price and
 * harvest yield, plus constants shared by all fields. LoadLocal builds the nine per-field entries
 * with rising prices and times. FieldCount returns the matching count, which GameData.Load uses to
 * create field data.
 */
using System;
using System.Collections.Generic;

namespace Entities
{

    // 地块配置
    public class PlantFieldConfig
    {
        // 解锁价格
        public int unlockPrice;
        // 生长时间
        public int growingPeriod;
        // 出虫概率
        public float buggingPr;
        // 种子价格
        public int seedPrice;
        // 收获时获得的植物数量
        public int incomePlantCount;


        public static List<PlantFieldConfig> LoadLocal()
        {
            List<PlantFieldConfig> pfcs = new List<PlantFieldConfig>();
            // Example: the first entry grows in 60 seconds and the last in 1500, which is 25
            // minutes.
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 10, growingPeriod = 60, buggingPr = 0.005f, seedPrice = 5, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 20, growingPeriod = 120, buggingPr = 0.01f, seedPrice = 10, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 50, growingPeriod = 300, buggingPr = 0.05f, seedPrice = 20, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 100, growingPeriod = 480, buggingPr = 0.08f, seedPrice = 30, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 150, growingPeriod = 600, buggingPr = 0.1f, seedPrice = 50, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 200, growingPeriod = 720, buggingPr = 0.2f, seedPrice = 80, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 300, growingPeriod = 960, buggingPr = 0.3f, seedPrice = 100, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 400, growingPeriod = 1200, buggingPr = 0.4f, seedPrice = 200, incomePlantCount = 1 });
            pfcs.Add(new PlantFieldConfig() { unlockPrice = 500, growingPeriod = 1500, buggingPr = 0.5f, seedPrice = 300, incomePlantCount = 1 });
            return pfcs;
        }

        public static int FieldCount()
        {
            // Keep equal to the number of LoadLocal entries; GameData.Load creates field data for
            // keys 0 through 8 from it.
            return 9;
        }

        public static int BuggingAppearMaxTimesOneDay()
        {
            return 10;
        }

        public static TimeSpan BuggingDefenseTimeSpan()
        {
            // PlantField uses this full hour as the denominator of the pest countdown bar.
            return TimeSpan.FromHours(1);
        }
    }
}
