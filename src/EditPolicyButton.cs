/*
 * Removes its object where GDPR does not apply; otherwise Show opens the GDPR settings screen.
 */
using UnityEngine;
using Voodoo.Sauce.Internal.GDPR;

public class EditPolicyButton : MonoBehaviour
{
	private void Start()
	{
		if (!VoodooGDPR.IsGdprApplicable())
		{
			Destroy(gameObject);
		}
	}

	public void Show()
	{
		VoodooSauce.ShowGDPRSettings(null);
	}
}
