// Stand-in for the IGAWorks (Adbrix) tracking SDK (IGAWorksManager, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency): nothing is sent; each call is recorded.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
    public class IgaworksUnityPluginAOS
    {
        public class Adbrix
        {
            public enum Currency { JP_JPY }
        }
    }
}

public static class IGAWorksManager
{
    // Each call as { method, args... }, in order.
    public static readonly List<object[]> Calls = new List<object[]>();

    public static void Purchase(string orderId, string productId, string productName, int price, int quantity, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency currency, string category)
    {
        Calls.Add(new object[] { nameof(Purchase), orderId, productId, productName, price, quantity, currency, category });
    }
}
