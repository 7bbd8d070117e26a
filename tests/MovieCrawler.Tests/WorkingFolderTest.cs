using System.Diagnostics;
using Xunit;

// Each test changes the process's working folder, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MovieCrawler.Tests;

/// <summary>
/// Runs a test in a fresh temporary working folder, where DataUtils writes ./Archive.
/// </summary>
public abstract class WorkingFolderTest : IDisposable
{
    private readonly string previous = Directory.GetCurrentDirectory();
    protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;

    protected WorkingFolderTest() => Directory.SetCurrentDirectory(Folder);

    public void Dispose()
    {
        Directory.SetCurrentDirectory(previous);
        Directory.Delete(Folder, true);
    }

    /// <summary>Runs a program to its end and gives what it printed.</summary>
    protected static string Run(string program, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true })!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
