/*
 * Fixed daily limits, prices and buff durations for in-game items, each returned by a
 * parameterless static method.
 */
using System;

namespace Entities
{

    // 游戏内道具配置
    public static class GameItemConfig
    {

        // 每天免费加速数量
        public static int FreeItemAddSpeedCountOneDay()
        {
            return 3;
        }

        // 每天免费防虫数量
        public static int FreeItemDebuggingCountOneDay()
        {
            return 3;
        }

        // 每天道具兑换加速buff次数
        public static int ItemAddSpeedBuyMaxTimesOneDay()
        {
            // GameData uses this and the other daily caps both as initial field values and as the
            // values restored at each daily reset, so one change affects both.
            return 3;
        }

        // 每天道具兑换防虫buff次数
        public static int ItemDebuggingBuyMaxTimesOneDay()
        {
            return 3;
        }

        // 兑换加速道具花费的钱
        public static int PriceOfItemAddSpeed()
        {
            return 50;
        }

        // 兑换防虫道具花费的钱
        public static int PriceOfItemDebugging()
        {
            return 50;
        }

        // 每天可以使用加速buff广告加速次数
        public static int AdAddSpeedUseMaxTimesOneDay()
        {
            return 20;
        }

        // 每天可以使用加速buff次数
        public static int BufferAddSpeedUseMaxTimesOneDay()
        {
            return 10;
        }

        // 加速buff时间长度
        public static TimeSpan AddSpeedTimeSpan()
        {
            return TimeSpan.FromMinutes(5);
        }

        // 加速buff时间长度
        public static TimeSpan BufferAddSpeedTimeSpan()
        {
            return TimeSpan.FromMinutes(5);
        }

    }

}
