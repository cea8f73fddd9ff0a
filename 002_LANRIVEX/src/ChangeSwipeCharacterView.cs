/*
 * Shows a row of character models that the player turns left or right by swipe or button. In
 * Awake, each slot transform in Characters is copied into a fixed stand position. SetPlayerModel
 * then starts a coroutine that waits for the models to load. Once they are ready, it parents each
 * model under its model root, places the slots, and enables the buttons. ChangePosition tweens
 * every slot to a neighbouring stand position and advances ModelIndexOffset, from which the
 * center, left and right classes are read. Two countdowns, ticked in LateUpdate, make IsMoving and
 * IsTurnPlaying true while a move or a turn is playing.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Units;

public class ChangeSwipeCharacterView : ObservableMonoBehaviour
{
	[SerializeField]
	private List<Transform> Characters = new List<Transform>();

	/// <summary>
	/// Fixed copies of the slots' starting poses, made in Awake; the Characters slots move between
	/// these and the copies never move.
	/// </summary>
	private List<Transform> CharactersStandpos = new List<Transform>();

	[SerializeField]
	private List<Transform> CharactersModelRoot = new List<Transform>();

	private List<PlayerModel> characterModels = new List<PlayerModel>();

    /// <summary>
    /// How many stand positions the slots are shifted by, kept in 0..count-1 through RepeatIndex.
    /// </summary>
    private int ModelIndexOffset { get; set; }

    private const float SwipeMoveTime = 0.5f;

    [SerializeField]
	private UIButton leftMoveButton;
    [SerializeField]
    private UIButton rightMoveButton;

    [SerializeField]
    private SwipeComponent swipeComponent;

    public Action<eCLASS> OnMove;

    private ReactiveProperty<eMoveType> moveState = new ReactiveProperty<eMoveType>();

    public enum eMoveType : byte
    {
        Idle,
        Left,
        Right,
    }

    [SerializeField] private bool isBackTeleportMove;

    private GameObject standopsObjects;

    public override void Awake()
    {
        base.Awake();
        ModelIndexOffset = 0;

        // Parent object for the stand-position copies, on the same layer as this view.
        standopsObjects = new GameObject("StandposObjects");
        standopsObjects.layer = gameObject.layer;
        standopsObjects.transform.SetParentAndReset(transform);
        // The copies must be taken here, before any move, so they record the slots' initial
        // layout.
        CharactersStandpos = CloneTransformList(Characters);

        moveState
            .Where(type => type != eMoveType.Idle)
            .ThrottleFirst(TimeSpan.FromSeconds(0.6f))
            .Subscribe(type => Move(type))
            .AddTo(this);

        var swipeRightStream = Observable.FromEvent(
            h => EventDelegate.Add(swipeComponent.onSwipeRight, new EventDelegate.Callback(() => h())),
            r => EventDelegate.Remove(swipeComponent.onSwipeRight, new EventDelegate.Callback(() => r())));
        var swipeLeftStream = Observable.FromEvent(
            h => EventDelegate.Add(swipeComponent.onSwipeLeft, new EventDelegate.Callback(() => h())),
            r => EventDelegate.Remove(swipeComponent.onSwipeLeft, new EventDelegate.Callback(() => r())));

        // ThrottleFirst lets only the first swipe in each 0.6 s window through, which is slightly
        // longer than the 0.5 s move.
        swipeRightStream.ThrottleFirst(TimeSpan.FromSeconds(0.6f))
			.Subscribe(_ => Move(eMoveType.Right))
			.AddTo(this);
        swipeLeftStream.ThrottleFirst(TimeSpan.FromSeconds(0.6f))
            .Subscribe(_ => Move(eMoveType.Left))
            .AddTo(this);

        // Button clicks are not throttled by time; Move itself drops them while IsMoving is true.
        EventDelegate.Add(leftMoveButton.onClick, new EventDelegate.Callback(() => Move(eMoveType.Left)));
        EventDelegate.Add(rightMoveButton.onClick, new EventDelegate.Callback(() => Move(eMoveType.Right)));

        SoundTriggerComponent.AddSoundComponent(leftMoveButton.gameObject, SoundTriggerComponent.eSoundType.SE_PUSH);
        SoundTriggerComponent.AddSoundComponent(rightMoveButton.gameObject, SoundTriggerComponent.eSoundType.SE_PUSH);

        // The buttons stay disabled until LinkModels has finished placing the models.
        leftMoveButton.isEnabled = false;
        rightMoveButton.isEnabled = false;
    }

    private void OnDestory()
    {
        UnlinkModel();
    }

    private void LateUpdate()
    {
        UpdateMoveWait();
        UpdateRotateWait();
    }

    /// <summary>
    /// Instantiates each transform under standopsObjects at the same world position, named with an
    /// "sp_" prefix. It strips all children, so only the pose is kept.
    /// </summary>
    private List<Transform> CloneTransformList(List<Transform> original)
    {
        var clones = new List<Transform>(original.Count);
        for(int i = 0; i < original.Count; ++i)
        {
            var clone = Instantiate(original[i]);
            clone.parent = standopsObjects.transform;
            clone.name = "sp_" + original[i].name;
            clone.position = original[i].position;
			clone.gameObject.DestroyAllChildren();
			clones.Add(clone);
        }
        return clones;
    }
    
    /// <summary>
    /// Wraps an index into 0..count-1. With count 3, index 4 gives 1 and index -1 gives (3-1)%3 =
    /// 2. Negative input wraps this way from -count upward. The modulo throws when there are no
    /// stand positions.
    /// </summary>
    private int RepeatIndex(int index)
    {
	    int count = CharactersStandpos.Count;
		if (index >= 0)
		{
			return index % count;
		}
		else
	    {
		    return System.Math.Abs((count + index) % count);
	    }
	}

    public bool IsModelLinkEnd { get; private set; }
    /// <summary>
    /// Setting CenterModelIndex turns the center model's index into a slot offset. For example,
    /// index 2 with 3 positions gives ModelIndexOffset = RepeatIndex(-2) = 1. If no model matches,
    /// FindIndex's -1 is used as the index. Any link still running is stopped before a new one
    /// starts.
    /// </summary>
    public void SetPlayerModel(List<PlayerModel> models, eCLASS centerClasscode)
    {
        IsModelLinkEnd = false;

        characterModels = models;

        CenterModelIndex = characterModels.FindIndex(model => model.Param.ClassCode == centerClasscode);

        UpdateAsObservable().Subscribe(_ => {
            characterModels.ForEach(model => model.LateUpdate());
        }).AddTo(this);

        UnlinkModel();
        linkModelRunning = LinkModels();
        StartCoroutine(linkModelRunning);
    }

    private System.Collections.IEnumerator linkModelRunning;
    /// <summary>
    /// Waits until every model is ready, then initializes them, parents them to their roots, and
    /// snaps the slots into place. It waits one fixed update before parenting and another before
    /// enabling the buttons and setting IsModelLinkEnd.
    /// </summary>
    private System.Collections.IEnumerator LinkModels()
    {
        while (IsModelReady() == false) yield return null;

        // Unity's == reports a destroyed object as null, so the coroutine ends if the view was
        // destroyed during the wait.
        if (gameObject == null) yield break;

        for (int i = 0; i < characterModels.Count; ++i)
        {
            CharacterInitialize(characterModels[i]);
        }

        yield return new WaitForFixedUpdate();

        if (gameObject == null) yield break;

        for (int i = 0; i < characterModels.Count; ++i)
        {
            // Model i goes under root i, so there must be at least as many roots as models.
            characterModels[i].UnitObject.transform.SetParentAndReset(CharactersModelRoot[i]);
        }

        // Direction 0 places the slots for the current offset without shifting them, but it still
        // starts the 0.5 s move timer.
        ChangePosition(0);

        for (var i = 0; i < characterModels.Count; ++i)
        {
            characterModels[i].Fighting();
        }

        yield return new WaitForFixedUpdate();

        if (gameObject == null) yield break;

        leftMoveButton.isEnabled = true;
        rightMoveButton.isEnabled = true;

        IsModelLinkEnd = true;
        // Cleared so a later UnlinkModel does not try to stop a coroutine that has already
        // finished.
        linkModelRunning = null;

        yield break;
    }


    /// <summary>
    /// GetComponentsInChildren also returns the root transform, so the whole model hierarchy ends
    /// up on the GUI layer.
    /// </summary>
    private void CharacterInitialize(PlayerModel model)
    {
        model.Show();
        model.UnitObject.layer = LayerMask.NameToLayer("GUI");

        Transform[] t = model.UnitObject.transform.GetComponentsInChildren<Transform>();
        foreach (var child in t)
        {
            child.gameObject.layer = LayerMask.NameToLayer("GUI");
        }
        model.SetIdleMotion(eUNITMOTION.NORMAL);
        model.Fighting();
    }

    /// <summary>
    /// Returns false while any model is null, has no UnitObject, or is still in IDLING or
    /// REPLACE_PARTS. An empty list counts as ready.
    /// </summary>
    private bool IsModelReady()
    {
        for (var i = 0; i < characterModels.Count; ++i)
        {
            var classModel = characterModels[i];
            if (classModel == null || classModel.State == eUNITSTATE.IDLING || classModel.State == eUNITSTATE.REPLACE_PARTS || classModel.UnitObject == null)
            {
                return false;
            }
        }
        return true;
    }

    public void UnlinkModel()
    {
	    if (linkModelRunning != null)
	    {
		    StopCoroutine(linkModelRunning);
		    linkModelRunning = null;
	    }
    }

    /// <summary>
    /// Left, and also Idle, map to +1; Right maps to -1. With 3 positions and offset 0, Right moves
    /// the offset to 2.
    /// </summary>
    public void Move(eMoveType type)
    {
		if (IsMoving) return;

		int direction = (type != eMoveType.Right) ? 1 : -1;

		ChangePosition(direction);
	}

	/// <summary>
	/// The slot whose current stand position is 0. Slot i sits at RepeatIndex(offset + i), which is
	/// 0 when i = RepeatIndex(-offset).
	/// </summary>
	private int CenterModelIndex
	{
		get
		{
			return RepeatIndex(-ModelIndexOffset);
		}
		set
		{
			ModelIndexOffset = RepeatIndex(-value);
		}
	}

	/// <summary>
	/// For each slot, indexOffset is where it stands now and posIndex is where it goes. With 3
	/// positions, offset 0 and direction 1, the slots move 0→1, 1→2 and 2→0. The offset then
	/// becomes 1, so the center is slot 2.
	/// </summary>
	private void ChangePosition(int direction)
    {
	    MoveStart();

        for (var i = 0; i < CharactersStandpos.Count; ++i)
        {
			int posIndex = RepeatIndex(ModelIndexOffset + direction + i);
	        int indexOffset = RepeatIndex(ModelIndexOffset + i);

			var target = Characters[i].gameObject;
            // With isBackTeleportMove set, only the slots leaving or entering position 0 are
            // animated and the rest jump straight there. Without it, every slot animates for any
            // nonzero direction, and direction 0 makes all of them jump.
            if ((isBackTeleportMove && (indexOffset == 0 || posIndex == 0)) || (!isBackTeleportMove && direction != 0))
            {
                // The tween starts from the slot's current stand position, so a move cut short by
                // a new one restarts from a clean pose.
                target.transform.localPosition = CharactersStandpos[indexOffset].transform.localPosition;
                iTween.MoveTo(target, iTween.Hash("position", CharactersStandpos[posIndex].localPosition,
                    "time", SwipeMoveTime, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
                iTween.RotateTo(target, iTween.Hash("rotation", CharactersStandpos[posIndex], "time", SwipeMoveTime,
                "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
                iTween.ScaleTo(target, iTween.Hash("scale", CharactersStandpos[posIndex].localScale,
                    "time", SwipeMoveTime, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
            }
            else
            {
                // The pose is set directly and the 0.01 s tweens aim at the same target, so the
                // slot ends at the destination pose.
                target.transform.localPosition = CharactersStandpos[posIndex].localPosition;
                target.transform.rotation = CharactersStandpos[posIndex].rotation;
                target.transform.localScale = CharactersStandpos[posIndex].localScale;

                iTween.MoveTo(target, iTween.Hash("position", CharactersStandpos[posIndex].localPosition,
                    "time", 0.01f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
                iTween.RotateTo(target, iTween.Hash("rotation", CharactersStandpos[posIndex], "time", 0.01f,
                    "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
                iTween.ScaleTo(target, iTween.Hash("scale", CharactersStandpos[posIndex].localScale,
                    "time", 0.01f, "easetype", iTween.EaseType.easeOutCubic, "islocal", true));
            }
        }

		// Updated only after the loop, because every slot's positions are computed from the old
		// offset.
		ModelIndexOffset = RepeatIndex(ModelIndexOffset + direction);

        if (OnMove != null)
        {
            // Listeners receive the class that is at the center after the shift.
            OnMove(CenterClass);
        }
    }

    #region basic interface

    private float moveTime = 0f;
    /// <summary>
    /// Sets the countdown to SwipeMoveTime; IsMoving stays true until LateUpdate has subtracted 0.5
    /// s of frame time.
    /// </summary>
    private void MoveStart()
    {
        moveTime = SwipeMoveTime;
    }

    public bool IsMoving
    {
	    get { return 0f < moveTime; }
    }

    private void UpdateMoveWait()
    {
        if (IsMoving)
        {
            moveTime -= Time.deltaTime;
        }
    }

    public PlayerModel GetModel(eCLASS targetClassCode)
    {
        // Returns the first model with that class code, or null when there is none.
        return characterModels.Find(model => model.Param.ClassCode == targetClassCode);
    }

    private void OnSwipeRight()
    {
        Move(eMoveType.Right);
    }

    private void OnSwipeLeft()
    {
        Move(eMoveType.Left);
    }

	public eCLASS CenterClass
	{
		get
		{
			return characterModels[CenterModelIndex].Param.ClassCode;
		}
	}

	public eCLASS LeftClass
	{
		get
		{
			// The model one below the center, wrapped by the stand-position count. This assumes
			// there are as many models as stand positions.
			int index = RepeatIndex(CenterModelIndex - 1);
			return characterModels[index].Param.ClassCode;
		}
	}

	public eCLASS RightClass
	{
		get
		{
			int index = RepeatIndex(CenterModelIndex + 1);
			return characterModels[index].Param.ClassCode;
		}
	}

	/// <summary>
	/// Does nothing while an earlier turn's time remains. Otherwise it rotates every model root to
	/// y = degreeAngle - 180, so 180 turns them to 0. The turn countdown is set to time.
	/// </summary>
	public void TurnAllModel(float degreeAngle, float time)
	{
	    if (IsTurnPlaying)
	    {
	        return;
	    }
        turnTime = time;
        var rotationVec = new Vector3(0, degreeAngle - 180, 0);
        foreach (var root in CharactersModelRoot)
        {
            iTween.RotateTo(root.gameObject, rotationVec, time);
        }
    }

    public bool IsTurnPlaying
    {
	    get { return 0f < turnTime; }
    }

    private float turnTime = 0f;
    /// <summary>
    /// Counts the turn timer down each LateUpdate until IsTurnPlaying becomes false.
    /// </summary>
    private void UpdateRotateWait()
    {
        if (IsTurnPlaying)
        {
            turnTime -= Time.deltaTime;
        }
    }

    #endregion
}
