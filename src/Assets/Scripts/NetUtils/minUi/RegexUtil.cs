/*
 * IsURL needs http, https or ftp, then ://, a host and no whitespace. IsMobilePhone needs 11
 * digits starting with 1. Null fails both.
 */
using System.Text.RegularExpressions;

/// <summary>Checks of web addresses and mobile numbers.</summary>
public static class RegexUtil
{
    public static bool IsURL(string text)
    {
        return text != null && Regex.IsMatch(text, @"^(https?|ftp)://[^\s/?#]+[^\s]*$", RegexOptions.IgnoreCase);
    }

    public static bool IsMobilePhone(string text)
    {
        return text != null && Regex.IsMatch(text, @"^1\d{10}$");
    }
}
