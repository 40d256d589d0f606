/*
 * Encrypts strings with password-based AES-128 in CBC mode and decrypts them back, with optional
 * Deflate compression of the text. Each encryption derives a key from the password and a fresh
 * random salt. The output starts with that 16-byte salt and the 16-byte IV, so decryption can
 * rebuild the same key. Overloads that omit settings default to UTF-8. Without a compression flag,
 * encryption keeps the shorter result, and decryption tries decompressing before reading the data
 * raw. Hex helpers convert between the byte output and the hex strings that the string-input
 * decrypt overloads take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;

namespace SyvoFen.Data
{
	public class Crypt
	{
		/// <summary>
		/// Gives uppercase hex with no separators, e.g. {0x0A, 0xBC} becomes "0ABC", which
		/// Hex2ByteArray reads back.
		/// </summary>
		public static string ByteArray2Hex(byte[] binary)
		{
			return BitConverter.ToString(binary).Replace("-", "");
		}

		public static byte[] EncryptString(string Str, string Password)
		{
			return EncryptString(Str, Password, Encoding.UTF8);
		}

		public static byte[] EncryptString(string Str, string Password, bool DoCompress)
		{
			return EncryptString(Str, Password, Encoding.UTF8, DoCompress);
		}

		/// <summary>
		/// Encrypts twice and keeps the smaller output; when both are the same length, the
		/// compressed one is returned. The flagless DecryptString overload reads either form.
		/// </summary>
		public static byte[] EncryptString(string Str, string Password, Encoding Enc)
		{
			byte[] Ret1 = EncryptString(Str, Password, Enc, false);
			byte[] Ret2 = EncryptString(Str, Password, Enc, true);
			return Ret1.Length < Ret2.Length ? Ret1 : Ret2;
		}

		public static byte[] EncryptString(string Str, string Password, Encoding Enc, bool DoCompress)
		{
			int ReadLen;
			byte[] Ret = null;
			byte[] buf = new byte[4096];
			using (MemoryStream OutputStream = new MemoryStream())
			{
				using (RijndaelManaged crypto = new RijndaelManaged())
				{
					crypto.BlockSize = 128; //AES
					crypto.KeySize = 128;
					crypto.Mode = CipherMode.CBC;
					crypto.Padding = PaddingMode.PKCS7;

					// The constructor picks 16 random salt bytes, so the same text and password
					// give different output on each call.
					Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(Password, 16, GetIterations(Password));

					//暗号有効化にSaltを使って乱数ベースの暗号化を行う
					byte[] salt = rdb.Salt;
					byte[] key = rdb.GetBytes(16);
					crypto.Key = key;
					crypto.GenerateIV();

					ICryptoTransform encryptor = crypto.CreateEncryptor(crypto.Key, crypto.IV);
					// The output layout is salt (16 bytes), IV (16 bytes), then ciphertext. Salt
					// and IV go straight to OutputStream before any data reaches the CryptoStream,
					// so they come first.
					using(CryptoStream cs = new CryptoStream(OutputStream, encryptor, CryptoStreamMode.Write))
					{
						OutputStream.Write(salt, 0, salt.Length);
						OutputStream.Write(crypto.IV, 0, crypto.IV.Length);
						using (MemoryStream InputStream = new MemoryStream(Enc.GetBytes(Str)))
						using (DeflateStream def = new DeflateStream(cs, CompressionMode.Compress))
						{
							while ((ReadLen = InputStream.Read(buf, 0, buf.Length)) > 0)
							{
								if (DoCompress)
								{
									def.Write(buf, 0, ReadLen);
								}
								else
								{
									cs.Write(buf, 0, ReadLen);
								}
							}
							// Deflate must close first so its last compressed bytes enter the
							// CryptoStream. The CryptoStream must then close before ToArray so the
							// final padded block is written.
							def.Close();
							cs.Close();
							Ret = OutputStream.ToArray();
						}
					}
				}
			}

			return Ret;
		}

		public static string DecryptString(string Str, string Password)
		{
			return DecryptString(Str, Password, Encoding.UTF8);
		}

		public static string DecryptString(string Str, string Password, bool DoDecompress)
		{
			return DecryptString(Str, Password, Encoding.UTF8, DoDecompress);
		}

		public static string DecryptString(string Str, string Password, Encoding Enc)
		{
			return DecryptString(Hex2ByteArray(Str), Password, Enc);
		}

		public static string DecryptString(string Str, string Password, Encoding Enc, bool DoDecompress)
		{
			return DecryptString(Hex2ByteArray(Str), Password, Enc, DoDecompress);
		}

		public static string DecryptString(byte[] Bytes, string Password)
		{
			return DecryptString(Bytes, Password, Encoding.UTF8);
		}

		public static string DecryptString(byte[] Bytes, string Password, bool DoDecompress)
		{
			return DecryptString(Bytes, Password, Encoding.UTF8, DoDecompress);
		}

		public static string DecryptString(byte[] bytes, string Password, Encoding Enc)
		{
			// 文字として正しく読めない復号結果は失敗とする
			Encoding Strict = Encoding.GetEncoding(Enc.CodePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
			// 圧縮されたデータは展開できるので、展開できればその結果を返し、できなければ展開せずに読む
			try { return DecryptString(bytes, Password, Strict, true); }
			catch
			{
				try { return DecryptString(bytes, Password, Strict, false); }
				catch { }
				// When both attempts fail, this rethrows the exception from the decompressing
				// attempt.
				throw;
			}
		}

		public static string DecryptString(byte[] bytes, string Password, Encoding Enc, bool DoDecompress)
		{
			int ReadLen;
			byte[] buf = new byte[4096];
			string Ret = "";
			using (MemoryStream OutputStram = new MemoryStream())
			{
				using (MemoryStream InputStream = new MemoryStream(bytes))
				using (RijndaelManaged crypto = new RijndaelManaged())
				{
					crypto.BlockSize = 128; //AES
					crypto.KeySize = 128;
					crypto.Mode = CipherMode.CBC;
					crypto.Padding = PaddingMode.PKCS7;

					// Reads the salt and IV back in the order EncryptString wrote them, leaving
					// the stream at the ciphertext. The key is derived with the same salt and
					// iteration count, so a wrong password gives a different key.
					byte[] Salt = new byte[16];
					InputStream.Read(Salt, 0, Salt.Length);

					byte[] IV = new byte[16];
					InputStream.Read(IV, 0, IV.Length);
					crypto.IV = IV;

					Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(Password, Salt, GetIterations(Password));
					byte[] key = rdb.GetBytes(16);
					crypto.Key = key;

					ICryptoTransform decryptor = crypto.CreateDecryptor(crypto.Key, crypto.IV);
					using (CryptoStream cs = new CryptoStream(InputStream, decryptor, CryptoStreamMode.Read))
					using (DeflateStream def = new DeflateStream(cs, CompressionMode.Decompress))
					{
						// Must match the DoCompress flag used when encrypting; reading compressed
						// data raw returns Deflate bytes, not text.
						if (DoDecompress)
						{
							while ((ReadLen = def.Read(buf, 0, buf.Length)) > 0)
							{
								OutputStram.Write(buf, 0, ReadLen);
							}
						}
						else
						{
							while ((ReadLen = cs.Read(buf, 0, buf.Length)) > 0)
							{
								OutputStram.Write(buf, 0, ReadLen);
							}
						}
						def.Close();
						cs.Close();
						Ret = Enc.GetString(OutputStram.ToArray());
					}
				}
			}

			return Ret;
		}

		public static byte[] Hex2ByteArray(string HexString)
		{
			// Odd-length input gets a leading zero, e.g. "ABC" becomes "0ABC" and yields {0x0A,
			// 0xBC}. Non-hex characters make Convert.ToByte throw.
			if (string.IsNullOrEmpty(HexString)) throw new ArgumentNullException();
			if ((HexString.Length & 1) == 1) HexString = "0" + HexString;
			List<byte> ByteArray = new List<byte>();
			for (int i = 0; i < HexString.Length - 1; i += 2) ByteArray.Add(Convert.ToByte(HexString.Substring(i, 2), 16));
			return ByteArray.ToArray();
		}

		private static int GetIterations(string Password)
		{
			// The iteration count grows with password length: a 4-character password gives (4 +
			// 16) * 32 = 640, and an empty one gives 512. Encryption and decryption both call
			// this, so changing it stops existing data from decrypting.
			return (Password.Length + 16) * (1 << 5);
		}
	}
}
