/*
 * Fills a unit from a network character with its name, class and HP as sent. The fresh attributes
 * hold only max_hp, and every other attribute stays 0.
 */
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Units
{
	public partial class UnitParam
	{
		/// <summary>
		/// 通信で届いたキャラクタ (能力値はサーバが持つので、HPと最大HPだけ)
		/// </summary>
		public void SetPlayerParam(ProtocolCharacter record)
		{
			Name		= record.name;
			ClassCode	= (eCLASS)record.classCode;
			Attributes	= new AttributeData();
			Attributes.max_hp = record.maxHp;
			Hp			= record.hp;
		}
	}
}
