/*
 * Compares dotted version strings part by part as numbers, so "1.2.10" is greater than "1.2.9".
 */
using System;

public static class ApplicationExtensions
{
    /// <summary>
    /// "1.2.10"形式のバージョン比較 a > b : 1 , a == b : 0 , a < b : -1
    /// </summary>
    public static int CompareVersion(string a, string b)
    {
        string[] x = (a ?? string.Empty).Split('.');
        string[] y = (b ?? string.Empty).Split('.');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            int p = 0, q = 0;
            // Missing parts and parts that fail to parse count as 0, so "1.2" equals "1.2.0" and
            // null equals the empty string.
            if (i < x.Length) int.TryParse(x[i], out p);
            if (i < y.Length) int.TryParse(y[i], out q);
            if (p != q) return p > q ? 1 : -1;
        }
        return 0;
    }
}
