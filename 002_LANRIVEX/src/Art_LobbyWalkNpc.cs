using UnityEngine;

/// <summary>
/// A walking lobby character: the animated route object, the model that follows it, and the
/// walk motion to play for each x scale the route animation gives its object.
/// </summary>
public class Art_LobbyWalkNpc : MonoBehaviour
{
    [System.Serializable]
    public class WalkMotionSetting
    {
        public float KeyXScale;
        public string AnimationName;
        public float CrossFadeTime;
    }

    public GameObject RouteObject;
    public GameObject ModelObject;
    public WalkMotionSetting[] walkSettings;
}
