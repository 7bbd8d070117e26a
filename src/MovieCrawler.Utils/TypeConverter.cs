namespace MovieCrawler.Utils;

public enum TypeEnum
{
    Other, SoftSub, HardSub, Dubbed
}

public static class TypeConverter
{
    public static TypeEnum GetLinkType(this string text)
    {
        // Unrecognised text, including an empty string, stays Other.
        TypeEnum result = TypeEnum.Other;
        // Matching ignores case; null text throws here.
        switch (text.ToLower())
        {
            case "other":
                result = TypeEnum.Other;

                break;

            case "sub":
                result = TypeEnum.SoftSub;

                break;

            case "dub":
                result = TypeEnum.Dubbed;

                break;

            case "dubbed":
                result = TypeEnum.Dubbed;

                break;

            case "hard":
                result = TypeEnum.HardSub;

                break;

            case "hardsub":
                result = TypeEnum.HardSub;

                break;

            case "softsub":
                result = TypeEnum.SoftSub;

                break;
        }

        return result;
    }

    public static string GetWordpressType(this TypeEnum type)
    {
        // HardSub and SoftSub both map to "sub", so a round trip through GetLinkType returns
        // SoftSub for either.
        return type switch
        {
            TypeEnum.HardSub => "sub",
            TypeEnum.SoftSub => "sub",
            TypeEnum.Dubbed => "dub",
            _ => "other"
        };
    }
}
