/*
 * Chat message whose text carries a JSON feed payload, parsed once when the object is built into a
 * typed FeedParameters. The base class copies the original message, and param holds the subtype
 * chosen by the "feed_type" field.
 */
using System.Collections.Generic;
using LANRIVEX;
using MiniJSON;

namespace LANRIVEX.Task
{
	public class FeedMessageData : ChatMessageData
	{
		public FeedParameters param { get; private set; }
		
		public FeedMessageData(ChatMessageData message) : base(message)
		{
			param = GetFeedParam(message.Message);
		}

		/// <summary>
		/// feedparamの文字列からfeedparamを作成
		/// </summary>
		/// <param name="param"></param>
		private FeedParameters GetFeedParam(string param)
		{
			var dict = (System.Collections.IDictionary)Json.Deserialize(param);
			// MiniJSON returns whole numbers as Int64, so the value is unboxed as long and then
			// narrowed to byte for the enum. An unrecognised type is logged and gets
			// NoneFeedParameters, so param is not left null.
			switch ((eFEED_TYPE)(byte)(System.Int64)dict["feed_type"])
			{
			case eFEED_TYPE.INVITE:
				return new InviteFeedParameters(dict);
			case eFEED_TYPE.GACHA:
				return new GachaFeedParameters(dict);
			case eFEED_TYPE.ARENA:
				return new ArenaFeedParameters(dict);
			case eFEED_TYPE.EVOLVE:
				return new EvolveFeedParameters(dict);
			case eFEED_TYPE.JEWEL:
				return new JewelFeedParameters(dict);
			case eFEED_TYPE.STORY_CLEAR:
				return new StoryClearFeedParameters(dict);
			default:
				TriLogger.LogError("unknown feed type. " + (System.Int64)dict["feed_type"]);
				return new NoneFeedParameters();
			}
		}
	}
}
