// Stand-in for the OUYA store SDK (billing and sign-in are not rebuilt). It answers as the store
// does for a console that is not signed in and has bought nothing: the gamer UUID fails, every
// requested product is listed at no price, a purchase fails, and the receipt list is empty unless
// a test's own call has added a receipt.
using System.Collections.Generic;
using UnityEngine;

public static class OuyaSDK
{
    public interface IMenuButtonUpListener { void OuyaMenuButtonUp(); }
    public interface IMenuAppearingListener { void OuyaMenuAppearing(); }
    public interface IResumeListener { void OuyaOnResume(); }

    public interface IFetchGamerUUIDListener
    {
        void OuyaFetchGamerUUIDOnSuccess(string gamerUUID);
        void OuyaFetchGamerUUIDOnFailure(int errorCode, string errorMessage);
        void OuyaFetchGamerUUIDOnCancel();
    }

    public interface IGetProductsListener
    {
        void OuyaGetProductsOnSuccess(List<Product> products);
        void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
        void OuyaGetProductsOnCancel();
    }

    public interface IPurchaseListener
    {
        void OuyaPurchaseOnSuccess(Product product);
        void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
        void OuyaPurchaseOnCancel();
    }

    public interface IGetReceiptsListener
    {
        void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
        void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
        void OuyaGetReceiptsOnCancel();
    }

    public class Purchasable
    {
        public readonly string productId;

        public Purchasable(string productId)
        {
            this.productId = productId;
        }

        public static implicit operator Purchasable(string rhs)
        {
            return new Purchasable(rhs);
        }
    }

    public class Product
    {
        private readonly string _identifier;

        public Product(string identifier)
        {
            _identifier = identifier;
        }

        public string getIdentifier() { return _identifier; }
        /// <summary>
        /// The name is the identifier here, where the store gives each product a display name of
        /// its own.
        /// </summary>
        public string getName() { return _identifier; }
        public int getPriceInCents() { return 0; }
    }

    public class Receipt
    {
        private readonly string _identifier;

        public Receipt(string identifier)
        {
            _identifier = identifier;
        }

        public string getIdentifier() { return _identifier; }
    }

    private const int NotSignedIn = 2001;
    private const string NotSignedInMessage = "not signed in to the store";

    private static readonly List<IFetchGamerUUIDListener> fetchGamerUUIDListeners = new List<IFetchGamerUUIDListener>();
    private static readonly List<IGetProductsListener> getProductsListeners = new List<IGetProductsListener>();
    private static readonly List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
    private static readonly List<IGetReceiptsListener> getReceiptsListeners = new List<IGetReceiptsListener>();
    private static readonly List<Receipt> receipts = new List<Receipt>();

    /// <summary>For tests only: the store will list a receipt for this product.</summary>
    public static void AddTestReceipt(string identifier)
    {
        receipts.Add(new Receipt(identifier));
    }

    /// <summary>For tests only: the store lists no receipt again.</summary>
    public static void ClearTestReceipts()
    {
        receipts.Clear();
    }

    public static void fetchGamerUUID()
    {
        foreach (IFetchGamerUUIDListener listener in fetchGamerUUIDListeners.ToArray())
        {
            listener.OuyaFetchGamerUUIDOnFailure(NotSignedIn, NotSignedInMessage);
        }
    }

    public static void requestProductList(List<Purchasable> purchasables)
    {
        List<Product> products = purchasables.ConvertAll(p => new Product(p.productId));
        foreach (IGetProductsListener listener in getProductsListeners.ToArray())
        {
            listener.OuyaGetProductsOnSuccess(products);
        }
    }

    public static void requestPurchase(Purchasable purchasable)
    {
        foreach (IPurchaseListener listener in purchaseListeners.ToArray())
        {
            listener.OuyaPurchaseOnFailure(NotSignedIn, NotSignedInMessage);
        }
    }

    public static void requestReceiptList()
    {
        foreach (IGetReceiptsListener listener in getReceiptsListeners.ToArray())
        {
            listener.OuyaGetReceiptsOnSuccess(new List<Receipt>(receipts));
        }
    }

    // Menu and resume events come from the console's system menu, which is not here: the listeners
    // are kept and never called.
    private static readonly List<object> systemListeners = new List<object>();

    public static void registerMenuButtonUpListener(IMenuButtonUpListener listener) { systemListeners.Add(listener); }
    public static void unregisterMenuButtonUpListener(IMenuButtonUpListener listener) { systemListeners.Remove(listener); }
    public static void registerMenuAppearingListener(IMenuAppearingListener listener) { systemListeners.Add(listener); }
    public static void unregisterMenuAppearingListener(IMenuAppearingListener listener) { systemListeners.Remove(listener); }
    public static void registerFetchGamerUUIDListener(IFetchGamerUUIDListener listener) { fetchGamerUUIDListeners.Add(listener); }
    public static void unregisterFetchGamerUUIDListener(IFetchGamerUUIDListener listener) { fetchGamerUUIDListeners.Remove(listener); }
    public static void registerGetProductsListener(IGetProductsListener listener) { getProductsListeners.Add(listener); }
    public static void unregisterGetProductsListener(IGetProductsListener listener) { getProductsListeners.Remove(listener); }
    public static void registerPurchaseListener(IPurchaseListener listener) { purchaseListeners.Add(listener); }
    public static void unregisterPurchaseListener(IPurchaseListener listener) { purchaseListeners.Remove(listener); }
    public static void registerGetReceiptsListener(IGetReceiptsListener listener) { getReceiptsListeners.Add(listener); }
    public static void unregisterGetReceiptsListener(IGetReceiptsListener listener) { getReceiptsListeners.Remove(listener); }
}

/// <summary>The scene object that holds the product identifiers the game sells.</summary>
public class OuyaGameObject : MonoBehaviour
{
    public string[] Purchasables;

    public static OuyaGameObject Singleton { get; private set; }

    private void Awake()
    {
        Singleton = this;
    }
}
