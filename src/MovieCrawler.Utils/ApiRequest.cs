/*
 * Plain data shapes for one title and its links, where streaming links and download links are each
 * grouped into seasons keyed by an integer, and each season holds its own integer-keyed items; no
 * code here fills or reads them.
 */
namespace MovieCrawler.Utils;

public class ApiRequestBase
{
}

/// <summary>
/// Each property is a mutable string or dictionary with no default, so any value not set stays
/// null.
/// </summary>
public class ApiRequest : ApiRequestBase
{
    public string Title { get; set; }
    public string ImdbCode { get; set; }
    public string PostType { get; set; }
    public string Year { get; set; }
    public string Language { get; set; }
    /// <summary>
    /// Integer keys are separate from the entries' own names, so a season's key need not match its
    /// Season_name.
    /// </summary>
    public Dictionary<int, PlayOnlineSeason> Playonline { get; set; }
    public Dictionary<int, LinkSeason> Links { get; set; }
}

public class PlayOnlineSeason
{
    public string Season_name { get; set; }
    public string Quality_link { get; set; }
    public string Type_link { get; set; }
    public Dictionary<int, PlayOnlineItem> Items { get; set; }
}

public class PlayOnlineItem
{
    public string Play_link { get; set; }
    public string Fasub_link { get; set; }
    public string Ensub_link { get; set; }
}

public class LinkSeason
{
    public string Name { get; set; }
    public string Quality { get; set; }
    public string Count { get; set; }
    public string Capacity { get; set; }
    public string Type { get; set; }
    public string Subtype { get; set; }
    public string Price { get; set; }
    /// <summary>
    /// Items are keyed by integer inside one season, so the same key can appear in different
    /// seasons.
    /// </summary>
    public Dictionary<int, LinkItem> Items { get; set; }
}

public class LinkItem
{
    public string Title { get; set; }
    public string Link { get; set; }
    public string Subtitle { get; set; }
    public string Sound { get; set; }
}
