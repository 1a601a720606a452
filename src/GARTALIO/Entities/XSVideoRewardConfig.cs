/*
 * Video reward settings; GartaLioBusiApiMock credits tvAmount on each ReceiveVideoReward call.
 */
namespace GARTALIO.Entities
{
    public class XSVideoRewardConfig
    {
        public int tvLimit;
        public int tvAmount;
    }
}
