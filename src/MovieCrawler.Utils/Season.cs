namespace MovieCrawler.Utils;

/// <summary>
/// A season of a series, unique in the archive per series and number.
/// </summary>
public class Season
{
    public Season(Guid id, Guid seriesId, int number)
    {
        Id = id;
        SeriesId = seriesId;
        Number = number;
    }

    public Guid Id { get; set; }
    public Guid SeriesId { get; set; }
    public int Number { get; set; }
}
