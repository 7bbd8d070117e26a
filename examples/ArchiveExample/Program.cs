using MovieCrawler.Utils;
using Newtonsoft.Json;

// Archives a series, a season of it, episodes of two qualities and two subtitle types and a movie
// with a link under ./Archive.
var seriesId = DataUtils.AddSeries(new Series(Guid.NewGuid(), "The First Series", "tt0000001", "fa,en", "2024", false, false))!.Value;
var seasonId = DataUtils.AddSeason(new Season(Guid.NewGuid(), seriesId, 1))!.Value;
foreach (var (quality, type) in new[] { ("1080p", "sub"), ("1080p", "dub"), ("720p", "sub"), ("720p", "dub") })
{
    var url = $"https://files.example/first/s01e01-{quality}-{type}.mkv";
    DataUtils.AddEpisode(new Episode(Guid.NewGuid(), seriesId, seasonId, quality, type.GetLinkType(), url, false));
}
var movieId = DataUtils.AddMovie(new Movie(Guid.NewGuid(), "tt0000002"))!.Value;
DataUtils.AddLink(new Link(Guid.NewGuid(), movieId, "https://files.example/movie/movie-1080p.mkv"));

Console.WriteLine("Series not yet added:");
Console.WriteLine(JsonConvert.SerializeObject(DataUtils.GetNotAddedSeries(), Formatting.Indented));

DataUtils.SetSeriesAsAdded(seriesId);
Console.WriteLine("Series for sending:");
Console.WriteLine(JsonConvert.SerializeObject(DataUtils.GetSeriesForSend(seriesId), Formatting.Indented));

// Given a video file's path, rebrands its subtitle track.
if (args.Length > 0) SubtitleReplacer.ReplaceSubtitles(args[0]);
