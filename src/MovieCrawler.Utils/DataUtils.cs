/*
 * Keeps the catalogue as JSON lists under ./Archive, one file each for series, seasons, episodes,
 * movies and links, and rewrites a whole file on every change. The Add methods read a list, look
 * for an existing match, append and save when none is found, and return an id. The two Get methods
 * join series to seasons by SeriesId and seasons to episodes by SeasonId, so those fields must
 * hold stored ids such as the ones AddSeries and AddSeason return. SetSeriesAsAdded flags a series
 * and its episodes. Add methods read with System.Text.Json, while the other methods read and every
 * write uses Newtonsoft.Json.
 */
using JsonSerializer = System.Text.Json.JsonSerializer;
using Newtonsoft.Json;

namespace MovieCrawler.Utils;

/// <summary>
/// Nested view built by the Get methods: series, then seasons, then episode qualities, then episode
/// sub-types, then the episodes themselves.
/// </summary>
public class GroupedSeries
{
    public Guid Id { get; set; }
    public string Title { get; set; }
    public string ImdbCode { get; set; }
    public string Year { get; set; }
    public string Languages { get; set; }
    public List<GroupedSeason> Seasons { get; set; }
}

public class GroupedSeason
{
    public int Number { get; set; }
    public List<GroupedQuality> Qualities { get; set; }
}

public class GroupedQuality
{
    public string Quality { get; set; }
    public List<GroupedSubType> SubTypes { get; set; }
}

public class GroupedSubType
{
    public string SubType { get; set; }
    public List<Episode> Episodes { get; set; }
}

public static class DataUtils
{
    /// <summary>
    /// Loads both files, flags the series and every episode whose SeriesId equals id, then writes
    /// both files back; seasons are left as they are.
    /// </summary>
    public static void SetSeriesAsAdded(Guid id)
    {
        var episodes = JsonConvert.DeserializeObject<List<Episode>>(File.ReadAllText("./Archive/Episodes.json"))!;
        var series = JsonConvert.DeserializeObject<List<Series>>(File.ReadAllText("./Archive/Series.json"))!;

        // If no series has this id, this throws before either file is written.
        series.FirstOrDefault(x => x.Id == id)!.IsAdded = true;
        foreach (var episode in episodes.Where(x => x.SeriesId == id))
        {
            episode.IsAdded = true;
        }

        var seriesJson = JsonConvert.SerializeObject(series, Formatting.Indented);
        var episodesJson = JsonConvert.SerializeObject(episodes, Formatting.Indented);

        File.WriteAllText("./Archive/Series.json", seriesJson);
        File.WriteAllText("./Archive/Episodes.json", episodesJson);
    }

    /// <summary>
    /// Returns only series whose IsAdded is false, and reads all three files, so a missing file
    /// makes File.ReadAllText throw.
    /// </summary>
    public static IList<GroupedSeries> GetNotAddedSeries()
    {
        var episodes = JsonConvert.DeserializeObject<List<Episode>>(File.ReadAllText("./Archive/Episodes.json"))!;
        var seasons = JsonConvert.DeserializeObject<List<Season>>(File.ReadAllText("./Archive/Seasons.json"))!;
        var series = JsonConvert.DeserializeObject<List<Series>>(File.ReadAllText("./Archive/Series.json"))!;

        // Episodes are grouped by Quality, then by Type text, in order of first appearance; for
        // example, episodes with qualities A, A, B and types X, Y, X give quality A with sub-types
        // X and Y, then quality B with X. A season with no episodes gets an empty Qualities list.
        return series.Where(x => !x.IsAdded).Select(s => new GroupedSeries
        {
            Id = s.Id,
            Title = s.Title,
            ImdbCode = s.ImdbCode,
            Year = s.ReleaseYear,
            Languages = s.Languages,
            Seasons = seasons.Where(season => season.SeriesId == s.Id).Select(season => new GroupedSeason
            {
                Number = season.Number,
                Qualities = episodes.Where(e => e.SeasonId == season.Id)
                    .GroupBy(e => e.Quality)
                    .Select(qualityGroup => new GroupedQuality
                    {
                        Quality = qualityGroup.Key,
                        SubTypes = qualityGroup.GroupBy(e => e.Type.ToString()).Select(subTypeGroup => new GroupedSubType
                        {
                            SubType = subTypeGroup.Key,
                            Episodes = subTypeGroup.ToList()
                        }).ToList()
                    }).ToList()
            }).ToList()
        }).ToList();
    }

