// Stand-in for Unity IAP: the store here answers every purchase unpaid, so no purchase
// completes. A Product can only be made by a caller (a test) that hands it to the game.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(string id) { definition = new ProductDefinition(id); }
    }

    /// <summary>A store button: a tap asks the store, which answers unpaid.</summary>
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();

        public void Purchase() => Debug.Log($"Purchase failed: {productId}: the store answered unpaid");
    }
}
