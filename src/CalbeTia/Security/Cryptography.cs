/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using PKCS7 padding and 256-bit key
 * and block sizes. Both directions derive the key and IV from the password and salt through PBKDF2
 * (Rfc2898DeriveBytes), so decryption only recovers the data when given the same pair used to
 * encrypt it. Decrypt returns null when the cipher throws a CryptographicException, which a wrong
 * password or corrupted data usually causes through bad padding. Encrypt does not catch.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


namespace CalbeTia.Security
{
    public class Cryptography
    {

        public static byte[] Encrypt(byte[] bytes, string password, string salt)
        {
            byte[] resultBytes;
            RijndaelManaged rm = new RijndaelManaged();

            rm.Padding = PaddingMode.PKCS7;
            rm.Mode = CipherMode.CBC;
            rm.KeySize = 256;
            rm.BlockSize = 256;

            byte[] key, iv;
            GenerateKeyFromPassword(password, salt, rm.KeySize, rm.BlockSize, out key, out iv);
            rm.Key = key;
            rm.IV = iv;

            // Create a encCryptor to perform the stream transform. 
            using (ICryptoTransform encCryptor = rm.CreateEncryptor(key, iv))
            {
                // PKCS7 pads to the next multiple of 32 bytes and adds a full block when the input
                // is already aligned: 40 bytes give 64, and 32 bytes also give 64.
                resultBytes = encCryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
            return resultBytes;
        }

        public static byte[] Decrypt(byte[] bytes, string password, string salt)
        {
            byte[] resultBytes;
            RijndaelManaged rm = new RijndaelManaged();

            rm.Padding = PaddingMode.PKCS7;
            rm.Mode = CipherMode.CBC;
            rm.KeySize = 256;
            rm.BlockSize = 256;

            byte[] key, iv;
            GenerateKeyFromPassword(password, salt, rm.KeySize, rm.BlockSize, out key, out iv);
            rm.Key = key;
            rm.IV = iv;

            // Create a decCryptor to perform the stream transform. 
            using (ICryptoTransform decCryptor = rm.CreateDecryptor())
            {
                try
                {
                    resultBytes = decCryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                }
                catch (CryptographicException e)
                {
                    DebugUtil.Log("fail decrypt " + e, string.Empty);
                    resultBytes = null;
                }
            }
            return resultBytes;
        }

        private static void GenerateKeyFromPassword(
            string password,
            string salt,
            int keySize, int blockSize,
            out byte[] key, out byte[] iv)
        {
            byte[] saltBytes = Encoding.UTF8.GetBytes(salt);
            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, saltBytes);
            // Key and IV are consecutive slices of one derived stream: the first 32 bytes form the
            // key and the next 32 the IV.
            key = rfc2898DeriveBytes.GetBytes(keySize / 8);
            iv = rfc2898DeriveBytes.GetBytes(blockSize / 8);
        }
    }
}
