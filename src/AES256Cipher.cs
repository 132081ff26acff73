using System;
using System.Text;
using System.Security.Cryptography;

public class AES256Cipher
{
    //--------------------------------------------------------------------------
    /** AES-256 (CBC, PKCS7) with the 32-character key; the IV is the key's first 16 bytes. */
    public static string AES_encrypt(string Input, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] plain = Encoding.UTF8.GetBytes(Input);
            return Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7));
        }
    }

    //--------------------------------------------------------------------------
    public static string AES_decrypt(string Input, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] cipher = Convert.FromBase64String(Input);
            return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, aes.IV, PaddingMode.PKCS7));
        }
    }

    //--------------------------------------------------------------------------
    private static Aes CreateAes(string key)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        Aes aes = Aes.Create();
        aes.Key = keyBytes;
        aes.IV = new ArraySegment<byte>(keyBytes, 0, 16).ToArray();
        return aes;
    }
}
