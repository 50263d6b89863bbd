// The game's own Aes helper: AES-256 CBC/PKCS7 with the game's fixed keys.
// Default is for server traffic, Simple for the data tables; None passes bytes through (save-data keys stay stable).
using System;
using System.Security.Cryptography;
using System.Text;

public class Aes {
	public enum Type {
		None,
		Default,
		Simple,
	}

	static readonly byte[] defaultKey = Encoding.ASCII.GetBytes("HunterAge#Server@Key!2015/04-v01");
	static readonly byte[] defaultIV = Encoding.ASCII.GetBytes("HA.Server.IV.v01");
	static readonly byte[] simpleKey = Encoding.ASCII.GetBytes("HunterAge*Table&Key?2015/04-v01+");
	static readonly byte[] simpleIV = Encoding.ASCII.GetBytes("HA-Table-IV-v01!");

	static System.Security.Cryptography.Aes Create(Type type) {
		System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		// Only Simple selects the table key and IV; every other type, Default included, gets the
		// server pair.
		aes.Key = type == Type.Simple ? simpleKey : defaultKey;
		aes.IV = type == Type.Simple ? simpleIV : defaultIV;
		return aes;
	}

	public static byte[] Encrypt(byte[] data, Type type) {
		if (type == Type.None) {
			// None returns a new copy, so the caller may change the result without touching the
			// input array.
			return (byte[])data.Clone();
		}
		using (System.Security.Cryptography.Aes aes = Create(type)) {
			using (ICryptoTransform enc = aes.CreateEncryptor()) {
				// PKCS7 always adds 1 to 16 bytes of padding, so 20 input bytes encrypt to 32 and
				// 16 bytes to 32.
				return enc.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}

	public static bool Decrypt(byte[] data, Type type, out byte[] result) {
		// The result is never null: an empty array comes back for null input and for any failed
		// decryption.
		result = new byte[0];
		if (data == null) {
			return false;
		}
		if (type == Type.None) {
			result = (byte[])data.Clone();
			return true;
		}
		try {
			using (System.Security.Cryptography.Aes aes = Create(type)) {
				using (ICryptoTransform dec = aes.CreateDecryptor()) {
					result = dec.TransformFinalBlock(data, 0, data.Length);
				}
			}
			return true;
		}
		catch (CryptographicException) {
			result = new byte[0];
			return false;
		}
	}
}
