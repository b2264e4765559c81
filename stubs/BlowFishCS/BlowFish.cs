/* Replacement for BlowFishCS.BlowFish (the widely copied public BlowFish.cs): the ECB calls its
 * callers make, on BouncyCastle's BlowfishEngine. The key is given as a hex string. Data is padded
 * with zero bytes to whole 8-byte blocks. The string forms take ASCII text and give lower-case hex,
 * and decrypting hex gives the ASCII text back without the padding zeros. */
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace BlowFishCS
{
	public class BlowFish
	{
		private const int BLOCK_SIZE = 8;

		private byte[] m_aKey;

		public BlowFish(string strHexKey)
		{
			m_aKey = HexToBytes(strHexKey);
			// Blowfish cycles the key bytes through its schedule, so a 1-3 byte key equals itself
			// repeated; BlowfishEngine wants at least 4 bytes
			if (m_aKey.Length > 0 && m_aKey.Length < 4)
			{
				byte[] aLong = new byte[m_aKey.Length * 4];
				for (int i = 0; i < aLong.Length; i++)
				{
					aLong[i] = m_aKey[i % m_aKey.Length];
				}
				m_aKey = aLong;
			}
		}

		public byte[] Encrypt_ECB(byte[] aPlain)
		{
			return Crypt(aPlain, true);
		}

		public string Encrypt_ECB(string strPlain)
		{
			return BytesToHex(Crypt(Encoding.ASCII.GetBytes(strPlain), true));
		}

		public string Decrypt_ECB(string strHexCipher)
		{
			return Encoding.ASCII.GetString(Crypt(HexToBytes(strHexCipher), false)).Replace("\0", "");
		}

		private byte[] Crypt(byte[] aData, bool bEncrypt)
		{
			BlowfishEngine kEngine = new BlowfishEngine();
			kEngine.Init(bEncrypt, new KeyParameter(m_aKey));
			int iLength = (aData.Length + BLOCK_SIZE - 1) / BLOCK_SIZE * BLOCK_SIZE;
			byte[] aBuffer = new byte[iLength];
			System.Array.Copy(aData, aBuffer, aData.Length);
			for (int i = 0; i < iLength; i += BLOCK_SIZE)
			{
				kEngine.ProcessBlock(aBuffer, i, aBuffer, i);
			}
			return aBuffer;
		}

		// as the library reads hex: letters past 'f' count on from 10, anything else is 0
		private static byte HexDigit(char c)
		{
			if (c >= '0' && c <= '9') return (byte)(c - '0');
			if (c >= 'a' && c <= 'z') return (byte)(c - 'a' + 10);
			if (c >= 'A' && c <= 'Z') return (byte)(c - 'A' + 10);
			return 0;
		}

		private static byte[] HexToBytes(string strHex)
		{
			byte[] aBytes = new byte[strHex.Length / 2];
			for (int i = 0; i < aBytes.Length; i++)
			{
				aBytes[i] = (byte)(HexDigit(strHex[2 * i]) * 16 + HexDigit(strHex[2 * i + 1]));
			}
			return aBytes;
		}

		private static string BytesToHex(byte[] aBytes)
		{
			StringBuilder kHex = new StringBuilder();
			foreach (byte b in aBytes)
			{
				kHex.Append(b.ToString("x2"));
			}
			return kHex.ToString();
		}
	}
}
