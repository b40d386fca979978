using System;

namespace UnityEngine.Purchasing.Security {
    /// <summary>
    /// Holds the verification data for Google Play receipt checks, readable only through Data().
    /// </summary>
    public class GooglePlayTangle
    {
        /// <summary>
        /// This data represents the obfuscated secret.
        /// </summary>
        private static byte[] data = Convert.FromBase64String("UExBQ0VIT0xERVI=");
        /// <summary>
        /// This array tells us the order of each byte.
        /// </summary>
        private static int[] order = new int[]{11,2,7,13,4,11,6,8,8,12,10,11,13,13,14};
        /// <summary>
        /// This secret key is needed to deobfuscate the secret.
        /// </summary>
        private static int key = 129;
        /// <summary>
        /// Deobfuscates the data using the order and key.
        /// </summary>
        public static byte[] Data() {
            // Restores the data on every call from the three fields, which must stay matched.
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
