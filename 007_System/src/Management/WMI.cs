/*
 * Collects operating system facts from the first Win32_OperatingSystem instance and two registry
 * values. OSStructure fills its fields once, in the constructor, and the setters let callers
 * overwrite them afterwards. GetCompleteWMIClass queries again on each call and yields every
 * property that has a value.
 */
using System.Linq;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Collections.Generic;
namespace System.Management
{
    public class WMI
    {
        public class OSStructure
        {
            private string _name = string.Empty;
            private string _directory = string.Empty;
            private string _version = string.Empty;
            /// <summary>
            /// -1 here and in the two service pack fields, like the empty strings, remains when
            /// reading fails before that field.
            /// </summary>
            private int _architecture = -1;
            private int _servicepackminorversion = -1;
            private int _servicepackmajorversion = -1;
            private string _installtype = string.Empty;
            private string _servicepackdisplayname = string.Empty;
            public string Name { get => _name; set => _name = value; }
            public string Directory { get => _directory; set => _directory = value; }
            public string Version { get => _version; set => _version = value; }
            public int Architecture { get => _architecture; set => _architecture = value; }
            public int ServicePackMinorVersion { get => _servicepackminorversion; set => _servicepackminorversion = value; }
            public int ServicePackMajorVersion { get => _servicepackmajorversion; set => _servicepackmajorversion = value; }
            public string InstallType { get => _installtype; set => _installtype = value; }
            public string ServicePackDisplayName { get => _servicepackdisplayname; set => _servicepackdisplayname = value; }
            public OSStructure()
            {
                GetOSNameAndVersion();
            }
            private void GetOSNameAndVersion()
            {
                // Any failure is swallowed. Fields set before the failing step keep their values;
                // the rest keep their defaults.
                try
                {

                    ManagementObject WmiObject = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem")
                        .Get().Cast<ManagementObject>().First();
                    _name = ((string)WmiObject["Caption"]).Trim();
                    _directory = ((string)WmiObject["WindowsDirectory"]).Trim();
                    // Only the first run of digits is kept, so a value such as "64-bit" gives 64.
                    _architecture = int.Parse(Regex.Match(WmiObject["OSArchitecture"].ToString(), @"\d+").Value);
                    _version = ((string)WmiObject["Version"]).Trim();
                    _servicepackminorversion = int.Parse(Regex.Match(WmiObject["ServicePackMinorVersion"].ToString(), @"\d+").Value);
                    _servicepackmajorversion = int.Parse(Regex.Match(WmiObject["ServicePackMajorVersion"].ToString(), @"\d+").Value);
                    // GetValue returns the default "" when the value is missing, but null when the
                    // key itself is missing. ToString on that null then throws into the catch.
                    _installtype = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\", "InstallationType", "").ToString();
                    _servicepackdisplayname = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\", "DisplayVersion", "").ToString();

                }
                catch
                {
                }
            }

            /// <summary>
            /// Unlike the constructor, nothing is caught here, so query errors surface when
            /// enumeration starts. Properties whose value is null are skipped.
            /// </summary>
            public IEnumerable<KeyValuePair<string, object>> GetCompleteWMIClass()
            {
                ManagementObject WmiObject = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem")
                        .Get().Cast<ManagementObject>().First();
                foreach (PropertyData pd in WmiObject.Properties)
                    if (pd != null && pd.Value != null)
                        yield return new KeyValuePair<string, object>(pd.Name, pd.Value);

            }
        }
    }
}
