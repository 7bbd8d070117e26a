/*
 * Runs the built crawler end to end against a Python stub site and reads the request log the stub
 * prints. It picks a free loopback port, starts the stub with stubs/posts.json and polls until it
 * connects. It then runs MovieCrawler.dll against the stub with a stub driver and needs exit code
 * 0 within two minutes. The log must show the sign-in before the series listing and a request for
 * every series post after it.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Xunit;

namespace MovieCrawler.Tests;

public class CrawlerTests
{
    [Fact]
    public void CrawlerSignsInAndOpensEverySeriesPostOfTheListing()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root)!;
        // Port 0 lets the system pick a free port, and the listener is stopped at once so the stub
        // can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var site = Process.Start(new ProcessStartInfo("python3", $"stubs/videosite.py {port} stubs/posts.json")
            { WorkingDirectory = root, RedirectStandardOutput = true })!;
        // Up to 100 tries, 100 ms apart, give the stub about ten seconds to start listening.
        for (var i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { Thread.Sleep(100); }
        }

        var start = new ProcessStartInfo("dotnet", $"MovieCrawler.dll http://127.0.0.1:{port}") { RedirectStandardInput = true, WorkingDirectory = AppContext.BaseDirectory };
        start.Environment["SE_EDGEDRIVER"] = Path.Combine(root, "stubs", "msedgedriver");
        using var crawler = Process.Start(start)!;
        try
        {
            crawler.StandardInput.Close();
            Assert.True(crawler.WaitForExit(120_000));
            Assert.Equal(0, crawler.ExitCode);
        }
        finally
        {
            crawler.Kill(true);
            site.Kill();
        }
        var lines = site.StandardOutput.ReadToEnd().Split('\n').ToList();

        var signIn = lines.IndexOf("POST /sign-in user@example.com");
        var listing = lines.FindIndex(l => l.StartsWith("GET /?ad-s=1&type=series&") && l.EndsWith(" user@example.com"));
        Assert.True(signIn >= 0 && signIn < listing, string.Join("\n", lines));
        var posts = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "stubs", "posts.json"))).RootElement.EnumerateArray().ToList();
        var series = Enumerable.Range(0, posts.Count).Where(i => posts[i].GetProperty("type").GetString() == "series");
        // InRange also fails for -1, so each series post must be requested, and only after the
        // listing.
        Assert.All(series, i => Assert.InRange(lines.IndexOf($"GET /post/{i} user@example.com"), listing + 1, lines.Count));
    }
}
