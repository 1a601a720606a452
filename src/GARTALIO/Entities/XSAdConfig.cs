/*
 * Request sent as JSON to the native showAd call, with the ad_id, ad_type and ad_source keys.
 */
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSAdConfig
    {
        [JsonProperty("ad_id")]
        public int id;
        [JsonProperty("ad_type")]
        public string type;
        [JsonProperty("ad_source")]
        public int source;
    }
}
