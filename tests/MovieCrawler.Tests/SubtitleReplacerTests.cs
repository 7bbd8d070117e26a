using MovieCrawler.Utils;
using Xunit;

namespace MovieCrawler.Tests;

public class SubtitleReplacerTests : WorkingFolderTest
{
    [Fact]
    public void SubtitleTrackIsRebrandedAndAVideoWithoutOneIsLeftAsItWas()
    {
        File.WriteAllText("in.srt", "1\n00:00:00,000 --> 00:00:00,500\nJoin @EmpireBestTV\n\n2\n00:00:00,500 --> 00:00:01,000\nVisit EmpireBestTV.Com\n");
        const string video = "-nostdin -loglevel error -f lavfi -i testsrc=duration=1:size=64x48:rate=5";
        Run("ffmpeg", video + " -i in.srt -c:s srt with.mkv");
        Run("ffmpeg", video + " without.mkv");
        File.Delete("in.srt");
        var plain = File.ReadAllBytes("without.mkv");

        SubtitleReplacer.ReplaceSubtitles(Path.Combine(Folder, "with.mkv"));
        SubtitleReplacer.ReplaceSubtitles(Path.Combine(Folder, "without.mkv"));

        var subtitle = Run("ffmpeg", "-nostdin -loglevel error -i with.mkv -map 0:s:0 -f srt -");
        Assert.Contains("Join @alnetor_co", subtitle);
        Assert.Contains("Visit alnetor.co", subtitle);
        Assert.DoesNotContain("Empire", subtitle);
        Assert.Equal("alnetor.co\n", Run("ffprobe", "-v error -show_entries format_tags=title -of csv=p=0 with.mkv"));
        Assert.Equal(new[] { "with.mkv", "without.mkv" }, Directory.GetFiles(Folder).Select(Path.GetFileName).Order());
        Assert.Equal(plain, File.ReadAllBytes("without.mkv"));
    }
}
