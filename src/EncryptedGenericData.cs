/*
 * Wraps the generic key-value store so that both keys and values are held Blowfish-encrypted. On
 * first use a data key is loaded, or created and written under a fixed entry name, encrypted with
 * a fixed key, then decrypted into bfForData. Each plain key is encrypted once and cached in
 * encodedKeys. GetEncryptedGenericData also handles entries still under their plain key, and
 * writes the default when neither form exists. DeleteAll drops the cache and data cipher, so the
 * next call reloads or recreates the key.
 */
using BlowFishCS;
using UnityEngine;
using System.Collections.Generic;


public class EncryptedGenericData 
{
	static BlowFish bfForKey = new BlowFish("0000000000000000");
	static string keyString = "3ee29abd3025d013";
	static BlowFish bfForData = null;
	static Dictionary<string, string> encodedKeys = new Dictionary<string, string>();

	static byte GetHex(char x)
	{
		if (x >= '0' && x <= '9') return (byte)(x - '0');
		if (x >= 'a' && x <= 'z') return (byte)(x - 'a' + 10);
		if (x >= 'A' && x <= 'Z') return (byte)(x - 'A' + 10);
		return 0;
	}

	static string BytesToHex(byte[] bytes)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (byte b in bytes)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	static byte[] HexToBytes(string hex)
	{
		byte[] result = new byte[hex.Length / 2];
		// Two characters make one byte, high nibble first; with an odd length the last character
		// is ignored.
		for (int i = 0;i < hex.Length - 1;i += 2)
		{
			byte hi = GetHex(hex[i]);
			byte lo = GetHex(hex[i + 1]);
			result[i / 2] = (byte)(hi * 16 + lo);
		}
		return result;
	}

	static void Initialize()
	{
		if (bfForData == null)
		{
			string strKey = DataManager.GetGenericDataInternal(keyString, "nan");
			if (strKey == "nan")
			{
				// Eight random bytes are drawn, then encrypted and hex-encoded before being saved,
				// so the entry holds them only in encrypted form.
				System.Security.Cryptography.RNGCryptoServiceProvider r = new System.Security.Cryptography.RNGCryptoServiceProvider();
				byte[] data = new byte[8];
				r.GetBytes(data);
				byte[] encrypted = bfForKey.Encrypt_ECB(data);
				strKey = BytesToHex(encrypted);
				DataManager.SetGenericDataInternal(keyString, strKey);
			}
			string decrypted = bfForKey.Decrypt_ECB(strKey);
			bfForData = new BlowFish(decrypted);
		}
	}

	static string GetEncodedKey(string key)
	{
		string encodedKey = null;
		if (encodedKeys.TryGetValue(key, out encodedKey))
			return encodedKey;
		Initialize();
		encodedKey = bfForData.Encrypt_ECB(key);
		encodedKeys.Add(key, encodedKey);
		return encodedKey;
	}

	public static void DeleteAll()
	{
		encodedKeys = new Dictionary<string, string>();
		bfForData = null;
	}

	public static void SetEncryptedGenericData(string key, string value)
	{
		string encodedKey = GetEncodedKey(key);
		DataManager.SetGenericDataInternal(encodedKey, bfForData.Encrypt_ECB(value));
	}

	public static string GetEncryptedGenericData(string key, string defaultValue)
	{
		string encodedKey = GetEncodedKey(key);
		// An entry under the plain key is read as-is and that row is deleted.
		if (DataManager.HasGenericData(key))
		{
			string val = DataManager.GetGenericDataInternal(key, defaultValue);
			WorldGame.Instance.BeastQuestDB.DeleteGenericData(key);
			string dummy = DataManager.GetGenericDataInternal(encodedKey, bfForData.Encrypt_ECB(val));
			return val;
		}
		else if (DataManager.HasGenericData(encodedKey))
		{
			string val = DataManager.GetGenericDataInternal(encodedKey, defaultValue);		
			return bfForData.Decrypt_ECB(val);
		}
		else
		{
			string val = DataManager.GetGenericDataInternal(encodedKey, defaultValue);
			SetEncryptedGenericData(key, defaultValue);	
			return defaultValue;
		}
	}
}
