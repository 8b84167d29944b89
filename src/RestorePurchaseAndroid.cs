/*
 * Keeps a restore-purchases button only on iPhone and macOS players, wired to
 * VoodooSauce.RestorePurchases. On any other platform the object destroys itself in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestorePurchaseAndroid : MonoBehaviour {

    [SerializeField] Button button;

	void Start () {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
        {
            Destroy(gameObject);
        }
        else
        {
            button.onClick.AddListener(VoodooSauce.RestorePurchases);
        }
	}

}
