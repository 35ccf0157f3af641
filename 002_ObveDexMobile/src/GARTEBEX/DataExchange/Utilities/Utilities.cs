using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Brimeto.Contracts;

namespace GARTEBEX.DataExchange.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// Hashed with MD5 to derive the cipher key. Changing it makes anything encrypted earlier
        /// impossible to decrypt.
        /// </summary>
        private const string _128bitKey = "<ENCRYPTION_KEY_PLACEHOLDER>";

        /// <summary>
        /// Encrypt the specified string, using the built-in mechanisms on the device
        /// </summary>
        /// <param name="source">The incoming string.</param>
        /// <returns>A string encrypted into a byte array.</returns>
        public static byte[] Encrypt(string source)
        {
            // A null source throws from Encoding.GetBytes. An empty source still encrypts to one
            // 8-byte padding block.
            return Encrypt(Encoding.UTF8.GetBytes(source));
        } 

        /// <summary>
        /// Encrypt the specified byte array, using the built-in mechanisms on the device
        /// </summary>
        /// <param name="sourceData">The incoming data.</param>
        /// <returns>Encrypted data.</returns>
        public static byte[] Encrypt(byte[] sourceData)
        {
            using (var tdes = new TripleDESCryptoServiceProvider())
            using (var md5 = new MD5CryptoServiceProvider())
            {
                // MD5 yields 16 bytes, which is a valid two-key TripleDES size. Decrypt must
                // derive the key and set the mode exactly the same way.
                var keyBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(_128bitKey));
                tdes.Key = keyBytes;
                tdes.Mode = CipherMode.ECB;

                // With the default PKCS7 padding, the output length is the input rounded up to the
                // next multiple of 8: 5 bytes give 8, and 8 give 16.
                return tdes.CreateEncryptor().TransformFinalBlock(sourceData, 0, sourceData.Length);
            }
        } 

        /// <summary>
        /// Decrypt the provided, expecting a string of chars.
        /// </summary>
        /// <param name="encodedData">The incoming string encoded data.</param>
        /// <returns>The decrypted string.</returns>
        public static string Decrypt(byte[] encodedData)
        {
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())            
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                var keyBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(_128bitKey));
                tdes.Key = keyBytes;
                tdes.Mode = CipherMode.ECB;

                // Throws CryptographicException on bad padding, such as input not produced by
                // Encrypt or not a multiple of 8 bytes.
                byte[] res = tdes.CreateDecryptor().TransformFinalBlock(encodedData, 0, encodedData.Length);
                return Encoding.UTF8.GetString(res, 0, res.Length);
            }
        }

        /// <summary>
        /// Try to parse the string value passed in.
        /// </summary>
        /// <param name="value">The incoming string value.</param>
        /// <param name="result">The outgoing result (converted or 0).</param>
        public static bool TryParse(string value, out int result)
        {
            // result stays 0 for null, badly formatted or overflowing input, so callers can ignore
            // the return value and use 0 as a default.
            result = 0;

            try
            {
                result = int.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Try to parse the string value passed in.
        /// </summary>
        /// <param name="value">The incoming string value.</param>
        /// <param name="result">The outgoing result (converted or 0).</param>
        public static bool TryParse(string value, out long result)
        {
            result = 0;

            try
            {
                result = long.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Try to parse the string value passed in.
        /// </summary>
        /// <param name="value">The incoming string value.</param>
        /// <param name="result">The outgoing result (converted or 0).</param>
        public static bool TryParse(string value, out double result)
        {
            result = 0;

            try
            {
                // Parsed in the current culture, so the meaning of "1,5" depends on the locale.
                result = double.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Try to parse the string value passed in.
        /// </summary>
        /// <param name="value">The incoming string value.</param>
        /// <param name="result">The outgoing result (converted or 0).</param>
        public static bool TryParse(string value, out DateTime result)
        {
            // Failure leaves DateTime.MinValue, not a zero-like date.
            result = DateTime.MinValue;

            try
            {
                result = DateTime.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetMD5AsBase64(string filePath)
        {
            // Empty on any failure, such as a missing or locked file, after logging. Success gives
            // 24 Base64 characters for the 16-byte hash.
            string md5Hash = string.Empty;
            try
            {
                using (var md5 = MD5.Create())
                using (var filestream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    md5Hash = Convert.ToBase64String(md5.ComputeHash((filestream)));
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
            }
            return md5Hash;
        }
    }
}
