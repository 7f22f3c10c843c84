// Stand-in for the phone's app store (billing). It answers unpaid: nothing is owned and every
// purchase comes back not paid, unless a test's own call to Grant says otherwise.
using System;
using System.Collections.Generic;

namespace Stubs
{
    public static class AppStore
    {
        private static readonly HashSet<string> s_granted = new HashSet<string>();

        /// <summary>
        /// For tests only: the store then owns this product and a purchase of it is paid.
        /// </summary>
        public static void Grant(string productCode)
        {
            s_granted.Add(productCode);
        }

        public static void Reset()
        {
            s_granted.Clear();
        }

        public static bool IsOwned(string productCode)
        {
            return productCode != null && s_granted.Contains(productCode);
        }

        public static bool Purchase(string productCode)
        {
            bool paid = IsOwned(productCode);
            Console.WriteLine("store: purchase " + productCode + (paid ? " paid" : " not paid"));
            return paid;
        }
    }
}
