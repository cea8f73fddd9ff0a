/*
 * Fills the PvE header labels. Setup maps the text0 to text2 objects to GOLD, TREASURE and WING,
 * and UpdateLabel writes text to whichever of them were registered.
 */
using System.Collections.Generic;
using UnityEngine;

///アリーナ専用コンポーネント（中身はListされているPvEモード用プレハブコンポーネント）
public class BattleHeaderPvEComponent : GameObjectListComponentBase
{
	///Labelの種類
	public enum eLabel : byte
	{
		GOLD=0,
		TREASURE,
		WING
	}

	///Labelパーツの連想配列
	private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();

	///初期化
	protected override void Awake()
	{
		base.Awake();
	}

	///データ反映
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );
		switch( obj.name )
		{
		case "text0":
			this.Labels.Add( eLabel.GOLD,obj.obj.GetComponent<UILabel>() );
			break;
		case "text1":
			this.Labels.Add( eLabel.TREASURE,obj.obj.GetComponent<UILabel>() );
			break;
		case "text2":
			this.Labels.Add( eLabel.WING,obj.obj.GetComponent<UILabel>() );
			break;
		}
	}

	///指定されたLabelのテキストを書き換える
	public void UpdateLabel( eLabel label, string value )
	{
		// A label missing from the prefab makes the update a no-op rather than an error.
		if( !this.Labels.ContainsKey( label ) ) return;
		this.Labels[ label ].text = value;
	}
}
