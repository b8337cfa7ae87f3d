/*
 * Reads, writes, compresses and locates stored text data. GetCompressData turns text into UTF-8
 * and LZF-compresses it, and CompressedDataToJSON reverses both steps. The write, delete and
 * exists helpers place files through pathForDocumentsFile, while readStringFromFile takes its
 * argument as a complete path.
 */
using System;
using System.IO;
using UnityEngine;

public class DataHelper {
    public static void writeStringToFile (string str, string filename) {
		string path = pathForDocumentsFile(filename);
		// FileMode.Create overwrites any existing file, and WriteLine adds a line terminator after
		// str, so the file holds str plus one newline.
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter writer = new StreamWriter(fileStream);
		writer.WriteLine(str);
		writer.Close();
		fileStream.Close();
	}

    public static string CompressedDataToJSON(byte[] bytes) {
		Lzf.LZF _LZF = new Lzf.LZF();
		
		// Decompression goes into a fixed buffer of 10485760 bytes. ret is the number of bytes
		// actually produced, and only those are copied out and decoded.
		byte[] decompressedData = new byte[10485760];
		
		int ret = _LZF.Decompress(bytes, bytes.Length, decompressedData, decompressedData.Length);
		byte[] decompressedArr = new byte[ret];
		
		for(int i = 0; i < ret; i++)
			decompressedArr[i] = decompressedData[i];
		
		string stateData = System.Text.Encoding.UTF8.GetString(decompressedArr);
		
		return stateData;
	}
	
	/// <summary>
	/// The output buffer leaves room for LZF's worst case, one extra byte for each 32 bytes that do
	/// not compress, so short or random text is kept too. The filename argument is not read.
	/// </summary>
	public static byte[] GetCompressData(string str, string filename) {
		byte[] srcArray = System.Text.Encoding.UTF8.GetBytes(str);	//양방향 인코딩 방법				

		//압축		
		Lzf.LZF _LZF = new Lzf.LZF();
		// For a 100-byte input the buffer is 100 + 3 + 16 = 119 bytes, and the result is then
		// trimmed to compressedLen.
		byte[] compressedBytes = new byte[srcArray.Length + srcArray.Length / 32 + 16];
		
		int compressedLen = _LZF.Compress(srcArray, srcArray.Length,compressedBytes, compressedBytes.Length);
		
		byte[] compressedArr = new byte[compressedLen];
		
		for(int i = 0; i < compressedLen; i++)
			compressedArr[i] = compressedBytes[i];

        return compressedArr;
	}

    public static string GetTextDataInFile(string _resourceSrc) {
        // Resources.Load takes a path under a Resources folder, without extension. A missing
        // asset, or one that is not a TextAsset, yields string.Empty rather than null.
        TextAsset textAsset = Resources.Load(_resourceSrc) as TextAsset;
        if ( textAsset != null ) {
            return textAsset.text;
        }

        return string.Empty;
    }

	public static string readStringFromFile (string filename) {
        // Unlike the other file helpers, the name is not passed through pathForDocumentsFile. A
        // missing file returns null, and appending the read text to null gives just that text.
        string path = filename;
		if (File.Exists(path)) {
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader reader = new StreamReader(fileStream);
			string stringToReturn = null;
			stringToReturn += reader.ReadToEnd();
			reader.Close();
			fileStream.Close();
			return stringToReturn;
		}
			
		return null;
	}

	public static void deleteStringFromFile (string filename) {
		string path = pathForDocumentsFile(filename);
		if(File.Exists(path)) {
			File.Delete(path);
		}
	}

    public static bool IsExists(string filename) {
        string path = pathForDocumentsFile(filename);
		return File.Exists(path);
	}

    public static string pathForDocumentsFile ( string filename ) {
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            // On iOS the last five characters of dataPath are cut, then everything from the last
            // slash: "/a/b/App.app/Data" becomes "/a/b/App.app", then "/a/b", giving
            // "/a/b/Documents/filename".
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), filename);
        }
        else if ( Application.platform == RuntimePlatform.Android ) 
        {
            string path = Application.persistentDataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
        else 
        {
            string path = Application.dataPath + "/Project/Resources/";
            return path + filename;
        }
	}
}
