/*
 * Pushes this component's fog values into the global RenderSettings at Start, and offers
 * context-menu entries to reapply them or switch fog off.
 */
using UnityEngine;

[AddComponentMenu("Art/Auto Fog Setting")]
public class Art_AutoFogSetting : MonoBehaviour
{
    void Start()
    {
        Set();
    }

	void Set ()
	{
        // Fog is switched on or off from fogOn first; the remaining settings are written only when
        // it is on.
        RenderSettings.fog = fogOn;
        if(fogOn)
        {
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogDensity = fogDensity;
            // Alpha is forced to 1 on the stored colour before it is applied, so the fog colour is
            // always opaque.
            fogColor.a = 1.0f;
            RenderSettings.fogColor = fogColor;
            // Unity uses start and end distances only in Linear fog mode; with ExponentialSquared
            // the density controls the falloff.
            RenderSettings.fogStartDistance = fogStart;
            RenderSettings.fogEndDistance = fogEnd;
        }
    }

	void Off ()
	{
		// Only the fog switch changes; mode, colour and distances stay as they were.
		RenderSettings.fog = false;
	}

    /// <summary>
    /// [Debug用]Setボタンを押したときの挙動
    /// </summary>
    [ContextMenu("Execute:Set")]
    public virtual void Test_Set()
    {
        Set();
    }

    /// <summary>
    /// [Debug用]Offボタンを押したときの挙動
    /// </summary>
    [ContextMenu("Execute:Off")]
    public virtual void Test_Off()
    {
        Off();
    }

    public float fogStart = 0.0f;
    public bool fogOn = true;
    public Color fogColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public float fogDensity = 0.025f;
    public float fogEnd = 300f;
}