    /// <summary>
    /// A null id returns an empty GroupedSeries without touching disk, while an id that matches no
    /// series returns null from FirstOrDefault.
    /// </summary>
    public static GroupedSeries GetSeriesForSend(Guid? id)
    {
        if (id == null) return new GroupedSeries();

        var episodes = JsonConvert.DeserializeObject<List<Episode>>(File.ReadAllText("./Archive/Episodes.json"))!;
        var seasons = JsonConvert.DeserializeObject<List<Season>>(File.ReadAllText("./Archive/Seasons.json"))!;
        var series = JsonConvert.DeserializeObject<List<Series>>(File.ReadAllText("./Archive/Series.json"))!;

        return series.Where(x => x.Id == id).Select(s => new GroupedSeries
        {
            Id = s.Id,
            Title = s.Title,
            ImdbCode = s.ImdbCode,
            Year = s.ReleaseYear,
            Languages = s.Languages,
            Seasons = seasons.Where(season => season.SeriesId == s.Id).Select(season => new GroupedSeason
            {
                Number = season.Number,
                Qualities = episodes.Where(e => e.SeasonId == season.Id)
                    .GroupBy(e => e.Quality)
                    .Select(qualityGroup => new GroupedQuality
                    {
                        Quality = qualityGroup.Key,
                        SubTypes = qualityGroup.GroupBy(e => e.Type.ToString()).Select(subTypeGroup => new GroupedSubType
                        {
                            SubType = subTypeGroup.Key,
                            Episodes = subTypeGroup.ToList()
                        }).ToList()
                    }).ToList()
            }).ToList()
        }).FirstOrDefault();
    }

    /// <summary>
    /// Adds a series unless one with the same ImdbCode is stored, creating the folder so the first
    /// write can succeed.
    /// </summary>
    public static Guid? AddSeries(Series series)
    {
        const string dataPath = "./Archive";
        var filePath = Path.Combine(dataPath, "Series.json");

        Directory.CreateDirectory(dataPath);

        // Mevcut JSON dosyasını okuyun
        List<Series> existingSeries = new List<Series>();
        // With no file yet, the list starts empty; a file holding JSON null also becomes an empty
        // list.
        if (File.Exists(filePath))
        {
            var json = File.ReadAllText(filePath);
            existingSeries = JsonSerializer.Deserialize<List<Series>>(json) ?? new List<Series>();
        }

        // Duplicates are judged by ImdbCode alone, so differing titles or years do not make a
        // second entry.
        var foundItem = existingSeries.FirstOrDefault(x => x.ImdbCode == series.ImdbCode);
        if (foundItem == null)
        {
            existingSeries.Add(series);

            // Tüm listeyi JSON formatına dönüştürerek dosyaya yazın
            var updatedJson = JsonConvert.SerializeObject(existingSeries, Formatting.Indented);
            File.WriteAllText(filePath, updatedJson);
        }


        // When a match exists its stored Id is returned and the incoming series is discarded, so
        // callers should use this value rather than series.Id when linking seasons.
        return foundItem?.Id ?? series.Id;
    }

    /// <summary>
    /// Same pattern as AddSeries, but a season counts as a duplicate when both its Number and its
    /// SeriesId match a stored one.
    /// </summary>
    public static Guid? AddSeason(Season season)
    {
        const string dataPath = "./Archive";
        var filePath = Path.Combine(dataPath, "Seasons.json");

        Directory.CreateDirectory(dataPath);

        // Mevcut JSON dosyasını okuyun
        List<Season> existingSeasons = new List<Season>();
        if (File.Exists(filePath))
        {
            var json = File.ReadAllText(filePath);
            existingSeasons = JsonSerializer.Deserialize<List<Season>>(json) ?? new List<Season>();
        }

        var foundItem = existingSeasons.FirstOrDefault(x => x.Number == season.Number && x.SeriesId == season.SeriesId);
        if (foundItem == null)
        {
            existingSeasons.Add(season);

            // Tüm listeyi JSON formatına dönüştürerek dosyaya yazın
            var updatedJson = JsonConvert.SerializeObject(existingSeasons, Formatting.Indented);
            File.WriteAllText(filePath, updatedJson);
        }


        return foundItem?.Id ?? season.Id;
    }

