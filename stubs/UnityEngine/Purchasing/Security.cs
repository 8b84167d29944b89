// Stands in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): no key data, every receipt refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt { }

    public class IAPSecurityException : Exception { }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) { throw new IAPSecurityException(); }
    }

    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }

    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
