/*
 * Provides a base for camera image effects that switches itself off when the platform lacks image
 * effects or the shader is missing or unsupported. It builds its material lazily from the shader
 * and destroys it on disable. TwirlEffect renders each camera frame through that material, passing
 * its angle, center and radius.
 */
using System;

[UnityEngine.RequireComponent(typeof(UnityEngine.Camera)), UnityEngine.AddComponentMenu("")]
public class ImageEffectBase : UnityEngine.MonoBehaviour
{
    // Fields
    public UnityEngine.Shader shader;
    private UnityEngine.Material m_Material;

    // Methods
    protected virtual void Start()
    {
        if (!UnityEngine.SystemInfo.supportsImageEffects)
        {
            base.enabled = false;
        }
        else if ((!this.shader || !this.shader.isSupported))
        {
            base.enabled = false;
        }
        return;
    }

    // Properties
    protected UnityEngine.Material material
    {
        get
        {
            // The material is hidden and not saved, so this runtime-created material stays out of
            // the scene. Unity's null check treats a destroyed material as null, so the getter
            // rebuilds it after OnDisable.
            if (this.m_Material == null)
            {
                this.m_Material = new UnityEngine.Material(shader);
                this.m_Material.hideFlags = UnityEngine.HideFlags.HideAndDontSave;
            }
            return this.m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (this.m_Material)
        {
            UnityEngine.Object.DestroyImmediate(this.m_Material);
        }
    }

}
public class TwirlEffect : ImageEffectBase
{
    // Fields
    public float angle;
    public UnityEngine.Vector2 radius = UnityEngine.Vector2.zero;
    public UnityEngine.Vector2 center = UnityEngine.Vector2.zero;

    // Methods
    private void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination)
    {
        ImageEffects.RenderDistortion(base.material, source, destination, this.angle, this.center, this.radius);
        return;
    }

}
