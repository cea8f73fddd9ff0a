/*
 * Animates an item's exp gauge and level as they climb from a before state to an after state, one
 * step per frame. Initialize supplies the widgets. Play starts a per-frame subscription that
 * advances beforeItem and redraws through UpdateUI. Skip jumps the display to the final state,
 * stops the subscription and runs the callback.
 */
using UnityEngine;
using UniRx;
using System;

public class ItemEnhanceLevelUpAnimation : ObservableMonoBehaviour
{
    private ItemInfo beforeItem;
    private ItemInfo afterItem;

    private UISprite expGaugeSprite;
    private UILabel expLabel;
    private UILabel beforeLevelLabel;
    private UILabel afterLevelLabel;
    private Art_UIPlayTweens levelUpAnimation;

    private Action OnComplete;
    private IDisposable animationDisposable;

    public void Initialize(UISprite gauge, UILabel label, Art_UIPlayTweens animation, UILabel beforeLevelLabel, UILabel afterLevelLabel)
    {
        expGaugeSprite = gauge;
        expLabel = label;
        levelUpAnimation = animation;
        this.beforeLevelLabel = beforeLevelLabel;
        this.afterLevelLabel = afterLevelLabel;
    }

    public void Play(ItemInfo before, ItemInfo after, Action onComplete)
    {
        beforeItem = before;
        afterItem = after;
        afterLevelLabel.text = after.Level.ToString();
        OnComplete = onComplete;

        // Disposing the previous subscription keeps a single animation running when Play is called
        // again.
        if (animationDisposable != null)
            animationDisposable.Dispose();

        animationDisposable = UpdateAsObservable()
            .Subscribe(_ =>
            {
                uint needNextLevelExp = beforeItem.GetNeedNextLevelExp();

                // Each frame adds 5% of the exp needed for the next level, rounded up. With 100
                // needed that is 5 per frame, about 20 frames per level.
                beforeItem.Exp += (ushort)System.Math.Ceiling(needNextLevelExp * 0.05f);
                G.audioManager.PlaySE(1005, eSOUNDPRIORITY.SYSTEM_SE);

                // The gauge was filled by the previous frame's UpdateUI, so a full gauge resets
                // Exp to 0 and raises Level before the end check.
                if (expGaugeSprite.fillAmount >= 1.0)
                {
                    beforeItem.Exp = 0;
                    beforeItem.Level++;

                    levelUpAnimation.Play();
                    G.audioManager.PlaySE(1004, eSOUNDPRIORITY.SYSTEM_SE);
                }
                var updateInfo = beforeItem;
                // Once both level and exp reach the target, Skip draws afterItem, stops the
                // subscription and runs the callback.
                if (beforeItem.Level >= afterItem.Level && beforeItem.Exp >= afterItem.Exp)
                    Skip(OnComplete);
                else
                    UpdateUI(updateInfo);
            })
            .AddTo(this);
    }

    private void UpdateUI(ItemInfo itemInfo)
    {
        uint needExp = itemInfo.GetNeedNextLevelExp();
        // Exp 30 of 100 needed gives a fill of 0.3 and the label "70"; at max level the label
        // shows a fixed string instead.
        expGaugeSprite.fillAmount = itemInfo.Exp / (float)itemInfo.GetNeedNextLevelExp();
        expLabel.text = !itemInfo.IsLevelMax() ? (needExp - itemInfo.Exp).ToString() : LANRIVEX.Tables.String.ConvertString((uint)ItemDetailInfoString.REMAINING_EXP_NUMBER_LEVEL_MAX);
        beforeLevelLabel.text = itemInfo.Level.ToString();
    }

    public void Skip(Action onComplete)
    {
        UpdateUI(afterItem);
        if (animationDisposable != null)
            animationDisposable.Dispose();
        if (onComplete != null)
            onComplete();
    }
}
