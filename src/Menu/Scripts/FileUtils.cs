using System.IO;
using UnityEngine;

public static class FileUtils
{
	public static string GetSafeFileName(string fileName)
	{

		//Must do the first forloop, as per original function doc (in case new invalid chars are added in the future)
		foreach (char i in Path.GetInvalidFileNameChars())
		{
			fileName = fileName.Replace(i, '-');
		}

		//replace uncommon characters
		foreach (char c in new[] { '?', '!',' ' })
		{
			fileName = fileName.Replace(c, '-');
		}

		return fileName;
	}

}
