/*
 * Holds string constants for action names: ad play, error, over and cooldown, bean sync, sell,
 * invest, withdraw and its record, Wx binding, toast and withdraw red dot. Comparisons see only
 * the literal text, so renaming a constant is safe but editing its value is not.
 */
namespace GARTALIO.Entities
{
    public static class XSAction
    {
        public const string AdPlay = "ad_play";
        public const string AdError = "ad_error";
        public const string AdOver = "ad_over";
        public const string AdCd = "ad_cd";
        public const string BeansChanged = "beans_add_sync";
        public const string Sell = "sell";
        public const string Invest = "invest";
        public const string Withdraw = "withdraw";
        public const string WithdrawRecord = "withdraw_record";
        public const string WxBind = "wxbind";
        public const string Toast = "toast";
        public const string WithdrawRedot = "withdraw_redot";
    }
}
