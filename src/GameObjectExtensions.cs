using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers: MD5 hashes, random enum values and material tint colours.
/// </summary>
public static class GameObjectExtensions {
	/// <summary>
	/// MD5 of the UTF-8 bytes of the text as 32 upper-case hex digits.
	/// </summary>
	public static string Md5Sum(string text) {
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder(32);
		foreach (byte b in hash) {
			sb.Append(b.ToString("X2"));
		}
		return sb.ToString();
	}

	public static T RandomEnumValue<T>() {
		Array values = Enum.GetValues(typeof(T));
		return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
	}

	public static void SetTintColor(this Material material, Color color) {
		material.SetColor("_TintColor", color);
	}

	public static Color GetTintColor(this Material material) {
		return material.GetColor("_TintColor");
	}

	public static Color ColorWithAlpha(this Color color, float alpha) {
		color.a = alpha;
		return color;
	}
}
