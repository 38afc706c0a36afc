using UnityEngine;
using System.IO;
using System.Globalization;

/// <summary>
/// File helpers for the writable documents folder, and int reading for book record values.
/// </summary>
public static class BBSystemHelper {

	/// <summary>
	/// Ends in "/", since callers append file names straight to it.
	/// </summary>
	public static string documentsDirectory() {
		return Application.persistentDataPath + "/";
	}

	public static string stringWithContentsOfFile(string path) {
		if(!File.Exists(path))
			return null;
		return File.ReadAllText(path);
	}

	public static void saveStringToFile(string text, string path) {
		File.WriteAllText(path, text);
	}

	/// <summary>
	/// Record numbers come as double (cut down), int or numeric string; a missing value gives 0.
	/// </summary>
	public static int intFromHashObject(object hashObject) {
		if(hashObject == null)
			return 0;
		if(hashObject is double)
			return (int)(double)hashObject;
		if(hashObject is string)
			return (int)double.Parse((string)hashObject, CultureInfo.InvariantCulture);
		return System.Convert.ToInt32(hashObject);
	}
}
