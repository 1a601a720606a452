/*
 * Holds integer source codes passed as the source argument of the ad API, as DialogInvestFund does
 * with BannerDialogInvestFund and InvestFundAddSpeed. The values fall in groups: single digits for
 * in-game placements, 101 to 107 for banner dialogs, 111, 121, 131 and 132 for the Pay-prefixed
 * codes, and the 1000s for treasure, speedup, plant start and harvest.
 */
namespace GARTALIO.Entities
{
    public static class XSAdSource
    {
        public const int FreeCoin = 1;
        public const int PlantBufferAddSpeed = 2;
        public const int PlantAddSpeed = 3;
        public const int InvestFundAddSpeed = 4;
        public const int PlantDebugging = 5;
        public const int BannerDialogFreeCoin = 101;
        public const int BannerDialogUseItemBufferAddSpeed = 102;
        public const int BannerDialogUseItemAddSpeed = 103;
        public const int BannerDialogUseItemDebugging = 103;
        public const int BannerDialogFreeCoinConfirm = 104;
        public const int BannerDialogItemShop = 105;
        public const int BannerDialogWareHouse = 106;
        public const int BannerDialogInvestFund = 107;
        public const int PayPlantFieldUnlockStart = 111;
        public const int PayPlantFieldSeedStart = 121;
        public const int PayItemAddSpeed = 131;
        public const int PayItemDebugging = 132;
        public const int Treasure = 1021;
        public const int TreasureJoin = 1023;
        public const int Speedup = 1024;
        public const int PlantStart = 1001;
        public const int Harvest = 1025;
    }
}
