/*
 * Encrypts a byte array into a file and decrypts such a file back, using AES with a 128-bit key
 * and block derived from a password and a UTF-8 salt through PBKDF2. Nothing but ciphertext is
 * stored, so decryption must be given the same salt and password.
 */
using System.IO;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class AesManager 
{
	public static void WriteencryptorData(string filePath, string salt, string password, byte[] srcData)
	{
		using(FileStream fs = new FileStream (filePath, FileMode.Create))
		using(RijndaelManaged aes = new RijndaelManaged())
		{
			aes.KeySize = 128;
			aes.BlockSize = 128;

			var saltByte = Encoding.UTF8.GetBytes(salt);
			var deriveBytes = new Rfc2898DeriveBytes(password, saltByte);

			// The first 16 derived bytes become the key and the next 16 the IV, so both methods
			// must request them in this order.
			aes.Key = deriveBytes.GetBytes(aes.KeySize / 8);
			aes.IV = deriveBytes.GetBytes(aes.BlockSize / 8);

			ICryptoTransform encryptor = aes.CreateEncryptor();
			byte[] encrypted = encryptor.TransformFinalBlock(srcData, 0, srcData.Length);
			fs.Write(encrypted, 0, encrypted.Length);

			encryptor.Dispose();
		}
	}

	public static byte[] GetDecryptedData(string filePath, string salt, string password)
	{
		using(FileStream fs = new FileStream (filePath, FileMode.Open, FileAccess.Read))
		using(RijndaelManaged aes = new RijndaelManaged())
		{
			byte[] encrypted = new byte[fs.Length];
			fs.Read(encrypted, 0, encrypted.Length);

			aes.KeySize = 128;
			aes.BlockSize = 128;

			var saltByte = Encoding.UTF8.GetBytes(salt);
			var deriveBytes = new Rfc2898DeriveBytes(password, saltByte);
			aes.Key = deriveBytes.GetBytes(aes.KeySize / 8);
			aes.IV = deriveBytes.GetBytes(aes.BlockSize / 8);

			ICryptoTransform decryptor = aes.CreateDecryptor();
			// With a different salt or password the derived key differs and the padding check
			// usually fails here with a CryptographicException.
			byte[] decrypted = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);

			decryptor.Dispose();

			return decrypted;
		}
	}
}
