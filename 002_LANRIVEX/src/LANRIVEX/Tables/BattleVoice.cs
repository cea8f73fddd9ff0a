using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// The sound a character voice plays for one kind of battle line. Rows of battlevoice are keyed
	/// by a line id and grouped by voice_id.
	/// </summary>
	public class BattleVoice
	{
		public byte voice_id { get; protected set; }
		public eLINETYPE line_type { get; protected set; }
		public ushort sound_id { get; protected set; }

		public BattleVoice( Dictionary<string, int> headerColumns, string[] codes )
		{
			voice_id	= byte.Parse( codes[ headerColumns[ "voice_id" ] ] );
			line_type	= (eLINETYPE)int.Parse( codes[ headerColumns[ "line_type" ] ] );
			sound_id	= ushort.Parse( codes[ headerColumns[ "sound_id" ] ] );
		}

		public static Dictionary<byte, List<BattleVoice>> LoadFromCsv()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "battlevoice" );

			Dictionary<byte, List<BattleVoice>> dataDict = new Dictionary<byte, List<BattleVoice>>();

			foreach( var lineData in paramHolder.lineDict )
			{
				BattleVoice data = new BattleVoice( paramHolder.headerColumns, lineData.Value.Split( ',' ) );
				List<BattleVoice> list;
				if( !dataDict.TryGetValue( data.voice_id, out list ) )
				{
					list = new List<BattleVoice>();
					dataDict.Add( data.voice_id, list );
				}
				list.Add( data );
			}

			return dataDict;
		}

		/// <summary>
		/// The sound id of the voice's line, 0 when it has none; the line defaults to the normal
		/// attack (the voice preview).
		/// </summary>
		public static ushort LoadSoundFile( int voiceId, eLINETYPE lineType = eLINETYPE.NORMAL_ATTACK )
		{
			List<BattleVoice> list;
			if( G.battleVoiceDataHolder == null || !G.battleVoiceDataHolder.TryGetValue( (byte)voiceId, out list ) )
			{
				return 0;
			}

			BattleVoice voice = list.Find( data => data.line_type == lineType );
			return voice != null ? voice.sound_id : (ushort)0;
		}
	}
}