    /// <summary>
    /// Unlike the other Add methods, this either appends the episode or updates the matching one,
    /// and always rewrites the file.
    /// </summary>
    public static Guid? AddEpisode(Episode episode)
    {
        const string dataPath = "./Archive";
        var filePath = Path.Combine(dataPath, "Episodes.json");

        Directory.CreateDirectory(dataPath);

        // Mevcut JSON dosyasını okuyun
        List<Episode> existingEpisodes = new List<Episode>();
        if (File.Exists(filePath))
        {
            var json = File.ReadAllText(filePath);
            existingEpisodes = JsonSerializer.Deserialize<List<Episode>>(json) ?? new List<Episode>();
        }
        
        // episode.Url must be an absolute URI, or the Uri constructor throws before anything is
        // saved.
        var linkUrl = new Uri(episode.Url);
        // Episodes match on the URL path only, so two links that differ only in host, scheme or
        // query string count as the same episode. Stored entries with an empty Url are parsed from
        // a fixed fallback, so the Uri constructor does not fail on them.
        var foundLink = existingEpisodes.FirstOrDefault(x => new Uri(string.IsNullOrEmpty(x.Url) ? "https://microsoft.com" : x.Url).AbsolutePath == linkUrl.AbsolutePath);
        if (foundLink == null)
        {
            existingEpisodes.Add(episode);
        }
        else
        {
            // Only the stored entry's Url is replaced; its Id and every other field stay as they
            // were.
            existingEpisodes.FirstOrDefault(x => x.Id == foundLink.Id).Url = episode.Url;
        }

        var updatedJson = JsonConvert.SerializeObject(existingEpisodes, Formatting.Indented);
        File.WriteAllText(filePath, updatedJson);

        // The incoming episode's Id is returned in both branches, even when an existing entry was
        // updated instead.
        return episode.Id;
    }

    /// <summary>
    /// Movies are deduplicated by ImdbCode, like series, and the stored Id is returned on a match.
    /// </summary>
    public static Guid? AddMovie(Movie movie)
    {
        const string dataPath = "./Archive";
        var filePath = Path.Combine(dataPath, "Movies.json");

        Directory.CreateDirectory(dataPath);

        // Mevcut JSON dosyasını okuyun
        List<Movie> existingMovies = new List<Movie>();
        if (File.Exists(filePath))
        {
            var json = File.ReadAllText(filePath);
            existingMovies = JsonSerializer.Deserialize<List<Movie>>(json) ?? new List<Movie>();
        }

        var foundItem = existingMovies.FirstOrDefault(x => x.ImdbCode == movie.ImdbCode);
        if (foundItem == null)
        {
            existingMovies.Add(movie);

            // Tüm listeyi JSON formatına dönüştürerek dosyaya yazın
            var updatedJson = JsonConvert.SerializeObject(existingMovies, Formatting.Indented);
            File.WriteAllText(filePath, updatedJson);
        }


        return foundItem?.Id ?? movie.Id;
    }

    /// <summary>
    /// A link counts as a duplicate only when both MovieId and the exact Url string match, so the
    /// same Url under another movie is stored again.
    /// </summary>
    public static Guid? AddLink(Link link)
    {
        const string dataPath = "./Archive";
        var filePath = Path.Combine(dataPath, "Links.json");

        Directory.CreateDirectory(dataPath);

        // Mevcut JSON dosyasını okuyun
        List<Link> existingLinks = new List<Link>();
        if (File.Exists(filePath))
        {
            var json = File.ReadAllText(filePath);
            existingLinks = JsonSerializer.Deserialize<List<Link>>(json) ?? new List<Link>();
        }

        var foundItem = existingLinks.FirstOrDefault(x => x.MovieId == link.MovieId && x.Url == link.Url);
        if (foundItem == null)
        {
            existingLinks.Add(link);

            // Tüm listeyi JSON formatına dönüştürerek dosyaya yazın
            var updatedJson = JsonConvert.SerializeObject(existingLinks, Formatting.Indented);
            File.WriteAllText(filePath, updatedJson);
        }


        return foundItem?.Id ?? link.Id;
    }
}
