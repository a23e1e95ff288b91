// Replacement for the phone's CryptoAPI wrapper (galneTix.Sec): the classes that
// WOL.Security and Rand call, done with System.Security.Cryptography. An IntPtr handle stands
// for the object behind it (a GCHandle each); IntPtr.Zero is no handle.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace galneTix.Sec
{
    /// <summary>
    /// Context and key calls hand out IntPtr handles made from GCHandles around a random number
    /// generator or a DES or Triple DES algorithm in CBC mode with PKCS7 padding. Handles.Get turns
    /// a handle back into its object and throws on zero or on an object of another type.
    /// Handles.Free releases the handle and disposes the object. Cipher streams data through the
    /// key's encryptor or decryptor. Crypto fills the first length bytes of a buffer with random
    /// bytes and returns false when the buffer is null or too short.
    /// </summary>
    public enum ErrCode
    {
        SUCCESS = 0
    }

    public enum ProvType
    {
        RSA_FULL = 1
    }

    public enum Calg
    {
        DES,
        TRIP_DES
    }

    public enum GenKeyParam
    {
        EXPORTABLE = 1
    }

    public static class Error
    {
        /// <summary>
        /// Throws when the call failed.
        /// </summary>
        public static ErrCode HandleRetVal(bool result)
        {
            if (!result) throw new CryptographicException("The cryptographic call failed.");
            return ErrCode.SUCCESS;
        }
    }

    public static class Context
    {
        public static IntPtr AcquireContext(string container)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(new RNGCryptoServiceProvider()));
        }

        public static IntPtr AcquireContext(ProvType type)
        {
            return AcquireContext(type.ToString());
        }

        public static void ReleaseContext(IntPtr context)
        {
            Handles.Free(context);
        }
    }

    public static class Key
    {
        public static IntPtr GenKey(IntPtr context, Calg calg, GenKeyParam param)
        {
            Handles.Get<RNGCryptoServiceProvider>(context);
            SymmetricAlgorithm alg = Create(calg);
            alg.GenerateKey();
            alg.GenerateIV();
            return GCHandle.ToIntPtr(GCHandle.Alloc(alg));
        }

        public static byte[] ExportSessionKey(IntPtr context, IntPtr key, int length, bool plain)
        {
            byte[] k = Handles.Get<SymmetricAlgorithm>(key).Key;
            Error.HandleRetVal(k.Length == length);
            return k;
        }

        public static IntPtr ImportSessionKey(IntPtr context, Calg calg, byte[] key, bool plain)
        {
            Handles.Get<RNGCryptoServiceProvider>(context);
            SymmetricAlgorithm alg = Create(calg);
            alg.Key = key;
            return GCHandle.ToIntPtr(GCHandle.Alloc(alg));
        }

        public static byte[] GetIv(IntPtr key)
        {
            return Handles.Get<SymmetricAlgorithm>(key).IV;
        }

        public static void SetIv(IntPtr key, byte[] iv)
        {
            Handles.Get<SymmetricAlgorithm>(key).IV = iv;
        }

        public static void DestroyKey(IntPtr key)
        {
            Handles.Free(key);
        }

        private static SymmetricAlgorithm Create(Calg calg)
        {
            SymmetricAlgorithm alg = calg == Calg.DES ? (SymmetricAlgorithm)DES.Create() : TripleDES.Create();
            alg.Mode = CipherMode.CBC;
            alg.Padding = PaddingMode.PKCS7;
            return alg;
        }
    }

    public static class Cipher
    {
        public static byte[] Encrypt(IntPtr key, IntPtr hash, byte[] data)
        {
            SymmetricAlgorithm alg = Handles.Get<SymmetricAlgorithm>(key);
            return Transform(alg.CreateEncryptor(), data);
        }

        public static byte[] Decrypt(IntPtr key, IntPtr hash, byte[] data)
        {
            SymmetricAlgorithm alg = Handles.Get<SymmetricAlgorithm>(key);
            return Transform(alg.CreateDecryptor(), data);
        }

        private static byte[] Transform(ICryptoTransform t, byte[] data)
        {
            using (t)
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

    public static class Crypto
    {
        public static bool CeGenRandom(int length, byte[] buffer)
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                return Fill(rng, length, buffer);
            }
        }

        public static bool CryptGenRandom(IntPtr context, int length, byte[] buffer)
        {
            return Fill(Handles.Get<RNGCryptoServiceProvider>(context), length, buffer);
        }

        private static bool Fill(RNGCryptoServiceProvider rng, int length, byte[] buffer)
        {
            if (buffer == null || length > buffer.Length) return false;
            byte[] bytes = new byte[length];
            rng.GetBytes(bytes);
            Array.Copy(bytes, buffer, length);
            return true;
        }
    }

    internal static class Handles
    {
        internal static T Get<T>(IntPtr handle) where T : class
        {
            T obj = handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(handle).Target as T;
            if (obj == null) throw new CryptographicException("Invalid handle.");
            return obj;
        }

        internal static void Free(IntPtr handle)
        {
            if (handle == IntPtr.Zero) return;
            GCHandle h = GCHandle.FromIntPtr(handle);
            IDisposable d = h.Target as IDisposable;
            h.Free();
            if (d != null) d.Dispose();
        }
    }
}
