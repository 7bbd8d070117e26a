/*
 * Checks the archive that DataUtils keeps, through the JSON files it writes under ./Archive in
 * each test's temporary folder. The first test shows that each add method returns the stored id
 * for a duplicate and keeps one record. The second traces the grouping of series not yet added and
 * the marking of one as added. The third shows that failing calls leave the files untouched, and
 * TypeConverterTests checks the link type mapping both ways.
 */
using MovieCrawler.Utils;
using Newtonsoft.Json;
using Xunit;

namespace MovieCrawler.Tests;

public class DataUtilsTests : WorkingFolderTest
{
    /// <summary>
    /// Reads one archive file back as a list, so the asserts see what was written to disk.
    /// </summary>
    private static List<T> Read<T>(string file) =>
        JsonConvert.DeserializeObject<List<T>>(File.ReadAllText($"./Archive/{file}.json"))!;

    private static Guid AddSeries(string imdbCode) =>
        DataUtils.AddSeries(new Series(Guid.NewGuid(), "Title " + imdbCode, imdbCode, "fa", "2024", false, false))!.Value;

    private static void AddEpisode(Guid seriesId, Guid seasonId, string quality, string type, string url) =>
        DataUtils.AddEpisode(new Episode(Guid.NewGuid(), seriesId, seasonId, quality, type.GetLinkType(), url, false));

    [Fact]
    public void AddMethodsStoreEachItemOnceAndReturnTheStoredId()
    {
        var seriesId = AddSeries("tt1");
        // A second series with the same ImdbCode is not stored, and the first one's id comes back.
        Assert.Equal(seriesId, AddSeries("tt1"));
        var season = new Season(Guid.NewGuid(), seriesId, 1);
        Assert.Equal(season.Id, DataUtils.AddSeason(season));
        Assert.Equal(season.Id, DataUtils.AddSeason(new Season(Guid.NewGuid(), seriesId, 1)));
        // Season number 1 of another series is a different season, so it gets a new id.
        Assert.NotEqual(season.Id, DataUtils.AddSeason(new Season(Guid.NewGuid(), AddSeries("tt2"), 1)));
        AddEpisode(seriesId, season.Id, "720p", "sub", "https://a.example/s01/e01.mkv");
        AddEpisode(seriesId, season.Id, "1080p", "dub", "https://b.example/s01/e01.mkv?v=2");
        var movie = new Movie(Guid.NewGuid(), "tt3");
        Assert.Equal(movie.Id, DataUtils.AddMovie(movie));
        Assert.Equal(movie.Id, DataUtils.AddMovie(new Movie(Guid.NewGuid(), "tt3")));
        var link = new Link(Guid.NewGuid(), movie.Id, "https://a.example/movie.mkv");
        Assert.Equal(link.Id, DataUtils.AddLink(link));
        Assert.Equal(link.Id, DataUtils.AddLink(new Link(Guid.NewGuid(), movie.Id, link.Url)));
        Assert.NotEqual(link.Id, DataUtils.AddLink(new Link(Guid.NewGuid(), movie.Id, link.Url + "?v=2")));

        Assert.Equal(new[] { "Title tt1", "Title tt2" }, Read<Series>("Series").Select(s => s.Title));
        Assert.Equal(2, Read<Season>("Seasons").Count);
        // Both episodes share series and season, and one record is left: it keeps the first call's
        // quality and type but holds the second call's Url.
        var episode = Assert.Single(Read<Episode>("Episodes"));
        Assert.Equal(("720p", TypeEnum.SoftSub, "https://b.example/s01/e01.mkv?v=2"), (episode.Quality, episode.Type, episode.Url));
        Assert.Equal("tt3", Assert.Single(Read<Movie>("Movies")).ImdbCode);
        // A different Url for the same movie makes a second link, so two links are stored.
        Assert.Equal(2, Read<Link>("Links").Count);
    }

