/*
 * Checks environment-variable expansion, the local IPv4 lookup, file and path checks, German text
 * for file-system rights and ACL entries, the path splitter and the browser list read from the
 * registry. Tests that touch the disk create their own temp file, or a uniquely named folder from
 * NewDir, and delete it in a finally block. The registry test writes its own browser keys under
 * the local machine hive and removes only what it created. It then checks the readers against a
 * tree it has just cleared.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using Xunit;

public class System007Tests
{
    /// <summary>
    /// A Guid in N format gives each call a folder name that cannot collide with another run, and
    /// the full path is returned for later Combine calls.
    /// </summary>
    static string NewDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "s007" + Guid.NewGuid().ToString("N"))).FullName;

    [Fact] // job 23: wrapped whole, literals kept after the last %, or left alone
    public void VariableConverterExpands()
    {
        // The variable is set for the whole process and stays set after the test.
        Environment.SetEnvironmentVariable("S007_V", "/v");
        Assert.Equal("/v", EnvironmentManager.VariableConverter("%S007_V%", false));
        // With true the expanded value keeps the literal tail after the last percent sign; with
        // false the same input comes back untouched.
        Assert.Equal("/v/log", EnvironmentManager.VariableConverter("%S007_V%/log", true));
        Assert.Equal("%S007_V%/log", EnvironmentManager.VariableConverter("%S007_V%/log", false));
    }

    [Fact] // job 24
    public void LocalIPAddressIsAnIPv4OfThisHost()
    {
        // GetLocalIPAddress returns text, so parsing fails the test if it is not an address.
        var ip = IPAddress.Parse(Network.GetLocalIPAddress());
        Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, ip.AddressFamily);
        // The address must be one that the host name resolves to, not just any IPv4 address.
        Assert.Contains(ip, Dns.GetHostEntry(Dns.GetHostName()).AddressList);
    }

    [Fact] // job 25: a file opened elsewhere is locked; a missing one counts as locked (IOException)
    public void IsFileLockedSeesOpenHandles()
    {
        var f = Path.GetTempFileName();
        try
        {
            Assert.False(Verifying.IsFileLocked(f));
            // FileShare.None makes any other open fail while this stream lives, and the FileInfo
            // overload must see that lock too.
            using (new FileStream(f, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.True(Verifying.IsFileLocked(new FileInfo(f)));
            // A missing file reports true because the open attempt fails.
            Assert.True(Verifying.IsFileLocked(f + ".missing"));
        }
        finally { File.Delete(f); }
    }

    [Fact] // job 25: relative paths pass only with allowRelativePaths; malformed ones fail
    public void IsValidPathRules()
    {
        Assert.True(Verifying.IsValidPath(Path.GetTempPath(), true));
        // The same relative path passes only when allowRelativePaths is true; the default rejects
        // it.
        Assert.True(Verifying.IsValidPath("a/b", true));
        Assert.False(Verifying.IsValidPath("a/b"));
        Assert.False(Verifying.IsValidPath(""));
    }

    [Fact] // job 25: day and month before those of the bounds, in a later/earlier year
    public void BetweenDateAcrossYears()
    {
        DateTime b = new DateTime(2019, 8, 21), e = new DateTime(2022, 11, 25);
        // A middle year whose month and day fall before the start bound's still counts, so whole
        // dates are compared, not month and day alone.
        Assert.True(Verifying.BetweenDate(new DateTime(2020, 8, 15), b, e));
        Assert.True(Verifying.BetweenDate(new DateTime(2021, 11, 30), b, e));
        // The same calendar day at a later hour than the start bound is inside.
        Assert.True(Verifying.BetweenDate(new DateTime(2019, 8, 21, 23, 0, 0), new DateTime(2019, 8, 21, 5, 0, 0), e));
        Assert.False(Verifying.BetweenDate(new DateTime(2019, 8, 20), b, e));
        Assert.False(Verifying.BetweenDate(new DateTime(2022, 11, 26), b, e));
        var now = DateTime.Now;
        // Day 28 exists in every month, so the span from a year back to a year ahead always holds
        // the current moment, while a span starting tomorrow never does.
        Assert.True(Verifying.BetweenDate(new DateTime(now.Year - 1, now.Month, 28), new DateTime(now.Year + 1, now.Month, 1)));
        Assert.False(Verifying.BetweenDate(now.AddDays(1), now.AddDays(3)));
    }

    [Fact] // job 26: rights as German text; Synchronize dropped
    public void RightsAsGermanText()
    {
        // Synchronize adds no text, and ReadAndExecute yields two names joined by a comma.
        Assert.Equal("Lesen, Ausführen", FileSystemPermission.FileSystemRightsToString(FileSystemRights.ReadAndExecute | FileSystemRights.Synchronize));
        Assert.Equal("Dateien erstellen / Daten schreiben, Attribute lesen", FileSystemPermission.FileSystemRightsToString(FileSystemRights.WriteData | FileSystemRights.ReadAttributes));
        // The array overload joins names in array order. An entry that is Synchronize alone
        // contributes nothing, and Modify gives its own name rather than its parts.
        Assert.Equal("Ändern, Lesen", FileSystemPermission.FileSystemRightsToString(new[] { FileSystemRights.Modify | FileSystemRights.Synchronize, FileSystemRights.Synchronize, FileSystemRights.Read }));
        // an entry as GetDirectorySecurity builds it from an ACL rule; an unknown account keeps its name, SID "?"
        var p = new FileSystemPermission.Permission(0, new DirectoryInfo(Path.GetTempPath()), new NTAccount("s007-nobody"), AccessControlType.Deny,
            FileSystemRights.Modify | FileSystemRights.Synchronize, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, true);
        // Seven values in this order: index, account name, SID, access type, rights, apply-to text
        // and the inherited flag.
        Assert.Equal(new object[] { 0, "s007-nobody", "?", GerAccessControlType.Verweigern, "Ändern", "Diesen Ordner, Unterordner und Dateien", Inheration.Ja }, p.ToObjectArrayOnlyValues());
        // ToObjectArray puts a label before each value, so element 5 holds the apply-to label
        // followed by the text for InheritanceFlags.None.
        Assert.Equal("Anwenden auf: Keine", new FileSystemPermission.Permission(1, null, new NTAccount("x"), AccessControlType.Allow, FileSystemRights.Read, InheritanceFlags.None, false).ToObjectArray().ElementAt(5));
    }

    [Fact] // job 26: Mono has no ACLs: readers give nothing, HasPermission false (as for an empty path)
    public void AclReadersFailQuietly()
    {
        var dir = NewDir();
        var file = Path.Combine(dir, "f.txt");
        File.WriteAllText(file, "x");
        try
        {
            // The empty path gives false just as the real folder does, so false alone does not
            // tell a bad path from missing ACL support.
            Assert.False(FileSystemPermission.Directory.HasPermission("", FileSystemRights.Read));
            Assert.False(FileSystemPermission.Directory.HasPermission(dir, FileSystemRights.Read));
            // The readers return empty sequences rather than throwing.
            Assert.Empty(FileSystemPermission.GetDirectorySecurity(dir));
            Assert.Empty(FileSystemPermission.GetFileSecurity(file));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact] // job 27
    public void PathExSplitsAndCreatesFolder()
    {
        var dir = NewDir();
        try
        {
            // Constructing with a folder and a name creates the folder on disk.
            var p = new PathEx(Path.Combine(dir, "a"), "x.txt");
            Assert.True(Directory.Exists(p.Directory));
            Assert.Equal(Path.Combine(dir, "a", "x.txt"), p.FullName);
            // A single full path is split at its last separator into Directory and Name.
            p = new PathEx(Path.Combine(dir, "b", "y.txt"));
            Assert.Equal(Path.Combine(dir, "b"), p.Directory);
            Assert.Equal("y.txt", p.Name);
            // Setting Directory creates the new folder, and FullName follows it while Name stays.
            p.Directory = Path.Combine(dir, "c");
            Assert.True(Directory.Exists(p.Directory));
            Assert.Equal(Path.Combine(dir, "c", "y.txt"), p.FullName);
            // A bare name or a root path comes back unchanged in FullName.
            Assert.Equal("z.txt", new PathEx("z.txt").FullName);
            Assert.Equal(Path.GetPathRoot(dir), new PathEx(Path.GetPathRoot(dir)).FullName);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact] // job 30: keys written here, removed afterwards
    public void InstalledBrowsersFromRegistry()
    {
        const string root = @"SOFTWARE\Clients\StartMenuInternet";
        var lm = Registry.LocalMachine;
        // Records whether SOFTWARE\Clients existed, so cleanup deletes the whole branch only when
        // the test created it.
        bool fresh = lm.OpenSubKey(@"SOFTWARE\Clients") == null;
        // The test assembly's own file serves as the browser executable, so it exists and has file
        // version info.
        string exe = typeof(RegistryEx).Assembly.Location, name = "S007Browser" + Guid.NewGuid().ToString("N");
        try
        {
            using (var k = lm.CreateSubKey(root + "\\" + name))
            {
                k.SetValue("", name);
                using (var c = k.CreateSubKey(@"shell\open\command")) c.SetValue("", "\"" + exe + "\"");
                using (var c = k.CreateSubKey("DefaultIcon")) c.SetValue("", "\"" + exe + "\",0");
            }
            // no command key, and an icon without ",index"
            using (var k = lm.CreateSubKey(root + "\\" + name + "Bare"))
            {
                k.SetValue("", name + "Bare");
                using (var c = k.CreateSubKey("DefaultIcon")) c.SetValue("", exe);
            }
            // The path reader returns the command value as stored, quotes included.
            Assert.Contains(new System.Collections.Generic.KeyValuePair<string, string>(name, "\"" + exe + "\""), RegistryEx.GetInstalledBrowsersPath().ToList());
            var key = RegistryEx.GetInstalledBrowsersRegKey().Single(p => p.Key == name).Value;
            // The returned key is disposed after use, and names are compared case-insensitively.
            using (key) Assert.EndsWith(name.ToLowerInvariant(), key.Name.ToLowerInvariant());
            var all = RegistryEx.GetInstalledBrowsers().ToList();
            var b = all.Single(x => x.Name == name);
            // GetInstalledBrowsers strips the quotes and the ,0 icon index and reads the version
            // from the executable file.
            Assert.Equal(new[] { exe, exe, System.Diagnostics.FileVersionInfo.GetVersionInfo(exe).FileVersion }, new[] { b.Path, b.IconPath, b.Version });
            b = all.Single(x => x.Name == name + "Bare");
            // Without a command key, Path and Version fall back to unknown, while an icon path
            // without an index is taken as is.
            Assert.Equal(new[] { "unknown", exe, "unknown" }, new[] { b.Path, b.IconPath, b.Version });
        }
        finally
        {
            // Passing false to DeleteSubKeyTree means a key that is already gone does not throw.
            lm.DeleteSubKeyTree(fresh ? @"SOFTWARE\Clients" : root + "\\" + name, false);
            if (!fresh) lm.DeleteSubKeyTree(root + "\\" + name + "Bare", false);
        }
        if (fresh) // no StartMenuInternet key: the path reader throws on enumeration, the key reader is empty
        {
            // ToList forces the lazy enumeration, and Assert.Throws needs exactly Exception, not a
            // derived type.
            Assert.Throws<Exception>(() => RegistryEx.GetInstalledBrowsersPath().ToList());
            Assert.Empty(RegistryEx.GetInstalledBrowsersRegKey());
        }
    }
}
