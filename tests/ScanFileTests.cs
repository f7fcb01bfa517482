/*
 * Runs ScanFile as its own process to check its drive mapping and its resource strings. All runs
 * in one test share one new temporary directory through MPR_CONNECTIONS, so each run sees the
 * mappings left by earlier ones.
 */
using System.IO;
using System.Reflection;
using Xunit;

public class ScanFileTests
{
    [Fact]
    public void MapsAndUnmapsANetworkDrive()
    {
        // Order matters: mapping Z: a second time fails only because the first map succeeded, and
        // the forced unmap fails only because Z: was already unmapped.
        string connections = "MPR_CONNECTIONS=" + Directory.CreateTempSubdirectory().FullName;
        Assert.Equal(0, Run.Tool("ScanFile", connections, "map", "Z:", @"\\server\share").Code);
        var again = Run.Tool("ScanFile", connections, "map", "Z:", @"\\server\other");
        Assert.Equal((255, true), (again.Code, again.Output.Contains("(error 85)")));
        Assert.Equal(0, Run.Tool("ScanFile", connections, "unmap", "Z:").Code);
        var notConnected = Run.Tool("ScanFile", connections, "unmap", "Z:", "force");
        Assert.Equal((255, true), (notConnected.Code, notConnected.Output.Contains("(error 2250)")));
        var badName = Run.Tool("ScanFile", connections, "map", "Y:", "server/share");
        Assert.Equal((255, true), (badName.Code, badName.Output.Contains("(error 67)")));
    }

    [Fact]
    public void EveryResourceStringLoads()
    {
        // Reflection picks up every static non-public string property, so a newly added string is
        // checked too, and a failure message names the property.
        foreach (var property in typeof(ScanFile.Resource).GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (property.PropertyType == typeof(string))
            {
                Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
            }
        }
        Assert.Equal("Network drive", ScanFile.Resource.StrNetworkDrive);
    }
}
