/*
 * Hashes text as UTF-8 with SHA-1 and returns the 20 bytes as 40 uppercase hex characters, two per
 * byte.
 */
using System.Text;
using System.Security.Cryptography;
public static class StringHash
{
	public static string GetHashString(string text)
	{
		var srcBytes = Encoding.UTF8.GetBytes(text);
		// hash値作成
		var sha1 = new SHA1CryptoServiceProvider();
		var destBytes = sha1.ComputeHash(srcBytes);
		sha1.Clear();
		// Hash値を変換
		var output = new StringBuilder();
		foreach (var val in destBytes)
		{
			output.Append(val.ToString("X2"));
		}
		return output.ToString();
	}
}
