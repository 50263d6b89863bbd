// The game's own Util helper: random numbers, enum parsing, strings and hashes.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Util {
	/// <summary>
	/// One generator shared by every helper here; System.Random is not thread-safe.
	/// </summary>
	static System.Random mRandom = new System.Random();

	// min and max both included
	public static int Rand(int min, int max) {
		// Reversed bounds give min instead of throwing.
		if (max < min) {
			return min;
		}
		// Next excludes its upper bound, hence + 1; max = int.MaxValue wraps to int.MinValue.
		return mRandom.Next(min, max + 1);
	}

	public static float RandFloat(float min, float max) {
		return min + (float)mRandom.NextDouble() * (max - min);
	}

	public static T[] Shuffle<T>(T[] array) {
		// Fisher-Yates shuffle in place; the same array is returned, not a copy.
		for (int i = array.Length - 1; i > 0; i--) {
			int j = mRandom.Next(i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}

	public static T Parse<T>(string value) {
		// Case-sensitive; an unknown name or a null value throws.
		return (T)Enum.Parse(typeof(T), value.Trim());
	}

	public static void SetScissorRect(Camera cam, Rect r) {
		cam.rect = r;
	}

	// turns \uXXXX escapes of the text tables into their UTF-16 characters
	public static string GetUTF16Encoding(string str) {
		return Regex.Replace(str, @"\\u([0-9A-Fa-f]{4})", m =>
			((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
	}

	// lowercase hex digest of the UTF-8 bytes
	public static string MD5(string str) {
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(str));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static bool IsValidBase64String(string str) {
		if (string.IsNullOrEmpty(str)) {
			return false;
		}
		// A buffer as long as the string always holds the decoded bytes, so false means only bad
		// Base64.
		return Convert.TryFromBase64String(str, new byte[str.Length], out _);
	}

	public static string Base64Decode(string str, Encoding encoding) {
		return encoding.GetString(Convert.FromBase64String(str));
	}
}
