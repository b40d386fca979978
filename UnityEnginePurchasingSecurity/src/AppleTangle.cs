using System;

namespace UnityEngine.Purchasing.Security {
    /// <summary>
    /// Holds the verification data for Apple receipt checks. The fields are private and static, so
    /// Data() is the only way to read them.
    /// </summary>
    public class AppleTangle
    {
        /// <summary>
        /// This data represents the obfuscated secret.
        /// </summary>
        private static byte[] data = Convert.FromBase64String("UExBQ0VIT0xERVI=");
        /// <summary>
        /// This array tells us the order of each byte.
        /// </summary>
        private static int[] order = new int[]{20, 33, 22, 39, 8, 37, 46, 34, 44, 32, 44, 50, 53, 39, 40, 46, 57, 47, 23, 37, 42, 37, 22, 59, 45, 37, 57, 43, 52, 43, 59, 50, 39, 39, 43, 43, 45, 54, 58, 58, 46, 43, 43, 50, 50, 58, 47, 57, 54, 52, 59, 55, 53, 57, 58, 58, 57, 57, 58, 59, 60};
        /// <summary>
        /// This secret key is needed to deobfuscate the secret.
        /// </summary>
        private static int key = 170;
        /// <summary>
        /// Deobfuscates the data using the order and key.
        /// </summary>
        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
