/*
 * Runs the voice picker popup. SetUp fills the face sprites, the class label and a list of every
 * voice from the voice data holder, and the popup's selection is kept as ActiveVoiceId. Play
 * previews that voice, OK passes it to OnOk and closes, and Close only closes. The collision
 * object is shown when opening and hidden only after the close tween ends, and named child objects
 * are bound in SetupByGameObjectData, which must happen before SetUp or Open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using Tables = LANRIVEX.Tables;

public class CharacterEditVoiceComponent : GameObjectListComponentBase
{
	private UISprite classSprite;
	private GameObject uiCollision;

	private GrpFaceIcon faceIcon;
	/// <summary>
	/// Wraps the hair and face sprites found in the "list0" object list.
	/// </summary>
	private class GrpFaceIcon
	{
		private UISprite hairSprite;
		private UISprite faceSprite;
		public GrpFaceIcon(Art_GameObjectList objlist)
		{
			hairSprite = objlist.FindByName("icon0").GetComponent<UISprite>();
			faceSprite = objlist.FindByName("icon1").GetComponent<UISprite>();
		}

		public void SetHairSprite(string hairSpriteName)
		{
			hairSprite.spriteName = hairSpriteName;
		}
		public void SetFaceSprite(string faceSpriteName)
		{
			faceSprite.spriteName = faceSpriteName;
		}
	}

	private GrpPopupList voicePopupList;
	/// <summary>
	/// Wraps the popup and its name label from the "list1" list; ActiveVoiceId is the voice that OK
	/// and Play use.
	/// </summary>
	private class GrpPopupList
	{
		public int ActiveVoiceId { get; private set; }

		private UIPopupList voicePopupList;
		private UILabel voiceNameLabel;
		public GrpPopupList(Art_GameObjectList objlist)
		{
			voicePopupList = objlist.FindByName("button0").GetComponent<UIPopupList>();
			voiceNameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
		}
		/// <summary>
		/// Clears the popup and shows the starting voice's name, then adds one entry per voice with
		/// its localized label as text and its id as data.
		/// </summary>
		public void SetUp(int voiceId) {
			voicePopupList.Clear();

			var voiceName = Tables.Voice.GetVoiceName(voiceId);
			voiceNameLabel.text = voiceName;
			ActiveVoiceId = voiceId;

			EventDelegate.Add(voicePopupList.onChange, this.PushChange);

			G.voiceDataHolder.ForEach((Tables.Voice voice)=> {
				voicePopupList.AddItem(LANRIVEX.Tables.String.ConvertString(voice.file_id), voice.id);
			});

		}

		private void PushChange()
		{
			// UIPopupList.current is the popup raising onChange; its data is the voice id stored
			// by AddItem, converted back to an int.
			voiceNameLabel.text = UIPopupList.current.value;
			ActiveVoiceId = Convert.ToInt32(UIPopupList.current.data);
		}
	}

	enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	public Action<int> OnOk;

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData(obj);

		switch(obj.name)
		{
			case "list0":
				faceIcon = new GrpFaceIcon( obj.obj.GetComponent<Art_GameObjectList>() );
				break;
			case "list1":
				voicePopupList = new GrpPopupList( obj.obj.GetComponent<Art_GameObjectList>() );
				break;
			case "button0":
				var playButton = obj.GetComponent<UIButton>();
				EventDelegate.Add(playButton.onClick, this.PushPlay);
				break;
			case "button1":
				var closeButton = obj.GetComponent<UIButton>();
				EventDelegate.Add(closeButton.onClick, this.PushClose);
				break;
			case "button2":
				var okButton = obj.GetComponent<UIButton>();
				EventDelegate.Add(okButton.onClick, this.PushOk);
				break;
			case "text0":
				var voiceText = obj.GetComponent<UILabel>();
				voiceText.text = LANRIVEX.Tables.String.ConvertString(115559);
				break;
			case "text1":
				var playText = obj.GetComponent<UILabel>();
				playText.text = LANRIVEX.Tables.String.ConvertString(115557);
				break;
			case "text2":
				var closeText = obj.GetComponent<UILabel>();
				closeText.text = LANRIVEX.Tables.String.ConvertString(115537);
				break;
			case "icon0":
				classSprite = obj.GetComponent<UISprite>();
				break;
			case "tween0":
				anim.Add( eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
				// Each tween gets an observer attached as soon as it is bound.
				anim[eANIMATION.OPEN].AttachTweenObserver();
				break;
			case "tween1":
				anim.Add( eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
				anim[eANIMATION.CLOSE].AttachTweenObserver();
				break;
			case "collision":
				uiCollision = obj.obj;
				break;
		}
	}

	/// <summary>
	/// The class label uses the same naming as the edit screen: "txt_job_" plus the class's byte
	/// value.
	/// </summary>
	public void SetUp(uint haircode, uint facecode, eCLASS classCode, int voiceId)
	{
		faceIcon.SetHairSprite( FaceIconComponent.GetHairSpriteName(haircode) );
		faceIcon.SetFaceSprite( FaceIconComponent.GetFaceSpriteName(facecode) );
		classSprite.spriteName = string.Format("txt_job_{0}", (byte)classCode);
		voicePopupList.SetUp(voiceId);
	}

	public void Open()
	{
		// The collision object is shown before the open tween starts.
		uiCollision.SetActive(true);
		this.anim[eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		this.anim[eANIMATION.CLOSE].Play(()=>{
			uiCollision.SetActive(false);
		});
	}

	private void PushOk()
	{
		G.audioManager.PlaySE( (ushort)1001, eSOUNDPRIORITY.SYSTEM_SE );
		// OnOk is called without a null check, so it must be assigned before OK can be pressed.
		this.OnOk(voicePopupList.ActiveVoiceId);
		this.Close();
	}

	private void PushClose()
	{
		G.audioManager.PlaySE( (ushort)1001, eSOUNDPRIORITY.SYSTEM_SE );
		this.Close();
	}

	private void PushPlay()
	{
		// Nothing plays for the no-voice constant, and a load result of 0 is treated as no sound.
		if(voicePopupList.ActiveVoiceId != Constants.CHARACTER_VOICE_NONE)
		{
			var pcm = BattleVoice.LoadSoundFile(voicePopupList.ActiveVoiceId);
			if(pcm != 0)
			{
				G.audioManager.PlayBattleVoice(pcm);
			}
		}
	}
}
