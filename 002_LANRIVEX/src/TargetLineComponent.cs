/*
 * A thin wrapper that forwards start and end nodes and an arc height to the `Art_TargetLine` on
 * the same object, which `Awake` fetches. So `SetNode` and `SetArcHeight` work only after `Awake`.
 */
using LANRIVEX.Controller;
using UnityEngine;

public class TargetLineComponent : GameObjectListComponentBase
{
    public enum eObject : byte
    {
        START,
        END,
    }

    private Art_TargetLine component;

    protected override void Awake()
    {
        base.Awake();

        this.component = base.GetComponent<Art_TargetLine>();
    }

    public void SetNode(eObject node, GameObject value)
    {
        // Values outside `START` and `END` are ignored.
        switch (node)
        {
            case eObject.START: this.component.startNode = value; break;
            case eObject.END:   this.component.endNode = value; break;
        }
    }

    public void SetArcHeight(float height)
    {
        this.component.arcHeight = height;
    }



}
