//*******************************************************************
// 클래스 이름 : CSecureVar
// 기능 요약   : 핵 실드 클래스...
//*******************************************************************

using System;
using CytaVan;

namespace CytaVan
{
	// 보호되는 핵 실드 클래스...
	public class CSecureVar<T>: CSecureVarBase where T:IConvertible
	{
		#region 생성자...
		// 생성자...
		public CSecureVar()
		{
			// Sets the byte width from T, builds the random XOR keys and the storage slots, and
			// stores an all-zero value. A new instance therefore reads back as zero or false.
			Initialize(typeof(T));
		}
		// 생성자...
		public CSecureVar(T value)
		{
			Initialize(typeof(T));
			// Runs after Initialize, because Set needs the keys and slots that Initialize builds.
			Set(value);
		}
		#endregion

		#region Convert
		/// <summary>
		/// Each converter reads from the start of the decrypted buffer and casts through
		/// Convert.ChangeType into T.
		/// </summary>
		public T ConvertBool(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToBoolean(acBuff, 0), typeof(T));
		}

		public T ConvertDouble(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToDouble(acBuff, 0), typeof(T));
		}

		public T ConvertFloat(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToSingle(acBuff, 0), typeof(T));
		}

		public T ConvertInt16(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToInt16(acBuff, 0), typeof(T));
		}

		public T ConvertInt32(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToInt32(acBuff, 0), typeof(T));
		}

		public T ConvertInt64(byte[] acBuff)
		{
			return (T)Convert.ChangeType(BitConverter.ToInt64(acBuff, 0), typeof(T));
		}
		#endregion

		/// <summary>
		/// GetValue decrypts the active slot into buf and, when checks are enabled, verifies it
		/// first. The stored width then picks the reader.
		/// </summary>
		public T Get()
		{
			// The buffer is the largest slot size, so every width fits. Only the first m_nTypeSize
			// bytes are filled.
			byte[] buf = new byte[(int)CMD_SIZE.CMD_SIZE_MAX];
			GetValue(buf, buf.Length);
			switch(m_nTypeSize)
			{
				case (int)CMD_SIZE.CMD_SIZE_BOOL:
					return typeof(T).Equals(typeof(bool)) ? ConvertBool(buf) : ConvertInt16(buf);

				case (int)CMD_SIZE.CMD_SIZE_SHORT:
					// Unsigned 16-bit and char values are read unsigned, so a char above 0x7FFF
					// does not come back negative.
					return typeof(T).Equals(typeof(ushort)) || typeof(T).Equals(typeof(char)) ? (T)Convert.ChangeType(BitConverter.ToUInt16(buf, 0), typeof(T)) : ConvertInt16(buf);

				case (int)CMD_SIZE.CMD_SIZE_INT:
					return typeof(T).Equals(typeof(float)) ? ConvertFloat(buf) : typeof(T).Equals(typeof(uint)) ? (T)Convert.ChangeType(BitConverter.ToUInt32(buf, 0), typeof(T)) : ConvertInt32(buf);

				case (int)CMD_SIZE.CMD_SIZE_LONG:
					// Within the same width, the exact type of T separates the floating, unsigned
					// and signed readers.
					return typeof(T).Equals(typeof(double)) ? ConvertDouble(buf) : typeof(T).Equals(typeof(ulong)) ? (T)Convert.ChangeType(BitConverter.ToUInt64(buf, 0), typeof(T)) : ConvertInt64(buf);

                default:
                    return ConvertInt64(buf);
						
			}
		}

		/// <summary>
		/// Encrypts value into a newly chosen random slot and returns whether it was stored.
		/// </summary>
		public bool Set(T value)
		{
			if (m_nTypeSize > (int)CMD_SIZE.CMD_SIZE_MAX)
				return false;

			byte[] tmpBuf;
			if (typeof(T).Equals(typeof(float)))
			{
				// Floating types keep their own bit layout. Widening them to an integer would lose
				// the fraction.
				tmpBuf = System.BitConverter.GetBytes(System.Convert.ToSingle(value));
			}
			else if(typeof(T).Equals(typeof(double)))
			{
				tmpBuf = System.BitConverter.GetBytes(System.Convert.ToDouble(value));
			}
			else
			{
				// Every other type is widened to 8 bytes. ulong is handled separately because
				// Convert.ToInt64 throws for values above long.MaxValue.
				tmpBuf = typeof(T).Equals(typeof(ulong)) ? System.BitConverter.GetBytes(System.Convert.ToUInt64(value)) : System.BitConverter.GetBytes(System.Convert.ToInt64(value));
			}
			// SetValue copies only the first m_nTypeSize bytes. On a little-endian machine those
			// are the low-order bytes. For example, a short of -2 becomes FE FF ..., and the first
			// two bytes read back as -2.
			return SetValue(tmpBuf, tmpBuf.Length);
		}
	}



   
}
