/*
 * Sets up Unity IAP with six consumable gold packs and one non-consumable "remove_ads" product,
 * then acts as the store's callback listener. Construction starts initialisation, and
 * OnInitialized later supplies the controller that OnPurchaseClicked uses to begin a purchase.
 * When the store reports a purchase, ProcessPurchase credits the matching reward to User and saves
 * the user both locally and to the cloud.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreListener : IStoreListener
{
    IStoreController controller;
    IExtensionProvider extensions;

    //Create the products
    public StoreListener ( )
    {
        // The builder collects product ids and types that Initialize registers with the store, so
        // ids here must match those in ProcessPurchase.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance ( StandardPurchasingModule.Instance ( ) );

        //Crete the consumible purchasing
        builder.AddProduct ( "gold_10", ProductType.Consumable );
        builder.AddProduct ( "gold_50", ProductType.Consumable );
        builder.AddProduct ( "gold_100", ProductType.Consumable );
        builder.AddProduct ( "gold_150", ProductType.Consumable );
        builder.AddProduct ( "gold_250", ProductType.Consumable );
        builder.AddProduct ( "gold_500", ProductType.Consumable );
        builder.AddProduct ( "remove_ads", ProductType.NonConsumable );

        // Initialisation is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed on this instance.
        UnityPurchasing.Initialize ( this, builder );
    }

    public void OnInitialized ( IStoreController controller, IExtensionProvider extensions )
    {
        // Kept so purchases can be started later; it stays null until this callback runs.
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed ( InitializationFailureReason error )
    {
    }

    /// <summary>
    /// Maps the product id to a reward, for example "gold_150" adds 150 to User.Gold; an id not
    /// listed leaves User unchanged but is still saved and completed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase ( PurchaseEventArgs e )
    {
        switch ( e.purchasedProduct.definition.id )
        {
            case "gold_10":
                User.Gold += 10;
                break;
            case "gold_50":
                User.Gold += 50;
                break;
            case "gold_100":
                User.Gold += 100;
                break;
            case "gold_150":
                User.Gold += 150;
                break;
            case "gold_250":
                User.Gold += 250;
                break;
            case "gold_500":
                User.Gold += 500;
                break;
            case "remove_ads":
                User.RemoveAds = true;
                break;
        }
        Storage.SaveUser ( );
        Cloud.SaveUser ( );
        // Complete tells Unity IAP the purchase is fully handled, so it is not delivered to this
        // method again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed ( Product i, PurchaseFailureReason p )
    {
    }

    public void OnPurchaseClicked ( string productId )
    {
        // Needs OnInitialized to have run first, since controller is only assigned there.
        controller.InitiatePurchase ( productId );
    }
}
