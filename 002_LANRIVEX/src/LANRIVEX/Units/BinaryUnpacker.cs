/*
 * Reads values in sequence from a byte array, with a cursor that each Get method advances by the
 * bytes it consumes. Callers must read fields in the order and types they were written. Reading
 * past the end throws from the array or BitConverter. Multi-byte numbers follow the machine's byte
 * order through BitConverter. String and array lengths come first, as the variable-length value
 * decoded by GetVVal.
 */
using System;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Units
{
	public class BinaryUnpacker
	{
		int index;
		byte[] BinaryData;

		public BinaryUnpacker(byte[] data)
		{
			Attach(data);
		}

		public int Index { get { return index; } }
		public bool IsEOF { get { return Length <= Index; } }
		public int Length { get { return BinaryData.Length; } }


		public void Attach(byte[] data)
		{
			BinaryData = data;
			index = 0;
		}

		public ushort GetPID()
		{
			return GetVVal();
		}

		/// <summary>
		/// Values up to 0x7f take one byte. Otherwise, the first byte's low 7 bits and the second
		/// byte shifted left by 7 are added to 0x80: bytes 0x85 0x02 give 5 + 256 + 128 = 389. The
		/// largest two-byte result, 32895, fits in a ushort.
		/// </summary>
		public ushort GetVVal()
		{
			if (BinaryData[index] <= 0x7f)
			{
				return GetU8();
			}
			else
			{
				int a = GetU8() & 0x7f;
				int b = GetU8();
				int c = a + (b << 7);
				int d = c + 0x80;
				return (ushort)d;
			}
		}

		/// <summary>
		/// Decodes the same format from the start of data, with no cursor involved.
		/// </summary>
		public static ushort GetVVal(byte[] data)
		{
			if (data[0] <= 0x7f)
			{
				return data[0];
			}
			else
			{
				int a = data[0] & 0x7f;
				int b = data[1];
				int c = a + (b << 7);
				int d = c + 0x80;
				return (ushort)d;
			}
		}




		public bool GetBool()
		{
			return BinaryData[index++] != 0;
		}
		public byte GetU8()
		{
			return BinaryData[index++];
		}

		public ushort GetU16()
		{
			ushort value = BitConverter.ToUInt16(BinaryData, this.index);
			index += 2;
			return value;
		}

		public uint GetU32()
		{
			uint value = BitConverter.ToUInt32(BinaryData, index);
			index += 4;
			return value;
		}

		public ulong GetU64()
		{
			ulong value = BitConverter.ToUInt64(BinaryData, index);
			index += 8;
			return value;
		}

		public sbyte GetS8()
		{
			return (sbyte)BinaryData[index++];
		}

		public short GetS16()
		{
			short value = BitConverter.ToInt16(BinaryData, index);
			index += 2;
			return value;
		}

		public int GetS32()
		{
			int value = BitConverter.ToInt32(BinaryData, index);
			index += 4;
			return value;
		}

		public long GetS64()
		{
			long value = BitConverter.ToInt64(BinaryData, index);
			index += 8;
			return value;
		}

		public float GetFloat()
		{
			float value = BitConverter.ToSingle(BinaryData, index);
			index += 4;
			return value;
		}

		public double GetDouble()
		{
			double value = BitConverter.ToDouble(BinaryData, index);
			index += 8;
			return value;
		}

		public uint GetItemId()
		{
			uint value = GetU24();
			return value;
		}

		public uint GetModelId()
		{
			uint value = GetU24();
			return value;
		}

		uint GetU24()
		{
			// Reads four bytes and, on a little-endian machine, keeps the low three. Stepping back
			// one leaves the cursor three bytes on, but a fourth byte must still exist.
			uint value = GetU32() & 0x00FFFFFF;
			--index;
			return value;
		}


		public string GetString()
		{
			ushort len = GetVVal();
			string result = System.Text.Encoding.UTF8.GetString(GetBuffer(len));
			return result;
		}

		/// <summary>
		/// Returns a copy, so the result does not share storage with the source array.
		/// </summary>
		public byte[] GetBuffer(int length)
		{
			var buf = new byte[length];

			Buffer.BlockCopy(BinaryData, index, buf, 0, length);
			index += length;

			return buf;
		}

		public bool[] GetArrayBool()
		{
			ushort len = GetVVal();
			var buf = new bool[len];
			for (int i = 0; i < len; i++)
			{
				buf[i] = GetBool();
			}
			return buf;
		}
		public string[] GetArrayString()
		{
			ushort len = GetVVal();
			var buf = new string[len];
			for (int i = 0; i < len; i++)
			{
				buf[i] = GetString();
			}
			return buf;
		}

		public byte[] GetArrayByte()
		{
			ushort len = GetVVal();
			var buf = new byte[len];
			for (int i = 0; i < len; i++)
			{
				buf[i] = GetU8();
			}
			return buf;
		}
	}
}
