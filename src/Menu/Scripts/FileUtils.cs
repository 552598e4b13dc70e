using System.IO;
using UnityEngine;

public static class FileUtils
{
	/// <summary>
	/// Replaces invalid file name characters plus '?', '!' and space with '-'. For example, "Save
	/// 1?" becomes "Save-1-".
	/// </summary>
	public static string GetSafeFileName(string fileName)
	{

		//Must do the first forloop, as per original function doc (in case new invalid chars are added in the future)
		foreach (char c in Path.GetInvalidFileNameChars())
		{
			fileName = fileName.Replace(c, '-');
		}

		//replace uncommon characters
		foreach (char c in new[] { '?', '!',' ' })
		{
			fileName = fileName.Replace(c, '-');
		}

		return fileName;
	}

}
