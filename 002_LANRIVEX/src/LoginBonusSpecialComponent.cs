/*
 * A login bonus modal variant that adds an optional period label and a character portrait made of
 * body and face sprites. The optional widgets are looked up after the object list is set up and
 * stay null when absent. Setup adds the start and end dates to the base filling.
 * SetCharacterSprite is a coroutine that loads, in order, the body sprite, the face offset text
 * and then the face sprite, each finishing before the next starts.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using System.Collections;

public class LoginBonusSpecialComponent : LoginBonusBaseComponent {
	
	UILabel timeLabel;
	UI2DSprite bodySprite; //  立絵の体
	UI2DSprite faceSprite; //  立絵の顔

	/// <summary>
	/// Each lookup is guarded, so layouts without these children still work; when timeLabel is
	/// null, Setup skips the period text.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList(){
		if(CurrentGameObjectList.FindByName("text1") != null){
			timeLabel = CurrentGameObjectList.FindByName("text1").GetComponent<UILabel>();
		}
		if(CurrentGameObjectList.FindByName("sprite0") != null){
			bodySprite = CurrentGameObjectList.FindByName("sprite0").GetComponent<UI2DSprite>();
		}
		if(CurrentGameObjectList.FindByName("sprite1") != null){
			faceSprite = CurrentGameObjectList.FindByName("sprite1").GetComponent<UI2DSprite>();
		}
	}
	
	public override IEnumerator SetCharacterSprite(string image) {
		// An empty name, or a name that parses to id 0, ends the coroutine without loading
		// anything.
		if (image == string.Empty) {
			yield break;
		}
		
		var id = NyIDParser.ToIdForScenarioCharacter(image);
		if (id == 0) {
			yield break;
		}
		
		var folderPath = DataPathManager.ScenarioCharacterPrefabFolderPath(id);
		
		var loader = G.dataloadManager;
		var dataLoader = G.dataloadManager.TalkSceneDataLoader;

		var bodyPath = folderPath + NyIDParser.ScenarioCharacterBodyIdString(id);
		yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(bodyPath
		                                                                , new System.Action<Sprite>((sprite) => {
			bodySprite.sprite2D = sprite;
			bodySprite.MakePixelPerfect();
		})));

		Vector2 FaceOffset;
		// Reads a text asset at the same path as the body to place the face; if none is returned,
		// the face keeps its current position.
		yield return loader.StartCoroutine(dataLoader.LoadAsTextAsset(bodyPath
		                                                              , new System.Action<TextAsset>((textAsset) => {
			if (textAsset != null) {
				FaceOffset = ScenarioCharacter.AnalysisFaceOffset(textAsset.text);
				faceSprite.transform.localPosition = new Vector3(FaceOffset.x, FaceOffset.y, 0f);
			}
		})));

		yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(folderPath + NyIDParser.ScenarioCharacterFaceIdString(id), new System.Action<Sprite>((sprite) => {
			faceSprite.sprite2D = sprite;
			faceSprite.MakePixelPerfect();
		})));

	}
	
	public override void Setup(LANRIVEX.Api.LoginBonusReceipt receipt){
		SetTitle(receipt.LoginBonusSchedule.Title);
		SetupItems(receipt);
		DisableButton(false);
		if(timeLabel != null){
			// StartAt and EndAt are cast to uint Unix seconds and printed as a range in the form
			// yyyy/MM/dd~yyyy/MM/dd.
			timeLabel.text = ((uint)receipt.LoginBonusSchedule.StartAt).UnixTimeToDateTime().ToString("yyyy/MM/dd") 
				+ "~"+((uint)receipt.LoginBonusSchedule.EndAt).UnixTimeToDateTime().ToString("yyyy/MM/dd");
		}
	}
}
