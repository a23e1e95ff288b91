/*
 * Implements DES by delegating to an external security library through native handles. The
 * constructor generates an exportable DES key in a named key container, keeps the exported 8-byte
 * key and its IV, and then releases the handles. Each encrypt or decrypt call reopens the
 * container, imports the stored key, applies the stored IV and runs the cipher, so no native
 * handle outlives a call.
 */
using System;

namespace WOL.Security
{
    public class DESCryptoServiceProvider : DES
    {
        byte[] iv;
        byte[] key;

        public DESCryptoServiceProvider () 
        {
            // use .NETCF Security Library instead of UnsafeNativeMethods
            IntPtr pCxt = IntPtr.Zero;
            IntPtr pKey = IntPtr.Zero;

            try
            {
                pCxt = galneTix.Sec.Context.AcquireContext ("sYmContainer");
                pKey = galneTix.Sec.Key.GenKey (pCxt, galneTix.Sec.Calg.DES, 
                                       galneTix.Sec.GenKeyParam.EXPORTABLE);
                Key = galneTix.Sec.Key.ExportSessionKey (pCxt, pKey, 8, true);
                IV = galneTix.Sec.Key.GetIv (pKey);
            }
            finally
            {
                // free any handles 
                galneTix.Sec.Key.DestroyKey (pKey);
                // Handles are freed in finally, so a failure while generating or exporting does
                // not leak the context or key.
                galneTix.Sec.Context.ReleaseContext (pCxt);
            }
        }

        public override byte[] IV
        {
            get { return iv; }
            set { iv = value; }
        }

        public override byte[] Key
        {
            // Key is cloned on both get and set, so callers never share the stored array; IV is
            // kept and returned as the same array.
            get { return (byte []) key.Clone (); }
            set { key = (byte []) value.Clone (); }
        }

        public override byte[] DecryptValue(byte[] cBuff)
        {
            // use .NETCF Security Library instead of UnsafeNativeMethods
            IntPtr pCxt = IntPtr.Zero; 
            IntPtr pSymK = IntPtr.Zero; 
            byte[] result;

            try 
            {
                pCxt = galneTix.Sec.Context.AcquireContext ("sYmContainer");
                // The key is imported fresh on every call, so changes to Key or IV take effect on
                // the next operation.
                pSymK = galneTix.Sec.Key.ImportSessionKey (pCxt, galneTix.Sec.Calg.DES, Key, true);
                galneTix.Sec.Key.SetIv (pSymK, IV);
                result = galneTix.Sec.Cipher.Decrypt (pSymK, IntPtr.Zero, cBuff);
            }
            finally
            {
                // free any handles 
                galneTix.Sec.Key.DestroyKey (pSymK);
                galneTix.Sec.Context.ReleaseContext (pCxt);
            }
 
            return result;
        }

        public override byte[] EncryptValue(byte[] pBuff)
        {
            // use .NETCF Security Library instead of UnsafeNativeMethods
            IntPtr pCxt = IntPtr.Zero; 
            IntPtr pSymK = IntPtr.Zero; 
            byte[] result;

            try 
            {
                pCxt = galneTix.Sec.Context.AcquireContext ("sYmContainer");
                pSymK = galneTix.Sec.Key.ImportSessionKey (pCxt, galneTix.Sec.Calg.DES, Key, true);
                galneTix.Sec.Key.SetIv (pSymK, IV);
                result = galneTix.Sec.Cipher.Encrypt (pSymK, IntPtr.Zero, pBuff);
            }
            finally
            {
                // free any handles
                galneTix.Sec.Key.DestroyKey (pSymK);
                galneTix.Sec.Context.ReleaseContext (pCxt);
            }

            return result;
        }
    }
}
