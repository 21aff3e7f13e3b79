/*
 * Returns the MD5 digest of a string's UTF-8 bytes as lowercase hexadecimal.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

[NotConvertedAttribute]
[NotRenamedAttribute]
public static class MD5Wrapper
{
	[NotRenamedAttribute]
	public static string Md5Sum( string strToEncrypt )
	{
		var ue = new UTF8Encoding();
		var bytes = ue.GetBytes(strToEncrypt);
		var md5 = new MD5CryptoServiceProvider();
		var hashBytes = md5.ComputeHash(bytes);
		md5.Clear();
		
		var hashString = string.Empty;
		
		for (int i = 0; i < hashBytes.Length; i++) {
			// Base-16 conversion drops leading zeros, so each byte is padded to two characters: 10
			// becomes "a", then "0a".
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
