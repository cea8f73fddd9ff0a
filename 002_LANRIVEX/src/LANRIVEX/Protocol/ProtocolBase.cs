/*
 * Provides the shared serialization base for battle messages. ProtocolData pairs Pack with Unpack
 * and adds helpers for counted lists and free-form value trees. ProtocolBase adds the message ID,
 * a constructor that unpacks a received body, and GetBytes. ProtocolEmpty gives body-less messages
 * no-op Pack and Unpack.
 */
namespace LANRIVEX.Protocol
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using LANRIVEX.Units;

	/// <summary>
	/// 通信データの部品。Pack で書いた順に Unpack で読む
	/// </summary>
	public abstract class ProtocolData : IUnpackable
	{
		public abstract void Pack(BinaryPacker pack);
		public abstract void Unpack(BinaryUnpacker unpack);

		/// <summary>
		/// Writes a VVal count, then each item. UnpackList reads the count, creates each item with
		/// new T() and lets it unpack itself, so an empty list is only the count 0.
		/// </summary>
		public static void PackList<T>(BinaryPacker pack, List<T> list) where T : ProtocolData
		{
			pack.PackVVal((ushort)list.Count);
			foreach (T item in list)
			{
				item.Pack(pack);
			}
		}

		public static List<T> UnpackList<T>(BinaryUnpacker unpack) where T : ProtocolData, new()
		{
			ushort count = unpack.GetVVal();
			List<T> list = new List<T>(count);
			for (int i = 0; i < count; i++)
			{
				T item = new T();
				item.Unpack(unpack);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// 値の種類 (PackValue の先頭1バイト)
		/// </summary>
		enum eVALUE : byte
		{
			/// <summary>
			/// Tag values start at NULL = 0 and count up in declaration order, so inserting a
			/// member would shift every later tag.
			/// </summary>
			NULL = 0,
			BOOL,
			INTEGER,
			STRING,
			LIST,
			DICTIONARY,
		}

		/// <summary>
		/// ダメージログのような木 (IDictionary / IList / 整数 / bool / 文字列) を書く
		/// </summary>
		public static void PackValue(BinaryPacker pack, object value)
		{
			// Checks run in order: null, bool, string, IDictionary, IList, then anything else as a
			// 64-bit integer via Convert.ToInt64, which throws for objects it cannot convert.
			// Dictionary keys are written with ToString, so an int key 1 comes back as the string
			// "1".
			if (value == null)
			{
				pack.PackU8((byte)eVALUE.NULL);
			}
			else if (value is bool)
			{
				pack.PackU8((byte)eVALUE.BOOL);
				pack.PackBool((bool)value);
			}
			else if (value is string)
			{
				pack.PackU8((byte)eVALUE.STRING);
				pack.PackString((string)value);
			}
			else if (value is IDictionary)
			{
				IDictionary dict = (IDictionary)value;
				pack.PackU8((byte)eVALUE.DICTIONARY);
				pack.PackVVal((ushort)dict.Count);
				foreach (DictionaryEntry entry in dict)
				{
					pack.PackString(entry.Key.ToString());
					PackValue(pack, entry.Value);
				}
			}
			else if (value is IList)
			{
				IList list = (IList)value;
				pack.PackU8((byte)eVALUE.LIST);
				pack.PackVVal((ushort)list.Count);
				foreach (object item in list)
				{
					PackValue(pack, item);
				}
			}
			else
			{
				pack.PackU8((byte)eVALUE.INTEGER);
				pack.PackS64(Convert.ToInt64(value));
			}
		}

		/// <summary>
		/// PackValue の逆。MiniJSON と同じく Dictionary&lt;string, object&gt;・List&lt;object&gt;・long で返す
		/// </summary>
		public static object UnpackValue(BinaryUnpacker unpack)
		{
			// An int 7 packed as INTEGER comes back as a long 7. NULL and any unknown tag both
			// return null, and an unknown tag reads no further bytes.
			switch ((eVALUE)unpack.GetU8())
			{
				case eVALUE.BOOL:
					return unpack.GetBool();
				case eVALUE.INTEGER:
					return unpack.GetS64();
				case eVALUE.STRING:
					return unpack.GetString();
				case eVALUE.LIST:
				{
					ushort count = unpack.GetVVal();
					List<object> list = new List<object>(count);
					for (int i = 0; i < count; i++)
					{
						list.Add(UnpackValue(unpack));
					}
					return list;
				}
				case eVALUE.DICTIONARY:
				{
					ushort count = unpack.GetVVal();
					Dictionary<string, object> dict = new Dictionary<string, object>(count);
					for (int i = 0; i < count; i++)
					{
						string key = unpack.GetString();
						dict[key] = UnpackValue(unpack);
					}
					return dict;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// バトルサーバーとやりとりする電文。PID が電文の ID (NetworkCommon.cs の PID)
	/// </summary>
	public abstract class ProtocolBase : ProtocolData
	{
		public abstract ushort PID { get; }

		protected ProtocolBase()
		{
		}

		/// <summary>
		/// 受信した本体 (ID を除いた部分) から読む
		/// </summary>
		protected ProtocolBase(byte[] data)
		{
			// Unpack runs from this base constructor, after the derived class's field
			// initializers, so its nested parts already exist.
			Unpack(new BinaryUnpacker(data));
		}

		public byte[] GetBytes()
		{
			// Each call packs into a new BinaryPacker, so repeated calls repack the current field
			// values.
			BinaryPacker pack = new BinaryPacker();
			Pack(pack);
			return pack.GetBuffer();
		}
	}

	/// <summary>
	/// 本体のない電文
	/// </summary>
	public abstract class ProtocolEmpty : ProtocolBase
	{
		public override void Pack(BinaryPacker pack)
		{
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
		}
	}
}
