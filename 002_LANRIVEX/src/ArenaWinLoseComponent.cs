/// <summary>
/// The arena's win or lose announcement over the battle field.
/// </summary>
public class ArenaWinLoseComponent : GameObjectListComponentBase
{
    Art_UIPlayTweens openTween;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        if (obj.name == "tween0")
        {
            openTween = obj.obj.GetComponent<Art_UIPlayTweens>();
        }
    }

    public void PlayTween()
    {
        openTween.Play();
    }
}
