using System;
using System.Diagnostics;
using System.IO;

static class Run
{
    // Starts a built program from the test's output folder, as a user would, and gives its exit code and output.
    public static (int Code, string Output) Tool(string name, string environment, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, name + ".dll"));
        foreach (var arg in args) info.ArgumentList.Add(arg);
        if (environment != null)
        {
            var pair = environment.Split('=', 2);
            info.Environment[pair[0]] = pair[1];
        }
        using var process = Process.Start(info);
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }
}
