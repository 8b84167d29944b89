// Stands in for VoodooSauce's purchase callback interface, implemented by the game.
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
    void OnPurchaseInitiated();
    void OnRestorePurchasesBegin();
    void OnRestorePurchasesEnd();
}
