/*
 * Converts objects to and from MessagePack bytes by reflection. Serialize and Deserialize hand a
 * writer or reader to the recursive Write and Read, which choose a shape from the runtime or
 * declared type: nil, enum number, primitive, binary, map, array, or a map of tagged members for
 * any other class. Members scans a type and its bases once and keeps the list in a static per-type
 * cache shared by all instances and threads. Both directions use that list, so key order on write
 * follows the order found there.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using MessagePack;

namespace Belterio.Serialization
{
	/// <summary>
	/// MessagePack serializer of the API classes. An object is a map keyed by the SerializeInfo
	/// names of its members (those of its base classes too); lists and arrays are arrays,
	/// dictionaries maps, enums their number, byte arrays binary, null nil.
	/// Reading, a key that is not optional must be in the map; an optional key may be missing and
	/// the member keeps its default. Writing, an optional member that is null is left out.
	/// </summary>
	public class MsgPackSerializer : ISerializer
	{
		/// <summary>
		/// One tagged property or field. Members fills in either Property or Field, never both, and
		/// Get and Set use the property whenever it is non-null.
		/// </summary>
		class Member
		{
			public string Key;
			public bool Optional;
			public Type Type;
			public PropertyInfo Property;
			public FieldInfo Field;

			public object Get(object obj)
			{
				return Property != null ? Property.GetValue(obj) : Field.GetValue(obj);
			}

			public void Set(object obj, object value)
			{
				if (Property != null)
					Property.SetValue(obj, value);
				else
					Field.SetValue(obj, value);
			}
		}

		/// <summary>
		/// Filled lazily by Members; a type's list is built on first use and reused for every later
		/// write and read of that type.
		/// </summary>
		static readonly ConcurrentDictionary<Type, List<Member>> s_members = new ConcurrentDictionary<Type, List<Member>>();

		public byte[] Serialize(object obj)
		{
			ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
			MessagePackWriter writer = new MessagePackWriter(buffer);
			Write(ref writer, obj);
			// Flush moves the writer's pending bytes into the buffer; without it WrittenSpan can
			// come up short.
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public T Deserialize<T>(byte[] data) where T : class
		{
			MessagePackReader reader = new MessagePackReader(data);
			return (T)Read(ref reader, typeof(T));
		}

		static void Write(ref MessagePackWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}
			Type type = value.GetType();
			if (type.IsEnum)
			{
				// Enums go out as their number widened to long, and Read turns that number back
				// with Enum.ToObject.
				writer.Write(Convert.ToInt64(value));
				return;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.String: writer.Write((string)value); return;
				case TypeCode.Boolean: writer.Write((bool)value); return;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				// Signed types and unsigned ones up to 32 bits all fit in a long, so one call
				// covers them; UInt64 has its own case because values above long.MaxValue would
				// not fit.
				case TypeCode.Int64: writer.Write(Convert.ToInt64(value)); return;
				case TypeCode.UInt64: writer.Write((ulong)value); return;
				case TypeCode.Single: writer.Write((float)value); return;
				case TypeCode.Double: writer.Write((double)value); return;
			}
			// Checked before IList, which byte[] also implements; without this check a byte array
			// would go out as an array of numbers instead of binary.
			if (value is byte[])
			{
				writer.Write((byte[])value);
				return;
			}
			if (value is IDictionary)
			{
				IDictionary map = (IDictionary)value;
				writer.WriteMapHeader(map.Count);
				foreach (DictionaryEntry entry in map)
				{
					Write(ref writer, entry.Key);
					Write(ref writer, entry.Value);
				}
				return;
			}
			if (value is IList)
			{
				IList list = (IList)value;
				writer.WriteArrayHeader(list.Count);
				foreach (object item in list)
				{
					Write(ref writer, item);
				}
				return;
			}

			// The map header needs its count first, so a first pass counts the members that will
			// be written: required ones always, optional ones only when non-null. Example: three
			// members, one optional and null, give a map of 2.
			List<Member> members = Members(type);
			int count = 0;
			foreach (Member m in members)
			{
				if (!m.Optional || m.Get(value) != null)
					count++;
			}
			writer.WriteMapHeader(count);
			foreach (Member m in members)
			{
				object v = m.Get(value);
				if (m.Optional && v == null)
					continue;
				writer.Write(m.Key);
				Write(ref writer, v);
			}
		}

		static object Read(ref MessagePackReader reader, Type type)
		{
			if (reader.TryReadNil())
			{
				// Nil read into a non-nullable value type gives its default, for example 0 for
				// int; for reference and Nullable types it gives null.
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum)
			{
				return Enum.ToObject(type, reader.ReadInt64());
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.String: return reader.ReadString();
				case TypeCode.Boolean: return reader.ReadBoolean();
				case TypeCode.SByte: return reader.ReadSByte();
				case TypeCode.Byte: return reader.ReadByte();
				case TypeCode.Int16: return reader.ReadInt16();
				case TypeCode.UInt16: return reader.ReadUInt16();
				case TypeCode.Int32: return reader.ReadInt32();
				case TypeCode.UInt32: return reader.ReadUInt32();
				case TypeCode.Int64: return reader.ReadInt64();
				case TypeCode.UInt64: return reader.ReadUInt64();
				case TypeCode.Single: return reader.ReadSingle();
				case TypeCode.Double: return reader.ReadDouble();
			}
			if (type == typeof(byte[]))
			{
				return reader.ReadBytes().Value.ToArray();
			}
			if (type == typeof(object))
			{
				// For a declared object the shape is unknown, so the library's own deserializer
				// builds the result from the data.
				return MessagePackSerializer.Deserialize<object>(ref reader);
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				int length = reader.ReadArrayHeader();
				Array array = Array.CreateInstance(element, length);
				for (int i = 0; i < length; i++)
				{
					array.SetValue(Read(ref reader, element), i);
				}
				return array;
			}
			if (type.IsGenericType)
			{
				Type definition = type.GetGenericTypeDefinition();
				Type[] arguments = type.GetGenericArguments();
				// Dictionary and IDictionary targets both get a Dictionary; a repeated key in the
				// data overwrites the earlier value.
				if (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>))
				{
					IDictionary map = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments));
					int count = reader.ReadMapHeader();
					for (int i = 0; i < count; i++)
					{
						object key = Read(ref reader, arguments[0]);
						map[key] = Read(ref reader, arguments[1]);
					}
					return map;
				}
				if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(IEnumerable<>) || definition == typeof(ICollection<>))
				{
					IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(arguments));
					int length = reader.ReadArrayHeader();
					for (int i = 0; i < length; i++)
					{
						list.Add(Read(ref reader, arguments[0]));
					}
					return list;
				}
			}

			// The true argument lets a non-public parameterless constructor be used.
			object obj = Activator.CreateInstance(type, true);
			List<Member> members = Members(type);
			bool[] found = new bool[members.Count];
			int entries = reader.ReadMapHeader();
			for (int i = 0; i < entries; i++)
			{
				// Keys are read as strings and matched against the member list by linear search;
				// an unknown key's value is skipped so the reader stays aligned.
				string key = reader.ReadString();
				int index = members.FindIndex(m => m.Key == key);
				if (index < 0)
				{
					reader.Skip();
					continue;
				}
				// A key repeated in the map sets the member again, so its last value stays.
				members[index].Set(obj, Read(ref reader, members[index].Type));
				found[index] = true;
			}
			// Required keys are checked only after the whole map is read, so the error names the
			// first missing one in member order.
			for (int i = 0; i < members.Count; i++)
			{
				if (!found[i] && !members[i].Optional)
				{
					throw new MessagePackSerializationException(type.Name + ": the required key \"" + members[i].Key + "\" is missing");
				}
			}
			return obj;
		}

		/// <summary>
		/// The members of the type that carry SerializeInfo, its base classes' included.
		/// </summary>
		static List<Member> Members(Type type)
		{
			return s_members.GetOrAdd(type, t =>
			{
				List<Member> members = new List<Member>();
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				// Walks from the type toward object, taking only each level's own members, so the
				// derived type comes first. When two members share a key the first found is kept,
				// so a derived member hides a base one and, within a level, a property wins over a
				// field.
				for (Type current = t; current != null && current != typeof(object); current = current.BaseType)
				{
					foreach (PropertyInfo p in current.GetProperties(flags))
					{
						SerializeInfoAttribute info = p.GetCustomAttribute<SerializeInfoAttribute>(true);
						if (info != null && !members.Exists(m => m.Key == info.Key))
							members.Add(new Member { Key = info.Key, Optional = info.Optional, Type = p.PropertyType, Property = p });
					}
					foreach (FieldInfo f in current.GetFields(flags))
					{
						SerializeInfoAttribute info = f.GetCustomAttribute<SerializeInfoAttribute>(true);
						if (info != null && !members.Exists(m => m.Key == info.Key))
							members.Add(new Member { Key = info.Key, Optional = info.Optional, Type = f.FieldType, Field = f });
					}
				}
				return members;
			});
		}
	}
}
