
/*
 * One row of the whisper target picker, holding the friend code used as the target, the displayed
 * name, appearance codes and relation flags. Values are set only in the constructor.
 */
namespace LANRIVEX.Task
{
	public class WhisperPlayerData
	{
		public WhisperPlayerData(string friend_code, string name, uint hairCode, uint faceCode, bool friend, bool same_guild)
		{
			FriendCode = friend_code;
			Name = name;
			HairCode = hairCode;
			FaceCode = faceCode;
			IsFirend = friend;
			IsSameGuild = same_guild;
		}
		
		/// <summary>ﾌﾚﾝﾄﾞｺｰﾄﾞ</summary>
		public string FriendCode{get;private set;}
		/// <summary>ﾌﾚﾝﾄﾞﾈｰﾑ</summary>
		public string Name{get;private set;}
		/// <summary>髪型コード</summary>
		public uint HairCode{get;private set;}
		/// <summary>顔コード</summary>
		public uint FaceCode{get;private set;}
		
		/// <summary>フレンドか</summary>
		public bool IsFirend{get;private set;}
		/// <summary>同じギルドか</summary>
		public bool IsSameGuild{get; private set;}
	}
}
