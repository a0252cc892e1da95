/*
 * Serializable click statistics grouped into three JSON lists: menu, admin and user. Each list
 * holds per-app counter entries with first and last click timestamps.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ClickCounter
    {
        /// <summary>
        /// Each list starts empty, so JSON that lacks this key gives an empty list rather than
        /// null.
        /// </summary>
        [JsonProperty("menu")]
        public List<AppCounter> Menu { get; set; } = new List<AppCounter>();
        [JsonProperty("admin")]
        public List<AppCounter> Admin { get; set; } = new List<AppCounter>();
        [JsonProperty("user")]
        public List<AppCounter> User { get; set; } = new List<AppCounter>();

        /// <summary>
        /// One app's record: its id and name, the times of its first and last click, and a click
        /// count.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        public class AppCounter
        {
            [JsonProperty("app_id")]
            public int ID { get; set; }
            [JsonProperty("app_name")]
            public string Name { get; set; }
            [JsonProperty("lastclicked")]
            public DateTime LastClicked { get; set; }
            [JsonProperty("firstclicked")]
            public DateTime FirstClicked { get; set; }
            /// <summary>
            /// Stays zero when the JSON omits counts.
            /// </summary>
            [JsonProperty("counts")]
            public int Counts { get; set; } = 0;
        }
    }
}
