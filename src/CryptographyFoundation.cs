/*
 * Provides protected helpers for symmetric text encryption: building CBC-mode Rijndael transforms
 * from a key and IV, running UTF-8 text through them to Base64 and back, and swapping letter case.
 * A derived class creates a transform with GetEncryptor or GetDecryptor and passes it, with the
 * text, to Encriptador or Desencriptador. A new transform is built on each call. ReverseCase is
 * its own inverse.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Helper
{
	/// <summary>
	/// Contiene los métodos de seguridad del sistema
	/// </summary>
	public class CryptographyFoundation
	{
		private readonly int passwordIterations;

		protected CryptographyFoundation()
		{
			passwordIterations = 2;
		}

		/// <summary>
		/// Intercambia las mayusculas por minusculas y viceversa en una cadena
		/// </summary>
		/// <param name="value" type="string">
		///     <para>
		///         Texto donde realizar el cambio de caja
		///     </para>
		/// </param>
		/// <returns>
		///		La cadena <see cref="System.String">String</see> con el cambio realizado.
		/// </returns>
		protected string ReverseCase( string value )
		{
			// Only ASCII letters match, so Base64 digits, '+', '/' and '=' pass through unchanged;
			// for example "aB3=" becomes "Ab3=", and applying it again restores "aB3=".
			string result =
				Regex.Replace(
					value,
					@"[a-zA-Z]",
						m => char.IsUpper(m.Value[0])
							? char.ToLower(m.Value[0]).ToString(CultureInfo.InvariantCulture)
							: char.ToUpper(m.Value[0]).ToString(CultureInfo.InvariantCulture) );

			return result;
		}

		protected ICryptoTransform GetEncryptor(byte[] secretKey, byte[] initializationVector)
		{
			// At the default 128-bit block size, the key must be 16, 24 or 32 bytes and the IV 16
			// bytes, or CreateEncryptor throws.
			var rijndaelManaged = new RijndaelManaged { Mode = CipherMode.CBC };
			ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(secretKey,
				initializationVector);

			return encryptor;
		}

		protected ICryptoTransform GetDecryptor(byte[] secretKey, byte[] initializationVector)
		{
			// Decryption succeeds only with the same key, IV, mode and padding that produced the
			// ciphertext.
			var rijndaelManaged = new RijndaelManaged { Mode = CipherMode.CBC };

			ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(secretKey,
				initializationVector);

			return decryptor;
		}

		protected string Encriptador(string textToEncrypt, ICryptoTransform encryptor)
		{
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;

			// An empty string is rejected with ArgumentNullException just like null.
			if (string.IsNullOrEmpty(textToEncrypt))
			{
				throw new ArgumentNullException("textToEncrypt");
			}

			if (encryptor == null)
			{
				throw new ArgumentNullException("encryptor");
			}

			try
			{
				byte[] secretTextBytes = Encoding.UTF8.GetBytes(textToEncrypt);
				memoryStream = new MemoryStream(secretTextBytes.Length);

				cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

				cryptoStream.Write(secretTextBytes, 0, secretTextBytes.Length);
				// FlushFinalBlock writes the padded last block; for example 5 UTF-8 bytes become
				// one 16-byte block, which is 24 Base64 characters.
				cryptoStream.FlushFinalBlock();

				byte[] encryptedTextArray = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();

				return Convert.ToBase64String(encryptedTextArray);
			}
			catch (IOException)
			{
				// Streams are closed only for IOException, and throw; rethrows the same exception
				// with its stack trace.
				if (memoryStream != null)
				{
					memoryStream.Close();
				}

				if (cryptoStream != null && cryptoStream.CanRead)
				{
					cryptoStream.Close();
				}
				throw;
			}
		}

		protected string Desencriptador(string encryptedToText, ICryptoTransform decryptor)
		{
			MemoryStream memoryStream = null;
			CryptoStream cryptoStream = null;

			if (string.IsNullOrEmpty(encryptedToText))
			{
				throw new ArgumentNullException("encryptedToText");
			}

			if (decryptor == null)
			{
				throw new ArgumentNullException("decryptor");
			}

			try
			{

				// Invalid Base64 raises FormatException, which this catch does not handle; the
				// plaintext is never longer than the ciphertext, so a buffer of the ciphertext
				// length is enough.
				byte[] secretTextBytes = Convert.FromBase64String(encryptedToText);
				var plainTextBytes = new byte[secretTextBytes.Length];

				memoryStream = new MemoryStream(secretTextBytes);
				cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

				int decryptedCount = 0;
				int readCount;
				// Read can return fewer bytes than requested, so the loop continues until it
				// returns 0; for a 16-byte ciphertext of a 5-byte text, decryptedCount ends at 5.
				while ((readCount = cryptoStream.Read(plainTextBytes, decryptedCount, plainTextBytes.Length - decryptedCount)) > 0)
				{
					decryptedCount += readCount;
				}
				memoryStream.Close();
				cryptoStream.Close();

				// Only the decrypted count is decoded, so the unused tail of the buffer is
				// excluded.
				return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedCount);

			}
			catch (IOException)
			{
				if (memoryStream != null)
				{
					memoryStream.Close();
				}

				if (cryptoStream != null && cryptoStream.CanRead)
				{
					cryptoStream.Close();
				}
				throw;
			}
		}
	}
}
