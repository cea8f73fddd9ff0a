/*
 * Sends an ItemEquipJewelRequest naming an item, a jewel and a socket to item/equip_jewel. The
 * MessagePack reply is decoded into an ItemEquipJewelResponse and read through ApiResponse.
 */
namespace LANRIVEX.Api
{
	public class ApiItemEquipJewel : ApiBase
	{
		public ApiItemEquipJewel(ItemEquipJewelRequest request)
		{
			this.Request = request;
			this.Url = "item/equip_jewel";
		}

		/// <summary>
		/// Only the constructor assigns this; the caller's object is kept by reference, not copied.
		/// </summary>
		public ItemEquipJewelRequest Request { get; private set; }

		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			return serializer.Serialize(this.Request);
		}
		
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
			// This type matches the cast in ApiResponse.
			this.Response = serializer.Deserialize<ItemEquipJewelResponse>(bytes);
		}

		// レスポンス取得用
		public ItemEquipJewelResponse ApiResponse { get {return (ItemEquipJewelResponse)this.Response;} }

		//---------------------------------------------------------------------
		// Overrride func
		//---------------------------------------------------------------------
		protected override void onSetParameter (System.Collections.IDictionary response)
		{
		}
	}
}
