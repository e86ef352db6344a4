/*
 * Encrypts each command-line argument, printing the ciphertext and then its decryption.
 */
using System;
using Helper;

namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var cryptographyManager = new CryptographyManager();

			foreach (string text in args)
			{
				// An empty argument throws ArgumentNullException here.
				string encryptedText = cryptographyManager.Encriptar(text);
				Console.WriteLine(encryptedText);
				Console.WriteLine(cryptographyManager.Desencriptar(encryptedText));
			}
		}
	}
}
