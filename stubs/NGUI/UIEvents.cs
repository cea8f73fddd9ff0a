// Stand-in for NGUI 3.x: UICamera (the event camera; there is no touch screen to read, Host sends the
// messages) and the event receivers UIEventListener and UIEventTrigger, which answer OnPress(bool) and
// OnClick() while their collider is enabled (a touch reaches only objects with a collider).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();
    /// <summary>The camera of the last event (here: of the first event camera that woke).</summary>
    public static Camera currentCamera;
    public static GameObject hoveredObject;

    [System.NonSerialized] Camera m_cam;

    public Camera cachedCamera
    {
        get
        {
            if (m_cam == null)
                m_cam = GetComponent<Camera>();
            return m_cam;
        }
    }

    void Awake()
    {
        if (currentCamera == null)
            currentCamera = cachedCamera;
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void OnDestroy()
    {
        if (currentCamera == m_cam)
            currentCamera = null;
    }

    /// <summary>Whether a UI collider is under the screen position. Nothing is drawn and there is no
    /// physics scene, so nothing is ever under it.</summary>
    public static bool Raycast(Vector3 inPos)
    {
        hoveredObject = null;
        return false;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;
    public VoidDelegate onClick;
    public VoidDelegate onSubmit;
    public BoolDelegate onPress;

    bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c != null && c.enabled;
        }
    }

    void OnClick()
    {
        if (isColliderEnabled && onClick != null)
            onClick(gameObject);
    }

    void OnSubmit()
    {
        if (isColliderEnabled && onSubmit != null)
            onSubmit(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (isColliderEnabled && onPress != null)
            onPress(gameObject, isPressed);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c != null && c.enabled;
        }
    }

    void OnPress(bool pressed)
    {
        if (current != null || !isColliderEnabled)
            return;
        current = this;
        try
        {
            EventDelegate.Execute(pressed ? onPress : onRelease);
        }
        finally
        {
            current = null;
        }
    }

    void OnClick()
    {
        if (current != null || !isColliderEnabled)
            return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