    [Fact]
    public void NotAddedSeriesAreGroupedBySeasonQualityAndSubTypeUntilAdded()
    {
        var first = AddSeries("tt1");
        var second = AddSeries("tt2");
        var one = DataUtils.AddSeason(new Season(Guid.NewGuid(), first, 1))!.Value;
        var two = DataUtils.AddSeason(new Season(Guid.NewGuid(), first, 2))!.Value;
        AddEpisode(first, one, "720p", "sub", "https://a.example/first/s01e01-720p.mkv");
        AddEpisode(first, one, "720p", "softsub", "https://a.example/first/s01e02-720p.mkv");
        AddEpisode(first, one, "720p", "dub", "https://a.example/first/s01e01-720p-dub.mkv");
        AddEpisode(first, one, "1080p", "hard", "https://a.example/first/s01e01-1080p.mkv");
        AddEpisode(first, two, "720p", "sub", "https://a.example/first/s02e01-720p.mkv");
        AddEpisode(second, DataUtils.AddSeason(new Season(Guid.NewGuid(), second, 1))!.Value, "480p", "", "https://a.example/second/s01e01.mkv");

        // Flattens a grouped series into text that lists each season number, its qualities and,
        // per quality, each sub type with its episode count.
        static string Shape(GroupedSeries series) => string.Join(" ", series.Seasons.Select(season => season.Number + ":" +
            string.Join(",", season.Qualities.Select(q => q.Quality + "=" + string.Join("+", q.SubTypes.Select(t => t.SubType + t.Episodes.Count))))));
        var grouped = DataUtils.GetNotAddedSeries();
        Assert.Equal(new[] { first, second }, grouped.Select(s => s.Id));
        // Season 1 at 720p holds the sub and softsub episodes, both SoftSub, plus one dub; 1080p
        // hard is HardSub; season 2 holds one sub episode. For the second series, an empty type
        // text maps to Other.
        Assert.Equal("1:720p=SoftSub2+Dubbed1,1080p=HardSub1 2:720p=SoftSub1", Shape(grouped[0]));
        Assert.Equal("1:480p=Other1", Shape(grouped[1]));

        DataUtils.SetSeriesAsAdded(first);
        Assert.Equal(second, Assert.Single(DataUtils.GetNotAddedSeries()).Id);
        // Marking a series as added sets IsAdded on its own episodes on disk and on no others.
        Assert.All(Read<Episode>("Episodes"), e => Assert.Equal(e.SeriesId == first, e.IsAdded));
        Assert.Equal("1:720p=SoftSub2+Dubbed1,1080p=HardSub1 2:720p=SoftSub1", Shape(DataUtils.GetSeriesForSend(first)));
        // With no id, the result carries Guid.Empty and null Seasons.
        var empty = DataUtils.GetSeriesForSend(null);
        Assert.Equal((Guid.Empty, null), (empty.Id, empty.Seasons));
    }

    [Fact]
    public void FailingCallsThrowBeforeTheArchiveIsWritten()
    {
        var seriesId = AddSeries("tt1");
        AddEpisode(seriesId, Guid.NewGuid(), "720p", "sub", "https://a.example/s01e01.mkv");
        string[] Files() => new[] { "Series", "Episodes" }.Select(f => File.ReadAllText($"./Archive/{f}.json")).ToArray();
        var before = Files();

        // One call has an unknown series id and the other a Url that is not a URI. Both throw, and
        // the files are then compared to show that nothing was written.
        Assert.Throws<NullReferenceException>(() => DataUtils.SetSeriesAsAdded(Guid.NewGuid()));
        Assert.Throws<UriFormatException>(() => AddEpisode(seriesId, Guid.NewGuid(), "720p", "sub", "no uri"));
        Assert.Equal(before, Files());
    }
}

public class TypeConverterTests
{
    [Fact]
    public void EveryLinkTypeConvertsBothWays()
    {
        var texts = new[] { "other", "Sub", "SOFTSUB", "hard", "HardSub", "dub", "Dubbed", "unknown" };
        Assert.Equal(new[] { TypeEnum.Other, TypeEnum.SoftSub, TypeEnum.SoftSub, TypeEnum.HardSub, TypeEnum.HardSub, TypeEnum.Dubbed, TypeEnum.Dubbed, TypeEnum.Other },
            texts.Select(t => t.GetLinkType()));
        // HardSub also gives sub, so the mapping is not one-to-one: sub reads back as SoftSub.
        Assert.Equal(new[] { "other", "sub", "sub", "dub" },
            new[] { TypeEnum.Other, TypeEnum.SoftSub, TypeEnum.HardSub, TypeEnum.Dubbed }.Select(t => t.GetWordpressType()));
    }
}
