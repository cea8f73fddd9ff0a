/*
 * Holds only inspector data: named demo buttons, each with open and close Art_UIPlayTweens
 * references and path strings.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Art/UI Play Tweens")]
public class UIPlayTweensDemoButton
{
    public string name;

    public Art_UIPlayTweens openPlayTweens;
    public string openPlayTweensPath;

    public Art_UIPlayTweens closePlayTweens;
    public string closePlayTweensPath;
}

public class Art_UIPlayTweensDemo : MonoBehaviour
{
    public UIPlayTweensDemoButton[] uiPlayTweens;
}
