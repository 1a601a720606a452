using GARTALIO.Entities;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void FlowerShopGroupParsesToZeroBasedPlantsAndCounts()
        {
            var config = new XSFlowerShopConfig { countConfigsString = "1-5,4-2" };
            var counts = config.GetCountConfigs();
            Assert.Equal(2, counts.Count);
            Assert.Equal((0, 5), (counts[0].plantNo, counts[0].plantCount));
            Assert.Equal((3, 2), (counts[1].plantNo, counts[1].plantCount));
        }
    }
}
