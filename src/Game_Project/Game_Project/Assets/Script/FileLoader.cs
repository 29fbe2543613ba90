/*
 * Writes and reads text files as UTF-16 bytes, optionally passing the text through JsonEncript. A
 * file saved with bEncrypt set holds Base64 text and must be loaded with bDecript set.
 */
using UnityEngine;
using JsonFx.Json;
using System.IO;
using System.Text;

public class FileLoader
{
    public static void SaveFile(string sOutputFilename, string sJsonData, bool bEncrypt)
    {
        string encriptedData = string.Empty;

        if (bEncrypt)
        {
            encriptedData = JsonEncript.Encrypt(sJsonData);
        }
        else
        {
            encriptedData = sJsonData;
        }

        // FileMode.Create replaces any existing file, and the buffer is sized from the unencrypted
        // text length.
        FileStream fp = new FileStream(sOutputFilename, FileMode.Create, FileAccess.Write, FileShare.Write, sJsonData.Length * 2);
        byte[] Bytes = new UnicodeEncoding().GetBytes(encriptedData);
        fp.Write(Bytes, 0, Bytes.Length);
        fp.Close();
    }

    public static bool IsFileExist(string pathFile)
    {
        return File.Exists(pathFile);
    }

    public static string LoadFile(string sInputFilename, bool bDecript)
    {
        byte[] fileBytes = File.ReadAllBytes(sInputFilename);
        // An empty file returns an empty string and is not decrypted.
        if (fileBytes.Length <= 0)
        {
            return string.Empty;
        }
        else
        {
            if (bDecript)
            {
                return JsonEncript.Decrypt(Encoding.Unicode.GetString(fileBytes));
            }
            else
            {
                return Encoding.Unicode.GetString(fileBytes);
            }
        }
    }
}
