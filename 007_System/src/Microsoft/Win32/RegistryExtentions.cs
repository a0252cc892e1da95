/*
 * Reads the browsers registered under StartMenuInternet in HKEY_LOCAL_MACHINE. One method pairs
 * each browser's display name with its open command, and another pairs the name with its registry
 * key. GetInstalledBrowsers builds Browser objects with path, icon path and file version.
 * StripQuotes unwraps registry values enclosed in double quotes.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace Microsoft.Win32
{
    public class RegistryEx
    {
        /// <summary>
        /// Because this is an iterator, the exception for a missing key is thrown on the first
        /// MoveNext, not when the method is called.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetInstalledBrowsersPath()
        {
            using(RegistryKey startmenukey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet"))
            {
                if (startmenukey == null) throw new System.Exception("Registrierungseintrag nicht gefunden");
                if (startmenukey == null && startmenukey.GetSubKeyNames() == null || startmenukey.GetSubKeyNames().Length == 0) yield break;

                
                foreach (string keyentry in startmenukey.GetSubKeyNames())
                {
                    // A client without shell\open\command is left out.
                    using(RegistryKey webbrowserkey = startmenukey.OpenSubKey(keyentry).OpenSubKey(@"shell\open\command"))
                    if (webbrowserkey != null)
                    yield return new KeyValuePair<string, string>(
                                                startmenukey.OpenSubKey(keyentry).GetValue("").ToString(),
                                                webbrowserkey.GetValue(webbrowserkey.GetValueNames()[0]).ToString()
                                                );
                }
            }
        }

        /// <summary>
        /// Unlike GetInstalledBrowsersPath, a missing key yields nothing. Each returned key is a
        /// newly opened handle that the caller owns.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, RegistryKey>> GetInstalledBrowsersRegKey()
        {
            using (RegistryKey startmenukey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet"))
            {
                if (startmenukey == null) yield break;
                if (startmenukey == null && startmenukey.GetSubKeyNames() == null || startmenukey.GetSubKeyNames().Length == 0) yield break;


                foreach (string keyentry in startmenukey.GetSubKeyNames())
                {
                    yield return new KeyValuePair<string, RegistryKey>(
                                                startmenukey.OpenSubKey(keyentry).GetValue("").ToString(),
                                                startmenukey.OpenSubKey(keyentry));
                }
            }
        }

        public static IEnumerable<Browser> GetInstalledBrowsers()
        {
            // The 32-bit view under WOW6432Node is tried first. The native key is used only when
            // that one is missing.
            RegistryKey browserKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet") ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
            using(browserKeys)
            {
            
                if (browserKeys == null)
                    browserKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
                if (browserKeys == null)
                    yield break;

                string[] browserNames = browserKeys.GetSubKeyNames();
                var browsers = new List<Browser>();
                for (int i = 0; i < browserNames.Length; i++)
                {
                    Browser browser = new Browser();
                    using(RegistryKey browserKey = browserKeys.OpenSubKey(browserNames[i]))
                    {
                        // GetValue(null) reads the key's default value, the display name.
                        browser.Name = (string)browserKey.GetValue(null);
                        RegistryKey browserKeyPath = browserKey.OpenSubKey(@"shell\open\command");
                        // StripQuotes unwraps the command only when the whole string is quoted. A
                        // command with arguments after the closing quote is kept whole, so the
                        // File.Exists check below fails and Version becomes "unknown".
                        if (browserKeyPath == null)
                            browser.Path = "unknown";
                        else
                            browser.Path = browserKeyPath.GetValue(null).ToString().StripQuotes();
                        RegistryKey browserIconPath = browserKey.OpenSubKey(@"DefaultIcon");
                        if (browserIconPath == null)
                            browser.IconPath = "unknown";
                        else
                            // Drops the ",index" part after the last comma; a value without one is kept whole.
                            browser.IconPath = System.Text.RegularExpressions.Regex.Replace(browserIconPath.GetValue(null).ToString(), ",[^,]*$", "").StripQuotes();
                        // The version comes from the executable's version resource, read only when
                        // the path names an existing file.
                        if (browser.Path != "unknown" && File.Exists(browser.Path))
                            browser.Version = FileVersionInfo.GetVersionInfo(browser.Path).FileVersion;
                        else
                            browser.Version = "unknown";

                        // The browser is yielded while its key is still open. The key closes when
                        // the consumer asks for the next item or stops.
                        yield return browser;
                    }
                }
            }
        }
    }
    internal static class Extensions
    {
        /// <summary>
        /// Only a string that both starts and ends with a double quote loses its first and last
        /// character. One quoted on a single side comes back unchanged.
        /// </summary>
        internal static string StripQuotes(this string s)
        {
            // strip the leading and trailing quotes
            if (s.EndsWith("\"") && s.StartsWith("\""))
            {
                return s.Substring(1, s.Length - 2);
            }
            else
            {
                return s;
            }
        }
    }
    /// <summary>
    /// Path, IconPath and Version hold "unknown" when GetInstalledBrowsers could not read them.
    /// </summary>
    public class Browser
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string IconPath { get; set; }
        public string Version { get; set; }
    }
}
