/*
 * Records that pair a series with its seasons, and each season with its episodes.
 */
namespace MovieCrawler.Utils;

public record FullSeries(Series Series, IList<FullSeason> Seasons);

public record FullSeason(Season Season, IList<Episode> Episodes);
