using System;

namespace Belterio.Serialization
{
	/// <summary>
	/// Names the MessagePack map key of a property or field. A key that is not optional must be
	/// present when the map is read; an optional key may be absent, and the member then keeps its
	/// default value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class SerializeInfoAttribute : Attribute
	{
		public SerializeInfoAttribute(string key, bool optional = false)
		{
			Key = key;
			Optional = optional;
		}

		/// <summary>
		/// マップのキー
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// true: キーが無くてもよい
		/// </summary>
		public bool Optional { get; private set; }
	}
}
