/*
 * Checks SubtitleReplacer on small videos that ffmpeg makes in the test's temporary folder. One
 * test expects the text subtitle track to be rebranded, a video without a track to stay byte for
 * byte the same, and leftover files to be gone. The other expects a failing step or a missing tool
 * to reach the caller.
 */
using System.ComponentModel;
using MovieCrawler.Utils;
using Xunit;

namespace MovieCrawler.Tests;

public class SubtitleReplacerTests : WorkingFolderTest
{
    /// <summary>
    /// A one-second 64x48 test pattern at 5 frames per second, made from ffmpeg's built-in source,
    /// with standard input not read.
    /// </summary>
    private const string Video = "-nostdin -loglevel error -f lavfi -i testsrc=duration=1:size=64x48:rate=5";

    [Fact]
    public void SubtitleTrackIsRebrandedAndAVideoWithoutOneIsLeftAsItWas()
    {
        File.WriteAllText("in.srt", "1\n00:00:00,000 --> 00:00:00,500\nJoin @EmpireBestTV\n\n2\n00:00:00,500 --> 00:00:01,000\nVisit EmpireBestTV.Com\n");
        Run("ffmpeg", Video + " -i in.srt -c:s srt with.mkv");
        Run("ffmpeg", Video + " without.mkv");
        File.Delete("in.srt");
        var plain = File.ReadAllBytes("without.mkv");
        // An earlier run that failed left its temporary files behind.
        File.WriteAllText(@".\temp.mkv", "");
        // The later folder listing expects only the two videos, so ReplaceSubtitles must remove
        // these leftovers too.
        File.WriteAllText(@".\dimamoviez.srt", "1\n00:00:00,000 --> 00:00:01,000\nAn earlier video's line\n");

        SubtitleReplacer.ReplaceSubtitles(Path.Combine(Folder, "with.mkv"));
        SubtitleReplacer.ReplaceSubtitles(Path.Combine(Folder, "without.mkv"));

        // Writes the first subtitle stream as SRT to standard output, which Run returns.
        var subtitle = Run("ffmpeg", "-nostdin -loglevel error -i with.mkv -map 0:s:0 -f srt -");
        Assert.Contains("Join @alnetor_co", subtitle);
        Assert.Contains("Visit alnetor.co", subtitle);
        Assert.DoesNotContain("Empire", subtitle);
        Assert.Equal("alnetor.co\n", Run("ffprobe", "-v error -show_entries format_tags=title -of csv=p=0 with.mkv"));
        Assert.Equal(new[] { "with.mkv", "without.mkv" }, Directory.GetFiles(Folder).Select(Path.GetFileName).Order());
        Assert.Equal(plain, File.ReadAllBytes("without.mkv"));
    }

    [Fact]
    public void AFailingToolIsThrownToTheCaller()
    {
        // Bitmap subtitles, as on a Blu-ray, can't be extracted as text: the video keeps its track.
        File.WriteAllBytes("in.sup", [.. "PG"u8, 0, 0, 0, 0, 0, 0, 0, 0, 0x16, 0, 11, 0, 64, 0, 48, 0x10, 0, 0, 0x80, 0, 0, 0,
            .. "PG"u8, 0, 0, 0, 0, 0, 0, 0, 0, 0x80, 0, 0]);
        Run("ffmpeg", Video + " -i in.sup -c:s copy bitmap.mkv");
        var bitmap = File.ReadAllBytes("bitmap.mkv");
        // Throws needs the exact Exception type, not a subclass, and the video must be left
        // unchanged.
        Assert.Throws<Exception>(() => SubtitleReplacer.ReplaceSubtitles(Path.Combine(Folder, "bitmap.mkv")));
        Assert.Equal(bitmap, File.ReadAllBytes("bitmap.mkv"));

        // Without mkvmerge the rebranded track can't be merged back.
        File.WriteAllText("in.srt", "1\n00:00:00,000 --> 00:00:01,000\nJoin @EmpireBestTV\n");
        Run("ffmpeg", Video + " -i in.srt -c:s srt text.mkv");
        var tools = Directory.CreateDirectory("tools").FullName;
        foreach (var tool in new[] { "ffmpeg", "ffprobe" }) File.CreateSymbolicLink(Path.Combine(tools, tool), "/usr/bin/" + tool);
        var path = Environment.GetEnvironmentVariable("PATH");
        // PATH now holds only links to ffmpeg and ffprobe, so starting mkvmerge fails with
        // Win32Exception. The old PATH is restored in finally for later tests.
        Environment.SetEnvironmentVariable("PATH", tools);
        try { Assert.Throws<Win32Exception>(() => SubtitleReplacer.ReplaceSubtitles(Path.Combine(Folder, "text.mkv"))); }
        finally { Environment.SetEnvironmentVariable("PATH", path); }
    }
}
