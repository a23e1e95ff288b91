/*
 * Wraps Triple DES around the galneTix.Sec calls, keeping only a 24-byte key and an IV in managed
 * arrays. The constructor fills Key and IV once, from a generated exportable TRIP_DES key, and
 * then drops its handles. EncryptValue and DecryptValue each open a fresh context, import the
 * stored Key, apply the stored IV and make one cipher call. No handle lives between calls, so a
 * change to Key or IV takes effect on the next call.
 */
using System;
using System.Security.Cryptography;
using System.Security;

namespace WOL.Security {
	/// <summary>
	/// TripleDES スキーム (FIPS PUB 46-1) を使用してデータの暗号化と復号を行います。
	/// </summary>
	public class TripleDESCryptoServiceProvider : TripleDES {
	
		byte[] iv, key;

		#region コンストラクタ

		/// <summary>
		/// Both handles start at IntPtr.Zero so that the finally block has a defined value to pass
		/// even if an earlier call throws. They are released in the reverse order of acquisition.
		/// </summary>
		public TripleDESCryptoServiceProvider() {
			IntPtr phProv = IntPtr.Zero;
			IntPtr phKey = IntPtr.Zero;
			try {
				phProv = galneTix.Sec.Context.AcquireContext("sYmContainer");
				phKey = galneTix.Sec.Key.GenKey(phProv, galneTix.Sec.Calg.TRIP_DES, galneTix.Sec.GenKeyParam.EXPORTABLE);
				Key = galneTix.Sec.Key.ExportSessionKey(phProv, phKey, 24, true);
				IV = galneTix.Sec.Key.GetIv(phKey);
			} finally {
				galneTix.Sec.Key.DestroyKey(phKey);
				galneTix.Sec.Context.ReleaseContext(phProv);
			}
		}

		#endregion

		#region プロパティ
		/// <summary>
		/// CSP が使用する初期化ベクトルを取得または設定します。
		/// </summary>
		/// <value>CSP で使用する初期化ベクトル。</value>
		public override byte[] IV {
			get {
				return this.iv;
			}
			set {
				this.iv = value;
			}
		}

		/// <summary>
		/// Key is copied on the way in and on the way out, so editing a supplied or returned array
		/// leaves the stored key unchanged. IV, by contrast, keeps and returns the caller's own
		/// array.
		/// </summary>
		public override byte[] Key {
			get {
				return (byte[])this.key.Clone();
			}
			set {
				this.key = (byte[])value.Clone();
			}
		}
		#endregion

		#region 公開メソッド
		/// <summary>
		/// 指定した暗号化サービスプロバイダ(CSP)を使用してデータを復号化します。
		/// </summary>
		/// <param name="cBuff">復号するデータ</param>
		/// <returns>復号化されたデータ</returns>
		public override byte[] DecryptValue(byte[] cBuff) {
			IntPtr phProv = IntPtr.Zero;
			IntPtr phKey = IntPtr.Zero;
			byte[] buffer;
			try {
				phProv = galneTix.Sec.Context.AcquireContext("sYmContainer");
				// Reading this.Key here goes through the getter, so the import receives a copy of
				// the stored key.
				phKey = galneTix.Sec.Key.ImportSessionKey(phProv, galneTix.Sec.Calg.TRIP_DES, this.Key, true);
				galneTix.Sec.Key.SetIv(phKey, this.IV);
				buffer = galneTix.Sec.Cipher.Decrypt(phKey, IntPtr.Zero, cBuff);
			} finally {
				galneTix.Sec.Key.DestroyKey(phKey);
				galneTix.Sec.Context.ReleaseContext(phProv);
			}
			return buffer;
		}

		/// <summary>
		/// データを暗号化します。
		/// </summary>
		/// <param name="pBuff">暗号化するデータ</param>
		/// <returns>暗号化されたデータ</returns>
		public override byte[] EncryptValue(byte[] pBuff) {
			IntPtr phProv = IntPtr.Zero;
			IntPtr phKey = IntPtr.Zero;
			byte[] buffer;
			try {
				phProv = galneTix.Sec.Context.AcquireContext("sYmContainer");
				phKey = galneTix.Sec.Key.ImportSessionKey(phProv, galneTix.Sec.Calg.TRIP_DES, this.Key, true);
				galneTix.Sec.Key.SetIv(phKey, this.IV);
				buffer = galneTix.Sec.Cipher.Encrypt(phKey, IntPtr.Zero, pBuff);
			} finally {
				galneTix.Sec.Key.DestroyKey(phKey);
				galneTix.Sec.Context.ReleaseContext(phProv);
			}
			return buffer;
		}
		#endregion
	}
}
