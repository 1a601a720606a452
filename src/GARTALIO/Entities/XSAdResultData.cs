/*
 * Payload of an AdOver result, read from the ad_id, ad_type and ad_source keys; GartaLioCallback
 * picks the reward by its id.
 */
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSAdResultData
    {
        [JsonProperty("ad_id")]
        public int id;
        [JsonProperty("ad_type")]
        public string type;
        [JsonProperty("ad_source")]
        public int source;
    }
}
