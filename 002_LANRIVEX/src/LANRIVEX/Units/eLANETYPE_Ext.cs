/*
 * Extension helpers for lanes: two methods return new lane arrays on each call, and AbsolutePos
 * names where a lane appears on screen relative to the local player's lane.
 */
namespace LANRIVEX.Units
{
	public static class eLANETYPE_Ext
	{
		public static eLANETYPE[] CenterLeftRight()
		{
			return new eLANETYPE[] { eLANETYPE.CENTER, eLANETYPE.LEFT, eLANETYPE.RIGHT };
		}

		public static eLANETYPE[] LeftRight()
		{
			return new eLANETYPE[] { eLANETYPE.LEFT, eLANETYPE.RIGHT };
		}

		// 画面上に＋なので
		//	自分がCENTERの場合
		//		レーン対象
		//			CENTER	center
		//			LEFT	left
		//			RIGHT	right
		//	自分がLEFTの場合
		//		レーン対象
		//			CENTER	right
		//			LEFT	center
		//			RIGHT	left
		//	自分がRIGHTの場合
		//		レーン対象
		//			CENTER	left
		//			LEFT	right
		//			RIGHT	center
		public static string AbsolutePos(this eLANETYPE lane)
		{
			// Without a stage task the local player is taken to be in CENTER.
			var myLane = eLANETYPE.CENTER;
			if (G.g_stageTask != null)
			{
				myLane = G.g_stageTask.m_myLane;
			}

			switch (myLane)
			{
			case eLANETYPE.CENTER:
				switch (lane)
				{
				case eLANETYPE.CENTER:
				// BOSS is placed like CENTER for every player lane.
				case eLANETYPE.BOSS:
					return "center";
				case eLANETYPE.LEFT:
					return "left";
				case eLANETYPE.RIGHT:
					return "right";
				}
				break;
			case eLANETYPE.LEFT:
				switch (lane)
				{
				case eLANETYPE.CENTER:
				case eLANETYPE.BOSS:
					// Example: a player in LEFT sees the CENTER lane to the right and its own lane
					// at center.
					return "right";
				case eLANETYPE.LEFT:
					return "center";
				case eLANETYPE.RIGHT:
					return "left";
				}
				break;
			case eLANETYPE.RIGHT:
				switch (lane)
				{
				case eLANETYPE.CENTER:
				case eLANETYPE.BOSS:
					return "left";
				case eLANETYPE.LEFT:
					return "right";
				case eLANETYPE.RIGHT:
					return "center";
				}
				break;
			}

			// Any other player lane, or a target lane outside the four handled, throws.
			throw new System.Exception("no support convertion. myLane:" + myLane + " lane:" + lane);
		}
	}
}
