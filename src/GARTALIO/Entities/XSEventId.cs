/*
 * Holds event id strings for OnEvent reporting: level, cash pop open and close with its button
 * success and failure clicks, Wx binding, treasure and joining it, speedup, harvest, and a plant
 * prefix.
 */
namespace GARTALIO.Entities
{
    public static class XSEventId
    {
        public const string Level = "level";
        public const string CashPopOpen = "cashPopOpen";
        public const string CashPopClose = "cashPopClose";
        public const string CashPopInBtnSucCli = "cashPopInBtnSucCli";
        public const string CashPopInBtnFailCli = "cashPopInBtnFailCli";
        public const string WxBind = "WX_BIND";
        public const string Treasure = "treasure";
        public const string TreasureJoin = "treasureJoin";
        public const string Speedup = "speedup";
        public const string PlantPrefix = "plant";
        public const string Harvest = "harvest";
    }
}
