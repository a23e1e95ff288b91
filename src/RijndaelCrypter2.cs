using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WOL
{
    /// <summary>
    /// Encrypts text with Rijndael under a key derived from a password. The encrypted text is
    /// Base64, so it holds no spaces or line breaks.
    /// </summary>
    public class RijndaelCrypter2
    {
        private static readonly byte[] SALT = Encoding.ASCII.GetBytes("WOLT.RijndaelCrypter2");
        private readonly byte[] _Key;
        private readonly byte[] _IV;

        public RijndaelCrypter2(String password)
        {
            Rfc2898DeriveBytes db = new Rfc2898DeriveBytes(password, SALT, 1000);
            _Key = db.GetBytes(32);
            _IV = db.GetBytes(16);
        }

        public String Encrypt(String text)
        {
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), true));
        }

        /// <summary>
        /// Throws on text that was encrypted under another password: its padding or its UTF-8 does
        /// not come out right.
        /// </summary>
        public String Decrypt(String text)
        {
            return new UTF8Encoding(false, true).GetString(Transform(Convert.FromBase64String(text), false));
        }

        private byte[] Transform(byte[] data, bool encrypt)
        {
            using (Rijndael r = Rijndael.Create())
            using (ICryptoTransform t = encrypt ? r.CreateEncryptor(_Key, _IV) : r.CreateDecryptor(_Key, _IV))
            using (MemoryStream m = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(m, t, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return m.ToArray();
            }
        }
    }
}
