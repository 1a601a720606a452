/*
 * Holds a fully qualified Android activity name for the daily bonus page.
 */
namespace GARTALIO.Entities
{
    public static class XSLocalPage
    {
        public const string DailyBonus = "com.dorbero.android.sdk.DailyBonusActivity";
    }
}
