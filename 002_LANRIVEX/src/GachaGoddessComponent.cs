/*
 * Plays the goddess animation in which one ray object per draw is visible. After the child list is
 * set up, rays named gacha1 to gachaN are collected, and PlayGoddessAnimation shows the first
 * gachaCount rays and then plays the tween with the end callback.
 */
using System.Collections.Generic;

using UnityEngine;

public class GachaGoddessComponent : GameObjectListComponentBase
{
	public Art_UIPlayTweens playTweens;

	List<GameObject> rays = new List<GameObject>();

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch (obj.name) 
		{
		case "tween0":
			playTweens = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		}
	}
	
	protected override void InitializeAfterSetupGameObjectList()
	{
		var list = CurrentGameObjectList;
		for( int i = 0 ; i < Constants.GACHA_MULTIPLE_NUM ; ++i )
		{
			rays.Add( list.FindByName( "gacha" + (i+1).ToString() ) );
		}
	}

	public void PlayGoddessAnimation( int gachaCount , System.Action onAnimationEnd )
	{	
		for( int i = 0 ; i < rays.Count ; ++i )
		{
			// Shows the rays with an index below gachaCount. A count of 1 shows only gacha1, and a
			// count of N or more shows all of them.
			NGUITools.SetActive( rays[i], i < gachaCount );
		}

		playTweens.Play( onAnimationEnd );
	}
}
