/*
 * Runs the WMI tools against a fixed repository. The repository is written once to a temporary XML
 * file and passed to every process through WMI_REPOSITORY, so results depend only on that file.
 * Exit code 0 means a match, and 255 means no match, bad usage or a missing repository.
 */
using System;
using System.IO;
using Xunit;

public class WmiToolsTests
{
    static readonly string Host = Environment.MachineName;
    /// <summary>
    /// One Win32_GroupUser link has the \\host\root\cimv2: prefix on its PartComponent and one
    /// doesn't, so both forms are read. The services include an apostrophe and a backslash in
    /// StartName.
    /// </summary>
    static readonly string Repository = "WMI_REPOSITORY=" + Write($@"<Repository>
  <Win32_UserAccount Domain=""{Host}"" Name=""alice""/>
  <Win32_UserAccount Domain=""{Host}"" Name=""bob""/>
  <Win32_GroupUser GroupComponent=""Win32_Group.Domain=&quot;{Host}&quot;,Name=&quot;Administrators&quot;"" PartComponent=""\\{Host}\root\cimv2:Win32_UserAccount.Domain=&quot;{Host}&quot;,Name=&quot;alice&quot;""/>
  <Win32_GroupUser GroupComponent=""Win32_Group.Domain=&quot;{Host}&quot;,Name=&quot;Users&quot;"" PartComponent=""Win32_UserAccount.Domain=&quot;{Host}&quot;,Name=&quot;bob&quot;""/>
  <Win32_Service Name=""Spooler"" StartName=""LocalSystem"" StartMode=""Auto"" Started=""TRUE""/>
  <Win32_Service Name=""Print and Fax"" StartName=""O'Brien"" StartMode=""Manual"" Started=""FALSE""/>
  <Win32_Service Name=""Backup"" StartName=""NT AUTHORITY\LocalService"" StartMode=""Disabled"" Started=""FALSE""/>
</Repository>");

    static string Write(string xml)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, xml);
        return file;
    }

    [Fact]
    public void CheckLVUserFindsAnAccount()
    {
        Assert.Equal(0, Run.Tool("CheckLVUser", Repository, "alice").Code);
        Assert.Equal(255, Run.Tool("CheckLVUser", Repository, "carol").Code);
        var usage = Run.Tool("CheckLVUser", Repository);
        Assert.Equal(255, usage.Code);
        Assert.Contains("Useage CheckAccount <ACCOUNT_NAME>", usage.Output);
    }

    [Fact]
    public void IsAdministratorAcceptsOnlyMembersOfAdministrators()
    {
        // ALICE in capitals still passes, so account names are matched regardless of case. bob
        // belongs only to Users, so he is rejected.
        Assert.Equal(0, Run.Tool("IsAdministrator", Repository, "ALICE").Code);
        Assert.Equal(255, Run.Tool("IsAdministrator", Repository, "bob").Code);
    }

    /// <summary>
    /// The arguments filter by name, start name, start mode, then started, and every one given must
    /// match. Case is ignored, and "yes" fails even though Spooler is started. A backslash is
    /// compared as written, so the doubled one fails.
    /// </summary>
    [Theory]
    [InlineData(0, "Spooler")]
    [InlineData(0, "spooler", "localsystem")]
    [InlineData(0, "Spooler", "LocalSystem", "Auto")]
    [InlineData(0, "Spooler", "LocalSystem", "Auto", "True")]
    [InlineData(255, "Spooler", "LocalSystem", "Manual")]
    [InlineData(255, "Spooler", "LocalSystem", "Auto", "false")]
    [InlineData(0, "Print and Fax", "O'Brien", "Manual", "false")]
    [InlineData(0, "Backup", @"NT AUTHORITY\LocalService")]
    [InlineData(255, "Backup", @"NT AUTHORITY\\LocalService")]
    [InlineData(255, "Spooler", "LocalSystem", "Auto", "yes")]
    public void IsRegisteredServiceMatchesEveryFilter(int code, params string[] args)
    {
        Assert.Equal(code, Run.Tool("IsRegisteredService", Repository, args).Code);
    }

    [Fact]
    public void IsRegisteredServiceFailsWithoutWmiOrWithTooManyArguments()
    {
        // Pointing at a repository file that doesn't exist must fail rather than report the
        // service.
        Assert.Equal(255, Run.Tool("IsRegisteredService", "WMI_REPOSITORY=/nonexistent.xml", "Spooler").Code);
        var usage = Run.Tool("IsRegisteredService", Repository, "a", "b", "c", "d", "e");
        Assert.Equal(255, usage.Code);
        Assert.Contains("Useage IsRegisteredService <SERVICE_NAME>", usage.Output);
    }
}
