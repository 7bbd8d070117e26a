namespace MovieCrawler.Utils;

/// <summary>
/// An episode's link in one quality and subtitle type. IsAdded is set with its series.
/// </summary>
public class Episode
{
    public Episode(Guid id, Guid seriesId, Guid seasonId, string quality, TypeEnum type, string url, bool isAdded)
    {
        Id = id;
        SeriesId = seriesId;
        SeasonId = seasonId;
        Quality = quality;
        Type = type;
        Url = url;
        IsAdded = isAdded;
    }

    public Guid Id { get; set; }
    public Guid SeriesId { get; set; }
    public Guid SeasonId { get; set; }
    public string Quality { get; set; }
    public TypeEnum Type { get; set; }
    public string Url { get; set; }
    public bool IsAdded { get; set; }
}
