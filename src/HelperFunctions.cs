/*
 * Reports whether any product in the purchase manager's list has been bought; an empty list gives
 * false.
 */
using UnityEngine;
using System.Collections.Generic;

public static class HelperFunctions
{
    public static bool IsAnythingBought()
    {
		List<UM_InAppProduct> products = UM_InAppPurchaseManager.instance.InAppProducts;
        
		for (int i = 0; i < products.Count; i++)
		{
			if (UM_InAppPurchaseManager.instance.IsProductPurchased(products[i]))
				return true;
		}
        return false;
    }
}
