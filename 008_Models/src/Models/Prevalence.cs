/*
 * Per-category app usage tallies for menu, admin, user, citrix and favorites. Each category is a
 * list of id and click-count pairs, read from and written to JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class Prevalence
    {
        /// <summary>
        /// Every category list starts empty, so a document without that key yields an empty list
        /// instead of null.
        /// </summary>
        [JsonProperty("menu")]
        public List<AppPrevalenceProperties> Menu { get; set; } = new List<AppPrevalenceProperties>();
        [JsonProperty("admin")]
        public List<AppPrevalenceProperties> Admin { get; set; } = new List<AppPrevalenceProperties>();
        [JsonProperty("user")]
        public List<AppPrevalenceProperties> User { get; set; } = new List<AppPrevalenceProperties>();
        [JsonProperty("citrix")]
        public List<AppPrevalenceProperties> Citrix { get; set; } = new List<AppPrevalenceProperties>();
        [JsonProperty("favorites")]
        public List<AppPrevalenceProperties> Favorites { get; set; } = new List<AppPrevalenceProperties>();

        [JsonObject(MemberSerialization.OptOut)]
        public class AppPrevalenceProperties
        {
            [JsonProperty("id")]
            public int ID { get; set; }
            /// <summary>
            /// Defaults to zero when the JSON omits clickcounts.
            /// </summary>
            [JsonProperty("clickcounts")]
            public int ClickCounts { get; set; } = 0;
        }
    }
}
