/*
 * Counts a skill name label up from a starting level to the item's Skill1Lv, playing the tween
 * once per level, then calls the completion callback. Skip jumps straight to the final name and
 * runs the callback at most once.
 */
using UnityEngine;

public class EnhanceSkillLevelupAnimation : MonoBehaviour
{
	private UILabel skillnameLabel;

	private Art_UIPlayTweens levelUpAnimation;

	private Art_UIPlayTweens stopAnimation;

	private System.Action OnComplete;

	private int beforeLevel;

	private ItemInfo afterItemInfo;

	private LANRIVEX.Tables.Skill skillMaster;

	public void Initialize(UILabel levelLabel, Art_UIPlayTweens animation, Art_UIPlayTweens stopAnim)
	{
		skillnameLabel = levelLabel;
		levelUpAnimation = animation;
		stopAnimation = stopAnim;
	}

	public void Play(int before, ItemInfo after, System.Action onComplete)
	{
		beforeLevel = before;
		afterItemInfo = after;
		OnComplete = onComplete;
		skillMaster = new LANRIVEX.Tables.Skill(afterItemInfo.Master.skill1);
		LevelUp();
	}

	private void LevelUp()
	{
		// Each tween's completion calls back here; for example, going from 2 to 4 plays the tween
		// for levels 3 and 4 and then completes.
		if (beforeLevel < afterItemInfo.Skill1Lv)
		{
			PlayAnimation(++beforeLevel);
		}
		else if (OnComplete != null)
		{
			OnComplete();
		}
	}

	private void PlayAnimation(int level)
	{
		UpdateSkillName(level);
		levelUpAnimation.Play(LevelUp);
	}

	private void UpdateSkillName(int currentLevel)
	{
		// Level 1 shows the bare name, and level 3 shows the name followed by " + 2".
		skillnameLabel.text = skillMaster.oneLineSkillName + ((currentLevel <= 1) ? string.Empty : (" + " + (currentLevel - 1)));
	}

	public void Skip()
	{
		beforeLevel = afterItemInfo.Skill1Lv;
		UpdateSkillName(afterItemInfo.Skill1Lv);
		System.Action complete = OnComplete;
		// The callback is cleared before it is called, so a later tween completion cannot run it a
		// second time.
		OnComplete = null;
		if (complete != null)
		{
			complete();
		}
	}

	public void Close()
	{
		stopAnimation.Play();
	}
}
