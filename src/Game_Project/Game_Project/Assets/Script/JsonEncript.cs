/*
 * Encrypts text with DES in its default mode, using the same fixed 8-byte ASCII key as key and IV,
 * and wraps the cipher bytes in Base64. Decrypt reverses these steps: Base64 to bytes, DES
 * decryption, then UTF-8 decoding. The byte-array overload first decodes UTF-16, matching how
 * FileLoader stores files.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class JsonEncript
{
    // Key for Encrypted/Decryted. 8 byte
    private static byte[] Skey = new ASCIIEncoding().GetBytes("CHANGEME");

    #region Decrypt(byte[] fileBuffer, bool bDecript)
    public static string Decrypt(byte[] fileBuffer, bool bDecript)
    {
        if (bDecript)
        {
            return JsonEncript.Decrypt(Encoding.Unicode.GetString(fileBuffer));
        }
        else
        {
            return Encoding.Unicode.GetString(fileBuffer);
        }
    }
    #endregion

    #region Encrypt(string p_data)

    #region public static string Encrypt(string p_data)
    public static string Encrypt(string p_data)
	{
        // DES takes only an 8-byte key, so any other length is rejected before the provider is set
        // up.
        if(Skey.Length != 8) {
            throw new Exception("Invalid key. Key length must be 8 byte.");
        }
    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		des.Key = Skey;
		des.IV = Skey;

		MemoryStream memStream = new MemoryStream();
		CryptoStream cryStream = new CryptoStream(memStream,
			des.CreateEncryptor(),CryptoStreamMode.Write);

		byte[] bval = Encoding.UTF8.GetBytes(p_data.ToCharArray());

		cryStream.Write(bval, 0, bval.Length);
		// FlushFinalBlock pads and writes the last block; without it the end of the data would be
		// missing from memStream.
		cryStream.FlushFinalBlock();
		
		return Convert.ToBase64String(memStream.ToArray());
    }
    #endregion

    #endregion

    #region Decrypt(string p_data)

    #region public static string Decrypt(string p_data)
    public static string Decrypt(string p_data)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		des.Key = Skey;
		des.IV = Skey;

		MemoryStream memStream = new MemoryStream();
		CryptoStream cryStream = new CryptoStream(memStream,
			des.CreateDecryptor(),CryptoStreamMode.Write);

		// Input that is not valid Base64 throws a FormatException here.
		byte[] bval = Convert.FromBase64String(p_data);

		cryStream.Write(bval, 0, bval.Length);
		cryStream.FlushFinalBlock();
		
		return Encoding.UTF8.GetString(memStream.ToArray());
    }
    #endregion

    #endregion
}
