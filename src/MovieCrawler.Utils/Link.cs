namespace MovieCrawler.Utils;

/// <summary>
/// A movie's link, unique in the archive per movie and Url.
/// </summary>
public class Link
{
    public Link(Guid id, Guid movieId, string url)
    {
        Id = id;
        MovieId = movieId;
        Url = url;
    }

    public Guid Id { get; set; }
    public Guid MovieId { get; set; }
    public string Url { get; set; }
}
