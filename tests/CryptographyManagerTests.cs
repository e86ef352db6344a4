/*
 * Tests CryptographyManager for an exact known ciphertext, a round trip across several blocks, and
 * rejection of empty input.
 */
using System;
using Helper;
using Xunit;

namespace Tests
{
	public class CryptographyManagerTests
	{
		private readonly CryptographyManager cryptographyManager = new CryptographyManager();

		[Fact]
		public void EncriptarGivesAesCbcBase64WithCaseSwapped()
		{
			// printf 'hola' | openssl enc -aes-256-cbc -K <key> -iv <iv> -base64 | tr 'a-zA-Z' 'A-Za-z'
			Assert.Equal("xjGs+RH8M9uRalSxuazb3W==", cryptographyManager.Encriptar("hola"));
		}

		[Fact]
		public void DesencriptarGivesBackTextLongerThanOneBlock()
		{
			// Accented letters and more than sixteen bytes make the round trip cover multi-block
			// input and non-ASCII characters.
			const string text = "Él canció una canción más larga que un bloque de dieciséis bytes";
			Assert.Equal(text, cryptographyManager.Desencriptar(cryptographyManager.Encriptar(text)));
		}

		[Fact]
		public void EmptyTextIsRefused()
		{
			// Empty strings must raise ArgumentNullException in both directions.
			Assert.Throws<ArgumentNullException>(() => cryptographyManager.Encriptar(""));
			Assert.Throws<ArgumentNullException>(() => cryptographyManager.Desencriptar(""));
		}
	}
}
