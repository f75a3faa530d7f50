// Stand-in for the store billing service (not a real store): answers unpaid unless a test marked the product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public static class StoreService
    {
        private static readonly List<string> paid = new List<string>();

        static StoreService()
        {
            EngineLoop.Resetting += () => paid.Clear();
        }

        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool ok = paid.Contains(productId);
            Debug.Log("StoreService.Purchase: " + productId + " -> " + (ok ? "paid" : "unpaid"));
            onResult?.Invoke(productId, ok);
        }

        public static void Restore(Action<string[]> onRestored)
        {
            Debug.Log("StoreService.Restore: " + string.Join(",", paid));
            onRestored?.Invoke(paid.ToArray());
        }

        // Test-only: makes Purchase answer paid and Restore return the id.
        public static void MarkPaid(string productId)
        {
            Debug.Log("StoreService.MarkPaid: " + productId);
            if (!paid.Contains(productId))
            {
                paid.Add(productId);
            }
        }
    }
}
