/*
 * Reads a key and an IV from application settings once at construction, and wraps the base helpers
 * as string encryption and decryption. Encriptar produces Base64 and then swaps letter case.
 * Desencriptar swaps the case back before decrypting, so it decodes only strings made by Encriptar
 * with the same settings.
 */
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Helper
{
	public sealed class CryptographyManager : CryptographyFoundation
	{
		private readonly byte[] globalSecretKey;
		private readonly byte[] iv;
		private readonly string globalInitializationVector;

		public CryptographyManager()
		{
			// A missing setting throws NullReferenceException at ToString; ASCII gives one byte
			// per character, so a 16-character setting yields a 16-byte key.
			this.globalSecretKey = Encoding.ASCII.GetBytes(ConfigurationManager.AppSettings["globalSecretKey"].ToString());

			this.globalInitializationVector = ConfigurationManager.AppSettings["globalInitializationVector"].ToString();

			this.iv = Encoding.ASCII.GetBytes(this.globalInitializationVector);
		}

		public string Encriptar(string textToEncrypt)
		{
			ICryptoTransform encryptor = this.GetEncryptor(this.globalSecretKey, this.iv);
			string encryptedText = this.Encriptador(textToEncrypt, encryptor);
			return this.ReverseCase(encryptedText);
		}

		public string Desencriptar(string encryptedText)
		{
			ICryptoTransform decryptor = this.GetDecryptor(this.globalSecretKey, this.iv);
			return this.Desencriptador(this.ReverseCase(encryptedText), decryptor);
		}
	}
}
