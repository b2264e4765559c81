/*
 * Contract for a store backend: it is handed a callbacks handler and two product id lists, then
 * buys, restores and resumes.
 */
using System.Collections.Generic;
using UnityEngine;

public interface InAppImplementation
{
  void SetCallbacksHandler(InAppsCallbacksHandler callbacksHandler);
  void Init(List<string> productIds, List<string> permanentProductIds);
  void PurchaseProduct(string productId);
  void OnApplicationResumed();
  void PurchaseFreeCoins();
  void RestorePurchases();
}
