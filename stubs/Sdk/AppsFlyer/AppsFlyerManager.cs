// Stand-in for the AppsFlyer tracking SDK (as the game reaches it, AppsFlyerManager): nothing is sent; each call is recorded.
using System.Collections.Generic;

public static class AppsFlyerManager
{
    // Each call as { method, args... }, in order.
    public static readonly List<object[]> Calls = new List<object[]>();

    public static void Purchase(string currency, string price)
    {
        Calls.Add(new object[] { nameof(Purchase), currency, price });
    }
}
