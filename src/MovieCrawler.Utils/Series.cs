/*
 * A stored series entry whose IsAdded flag is what DataUtils filters on and sets once the series
 * has been sent.
 */
namespace MovieCrawler.Utils;

public class Series
{
    /// <summary>
    /// There is no parameterless constructor, so both JSON libraries build instances through this
    /// one, matching parameters to properties by name.
    /// </summary>
    public Series(Guid id, string title, string imdbCode, string languages, string releaseYear, bool isAdded, bool isEnded)
    {
        Id = id;
        Title = title;
        ImdbCode = imdbCode;
        Languages = languages;
        ReleaseYear = releaseYear;
        IsAdded = isAdded;
        IsEnded = isEnded;
    }

    public Guid Id { get; set; }
    public string Title { get; set; }
    public string ImdbCode { get; set; }
    public string Languages { get; set; }
    public string ReleaseYear { get; set; }
    public bool IsAdded { get; set; }
    public bool IsEnded { get; set; }
}
