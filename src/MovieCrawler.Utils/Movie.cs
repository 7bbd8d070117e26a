namespace MovieCrawler.Utils;

/// <summary>
/// A crawled movie, unique in the archive by its ImdbCode.
/// </summary>
public class Movie
{
    public Movie(Guid id, string imdbCode)
    {
        Id = id;
        ImdbCode = imdbCode;
    }

    public Guid Id { get; set; }
    public string ImdbCode { get; set; }
}
