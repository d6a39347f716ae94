// Stand-in for the CF.Purchase4 billing library (IPurchase, CF.Purchase4.Android.Consumable.ProductBuyer): no store here, so a purchase is
// answered unpaid (the failure callback) unless a test itself sets ProductBuyer.StandInPaid; the answer comes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CF.Purchase4
{
    public interface IPurchase
    {
    }
}

namespace CF.Purchase4.Android.Consumable
{
    public class ProductBuyer : IPurchase
    {
        // Only a test's own call sets this; the store stand-in is unpaid otherwise.
        public static bool StandInPaid;
        // Each request as { userId, productId, paid }, in order.
        public static readonly List<object[]> Requests = new List<object[]>();

        readonly string userId;
        readonly string productId;
        readonly Action<IPurchase> success;
        readonly Action<IPurchase> failure;
        Product product;

        public ProductBuyer(string userId, string productId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            this.userId = userId;
            this.productId = productId;
            this.success = success;
            this.failure = failure;
            var go = new GameObject("ProductBuyer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<Answer>().buyer = this;
        }

        public Product GetProduct(string id) => product != null && product.id == id ? product : null;

        void Finish()
        {
            bool paid = StandInPaid;
            Requests.Add(new object[] { userId, productId, paid });
            if (!paid)
            {
                failure?.Invoke(this);
                return;
            }
            product = new Product(productId, "standin." + productId + "." + userId + "." + Requests.Count, new ProductMetadata(0m, "JPY"));
            success?.Invoke(this);
        }

        class Answer : MonoBehaviour
        {
            internal ProductBuyer buyer;

            void Update()
            {
                Destroy(gameObject);
                var b = buyer;
                buyer = null;
                b?.Finish();
            }
        }
    }
}
