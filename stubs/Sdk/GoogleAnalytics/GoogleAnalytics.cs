// Stand-in for the Google Analytics SDK (as the game reaches it, GoogleAnalytics): nothing is sent; each call is recorded.
using System.Collections.Generic;

public static class GoogleAnalytics
{
    // Each call as { method, args... }, in order.
    public static readonly List<object[]> Calls = new List<object[]>();

    public static void LogPurchase(int itemNumber, string itemId, string itemName, string sku, string price, string quantity, string transactionId, string currencyCode)
    {
        Calls.Add(new object[] { nameof(LogPurchase), itemNumber, itemId, itemName, sku, price, quantity, transactionId, currencyCode });
    }
}
