/*
 * Shows a class name image by setting the attached UISprite's sprite name from a class code and a
 * leader flag; the sprite is fetched in Start, so SetData needs Start to have run.
 */
using UnityEngine;
using LANRIVEX.Tables;

[RequireComponent(typeof(UISprite))]
public class CharacterNameSpriteComponent : MonoBehaviour {

	private const string nameSpriteNameFormat 	  = "txt_job_{0}";
	private const string leaderNameSpriteNameFormat = "txt_job_L{0}";

	private UISprite				sprite;

	private void Start() {

		sprite = GetComponent<UISprite>();
	}

	public void SetData(eCLASS classCode, bool isLeader) {

		string spriteNameFormat = isLeader ? leaderNameSpriteNameFormat : nameSpriteNameFormat;
		// The enum is formatted as its number, so code 3 gives txt_job_3, or txt_job_L3 for a
		// leader.
		int code = (int)classCode;

		sprite.spriteName = string.Format(spriteNameFormat, code);
	}
}
