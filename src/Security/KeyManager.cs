using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace EasyBill.Security
{
    /// <summary>
    /// The device id and the cipher of the licence check. Cipher texts are written as hex digits
    /// so the user can copy them.
    /// </summary>
    public class KeyManager
    {
        /// <summary>
        /// A stable id of this machine: the address of its first network card, or its name where it
        /// has none.
        /// </summary>
        public static string GetDeviceID()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                string address = nic.GetPhysicalAddress().ToString();
                if (address.Length > 0 && address.Trim('0').Length > 0)
                    return address;
            }
            return Environment.MachineName.ToUpper();
        }

        private static Aes CreateCipher(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }

        public static string Encrypt(string text, string key)
        {
            using (Aes aes = CreateCipher(key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(all, 0);
                cipher.CopyTo(all, aes.IV.Length);
                return BitConverter.ToString(all).Replace("-", "");
            }
        }

        /// <summary>
        /// Returns "" for anything that is not a cipher text of this key.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            try
            {
                text = text.Trim();
                byte[] all = new byte[text.Length / 2];
                for (int i = 0; i < all.Length; i++)
                    all[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
                using (Aes aes = CreateCipher(key))
                {
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(all, iv, iv.Length);
                    aes.IV = iv;
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
