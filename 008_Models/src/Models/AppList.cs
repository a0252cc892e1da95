/*
 * Generic JSON container pairing a list of apps of any element type with a category that defaults
 * to Favorites.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class AppList<T>
    {
        [JsonProperty("type")]
        public AppType Type { get; set; } = AppType.Favorites;
        [JsonProperty("apps")]
        public List<T> Apps { get; set; } = new List<T>();
    }
}
