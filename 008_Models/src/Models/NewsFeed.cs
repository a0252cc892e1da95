/*
 * JSON model for one news feed entry with a name, an enable flag, an icon, a title, and begin and
 * end dates that have no year.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;

namespace Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class NewsFeed
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("enable")]
        public bool Enable { get; set; }
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("begin")]
        public Date Begin { get; set; }
        [JsonProperty("end")]
        public Date End { get; set; }
        public override string ToString()
        {
            // Builds one "Name: value" line per public property through reflection. Begin and End
            // print as the Date type name, because Date does not override ToString.
            return string.Join("\n", GetType().GetProperties().Select(prop => $"{prop.Name}: {prop.GetValue(this)}"));
        }
        /// <summary>
        /// Holds only a day and a month; neither number is range-checked here.
        /// </summary>
        public class Date
        {
            [JsonProperty("day")]
            public int Day { get; set; }
            [JsonProperty("month")]
            public int Month { get; set; }
        }
    }
}
