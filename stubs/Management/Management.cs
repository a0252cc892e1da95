// Stand-in for Windows Management Instrumentation (System.Management), which Mono lacks: answers
// "SELECT * FROM Win32_OperatingSystem" from this machine itself (/etc/os-release, Environment);
// a query for any other class throws, as WMI does for an invalid class.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            // Any other query, such as one with a property list or a WHERE clause, throws
            // ArgumentException here, while WMI runs it. For an unknown class WMI throws
            // ManagementException, not ArgumentException.
            if (!m.Success || !m.Groups[1].Value.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid class: " + query);
            return new ManagementObjectCollection(new[] { OperatingSystem() });
        }

        static ManagementObject OperatingSystem()
        {
            // PRETTY_NAME of /etc/os-release, e.g. Debian GNU/Linux 12 (bookworm).
            string caption = File.ReadAllLines("/etc/os-release")
                .Select(l => Regex.Match(l, "^PRETTY_NAME=\"?(.*?)\"?$"))
                .Where(m => m.Success).Select(m => m.Groups[1].Value).FirstOrDefault() ?? Environment.OSVersion.VersionString;
            // ServicePackMajorVersion and ServicePackMinorVersion are fixed at zero here, where
            // WMI reports the installed service pack.
            return new ManagementObject(new List<PropertyData>
            {
                new PropertyData("Caption", caption),
                new PropertyData("Version", Environment.OSVersion.Version.ToString()),
                new PropertyData("OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"),
                // The folder the system lives in: the root of the file system here.
                new PropertyData("WindowsDirectory", Path.GetPathRoot(Environment.CurrentDirectory)),
                new PropertyData("ServicePackMajorVersion", (ushort)0),
                new PropertyData("ServicePackMinorVersion", (ushort)0)
            });
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly ManagementObject[] objects;

        internal ManagementObjectCollection(ManagementObject[] objects)
        {
            this.objects = objects;
        }

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(objects);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public class ManagementObjectEnumerator : IEnumerator
        {
            readonly ManagementObject[] objects;
            int index = -1;

            internal ManagementObjectEnumerator(ManagementObject[] objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current => objects[index];

            object IEnumerator.Current => Current;

            public bool MoveNext() => ++index < objects.Length;

            public void Reset() => index = -1;
        }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(List<PropertyData> properties)
        {
            Properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties { get; }

        /// <summary>
        /// An unknown property name throws InvalidOperationException from Single here, where the
        /// library throws ManagementException.
        /// </summary>
        public object this[string propertyName] => Properties.Cast<PropertyData>().Single(p => p.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase)).Value;
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(List<PropertyData> properties) : base(properties)
        {
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        readonly List<PropertyData> properties;

        internal PropertyDataCollection(List<PropertyData> properties)
        {
            this.properties = properties;
        }

        public PropertyDataEnumerator GetEnumerator() => new PropertyDataEnumerator(properties);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public class PropertyDataEnumerator : IEnumerator
        {
            readonly List<PropertyData> properties;
            int index = -1;

            internal PropertyDataEnumerator(List<PropertyData> properties)
            {
                this.properties = properties;
            }

            public PropertyData Current => properties[index];

            object IEnumerator.Current => Current;

            public bool MoveNext() => ++index < properties.Count;

            public void Reset() => index = -1;
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
