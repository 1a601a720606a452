/*
 * Duobao settings parsed from JSON; amount is read from the key spelled amout.
 */
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSDuobaoConfig
    {
        public float times;
        [JsonProperty("amout")]
        public int amount;
        public int totalLimits;
        public int limits;
        public string url;
    }
}
