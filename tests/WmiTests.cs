/*
 * Compares the operating-system details that WMI.OSStructure reports with what this machine states
 * directly. It then checks that the full property list carries the same values under its own keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using Xunit;

// Job 28, against the WMI stand-in in stubs/Management, which answers from this machine.
public class WmiTests
{
    [Fact]
    public void OSStructureHoldsThisMachinesSystem()
    {
        var os = new WMI.OSStructure();
        // Substring(12) drops the PRETTY_NAME= prefix, and Trim removes the surrounding quotes.
        string caption = File.ReadAllLines("/etc/os-release").First(l => l.StartsWith("PRETTY_NAME=")).Substring(12).Trim('"');
        Assert.Equal(caption, os.Name);
        Assert.Equal(Environment.OSVersion.Version.ToString(), os.Version);
        Assert.Equal(Environment.Is64BitOperatingSystem ? 64 : 32, os.Architecture);
        Assert.Equal(0, os.ServicePackMajorVersion);
        Assert.Equal(0, os.ServicePackMinorVersion);
        Assert.NotEmpty(os.Directory);

        var all = os.GetCompleteWMIClass().ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal(os.Name, all["Caption"]);
        Assert.Equal(os.Version, all["Version"]);
        // Architecture is a number on the structure but text with a -bit suffix in the full list.
        Assert.Equal(os.Architecture + "-bit", all["OSArchitecture"]);
        Assert.Equal(os.Directory, all["WindowsDirectory"]);
    }
}
