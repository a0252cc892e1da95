/*
 * JSON-mapped description of a launchable application and its commands. App holds identity,
 * grouping, directory groups, an icon and timestamps, plus an array of Execute entries. Each
 * Execute entry pairs a command with a single argument string. Both types render their properties
 * as text.
 */
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class App
    {
        [JsonProperty("id")]
        public int ID { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("group")]
        public string Group { get; set; }
        [JsonProperty("activedirectory_groups")]
        public string[] ActiveDirectoryGroups { get; set; }
        [JsonProperty("prototype")]
        public bool Prototype { get; set; }

        /// <summary>
        /// An app can carry several command entries; the array stays null when the JSON has no exec
        /// key.
        /// </summary>
        [JsonProperty("exec")]
        public Execute[] Execute { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("lastmodified")]
        public DateTime LastModified { get; set; }
        [JsonProperty("created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Return a shallow copy of this App object.
        /// </summary>
        /// <returns><see cref="App"/></returns>
        public App Copy()
        {
            // MemberwiseClone copies references, so the copy shares the Execute and
            // ActiveDirectoryGroups arrays with the original, and changing an element changes
            // both.
            return (App)MemberwiseClone();
        }

        public override string ToString()
        {
            // Array properties print their runtime type name rather than their elements, and a
            // null property prints nothing after the colon.
            return string.Join("\n", GetType().GetProperties().Select(property => $"{property.Name}: {property.GetValue(this)?.ToString()}"));
        }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class Execute
    {
        [JsonProperty("cmd")]
        public string Command { get; set; }
        [JsonProperty("args")]
        public string Args { get; set; }

        public override string ToString()
        {
            // Yields one "Name: value" line per property; a null Args leaves its value empty.
            return string.Join("\n", GetType().GetProperties().Select(property => $"{property.Name}: {property.GetValue(this)?.ToString()}"));
        }
    }
}
