/*
 * Reports which JSON keys named by a model's JsonProperty attributes are absent at the top level
 * of a JSON file. Each public iterator walks a type's public properties, reads each attribute's
 * PropertyName and calls Exists for it. Exists rereads and parses the whole file on every call.
 * Results are lazy, so the file is read only while the caller enumerates, and nested objects are
 * never inspected.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace Models
{
    public class Compare
    {
        public static IEnumerable<Newtonsoft.Json.JsonPropertyAttribute> StructurePrevalence(string filepath)
        {
            foreach (var property in new Prevalence().GetType().GetProperties())
            {
                if(!Exists(filepath, property.GetPropertyAttribute<JsonPropertyAttribute>().PropertyName))
                {
                    yield return property.GetPropertyAttribute<Newtonsoft.Json.JsonPropertyAttribute>();
                }
            }
        }

        public static IEnumerable<string> StructureUserConfig(string filepath)
        {
            foreach (var property in new Config.User().GetType().GetProperties())
            {
                if(!Exists(filepath, property.GetPropertyAttribute<JsonPropertyAttribute>().PropertyName))
                {
                    yield return property.GetPropertyAttribute<Newtonsoft.Json.JsonPropertyAttribute>().PropertyName;
                }
            }
        }

        /// <summary>
        /// Parses the text into a JObject, serializes it back and deserializes it again as dynamic,
        /// then calls ContainsKey on the top-level object only. A key whose value is null still
        /// counts as present, and a file whose root is not an object throws from JObject.Parse.
        /// </summary>
        private static bool Exists(string path, string propertyname)        => ((dynamic)JsonConvert.DeserializeObject(JObject.Parse(File.ReadAllText(path)).ToString(), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include, Formatting = Formatting.Indented })).ContainsKey(propertyname);
 
        public static IEnumerable<JsonPropertyAttribute> Structure<T>(string filepath)
        {
            // Works on typeof(T) directly, so unlike the other two methods T needs no public
            // parameterless constructor.
            foreach (var property in typeof(T).GetProperties())
            {
                if (!Exists(filepath, property.GetPropertyAttribute<JsonPropertyAttribute>().PropertyName))
                {
                    yield return property.GetPropertyAttribute<Newtonsoft.Json.JsonPropertyAttribute>();
                }
            }
        }
    }
}
