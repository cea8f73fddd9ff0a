/*
 * Measures the world-space extent of a GameObject hierarchy from the Renderer components on it and
 * its children, and draws a box between two corners for debugging. Each per-axis min/max method
 * passes a reducing delegate and a starting value to the private GetBounds. That method walks the
 * hierarchy and folds every renderer's bounds into the value. The public GetBounds instead returns
 * one renderer's bounds, and DrawLineAxis draws from corners the caller supplies.
 */
using UnityEngine;

public class BoundsChecker
{
    public BoundsChecker() { }

    /// <summary>
    /// Starting from float.MinValue lets the first renderer's max.x always win. With no renderers,
    /// that sentinel is returned unchanged. The other five methods work the same way, and the
    /// minimum methods start from float.MaxValue.
    /// </summary>
    public static float GetBoundsMaxX(Transform view) { var condition = new BoundsCondition((float init, Renderer renderer) => {
        return Mathf.Max(init, renderer.bounds.max.x);
    });

        return GetBounds(float.MinValue, view, condition);
    }

    public static float GetBoundsMinX(Transform view) { var condition = new BoundsCondition((float init, Renderer renderer) => {
        return Mathf.Min(init, renderer.bounds.min.x);
    });

        return GetBounds(float.MaxValue, view, condition);
    }

    public static float GetBoundsMaxY(Transform view) { var condition = new BoundsCondition((float init, Renderer renderer) => {
        return Mathf.Max(init, renderer.bounds.max.y);
    });

        return GetBounds(float.MinValue, view, condition);
    }
    public static float GetBoundsMinY(Transform view) { var condition = new BoundsCondition((float init, Renderer renderer) => {
        return Mathf.Min(init, renderer.bounds.min.y);
    });

        return GetBounds(float.MaxValue, view, condition);
    }

    public static float GetBoundsMaxZ(Transform view) { var condition = new BoundsCondition((float init, Renderer renderer) => {
        return Mathf.Max(init, renderer.bounds.max.z);
    });

        return GetBounds(float.MinValue, view, condition);
    }

    public static float GetBoundsMinZ(Transform view) { var condition = new BoundsCondition((float init, Renderer renderer) => {
        return Mathf.Min(init, renderer.bounds.min.z);
    });

        return GetBounds(float.MaxValue, view, condition);
    }



    /// <summary>
    /// Returns the bounds of the first Renderer in GetComponentsInChildren order, which starts with
    /// view itself, rather than a union of all renderers. With no renderer it returns a default
    /// Bounds with zero center and size.
    /// </summary>
    public static Bounds GetBounds(Transform view)
    {
        var transforms = view.GetComponentsInChildren<Transform>();
        
        foreach (var transform in transforms)
        {
            var renderer = transform.GetComponent<Renderer>();
            if(renderer)
            {
                return renderer.bounds;
            }
        }
        
        return new Bounds();
    }


    static float GetBounds(float init, Transform view, BoundsCondition condition)
    {
        // GetComponentsInChildren includes view's own Transform and, by default, only active
        // children, so renderers on inactive objects add nothing.
        var transforms = view.GetComponentsInChildren<Transform>();

        foreach (var transform in transforms)
        {
            var renderer = transform.GetComponent<Renderer>();
            if (renderer)
            {
                init = condition(init, renderer);
            }
        }

        return init;
    }



    /// <summary>
    /// Draws the 12 edges of the axis-aligned box spanned by min and max, colored by direction: red
    /// along x, green along y, blue along z. Debug.DrawLine lines last one frame by default, so
    /// this must be called every frame to stay visible.
    /// </summary>
    public static void DrawLineAxis(Vector3 min, Vector3 max)
    {

        Debug.DrawLine(min, new Vector3(max.x, min.y, min.z), Color.red);
        Debug.DrawLine(min, new Vector3(min.x, max.y, min.z), Color.green);
        Debug.DrawLine(min, new Vector3(min.x, min.y, max.z), Color.blue);


        Debug.DrawLine(max, new Vector3(min.x, max.y, max.z), Color.red);
        Debug.DrawLine(max, new Vector3(max.x, min.y, max.z), Color.green);
        Debug.DrawLine(max, new Vector3(max.x, max.y, min.z), Color.blue);


        Debug.DrawLine(new Vector3(min.x, max.y, min.z), 
                       new Vector3(min.x, max.y, max.z), Color.blue);


        Debug.DrawLine(new Vector3(max.x, min.y, min.z),
                       new Vector3(max.x, min.y, max.z),Color.blue);


        Debug.DrawLine(new Vector3(min.x, max.y, min.z),
                       new Vector3(max.x, max.y, min.z), Color.red);


        Debug.DrawLine(new Vector3(min.x, min.y, max.z),
                       new Vector3(max.x, min.y, max.z), Color.red);

        Debug.DrawLine(new Vector3(max.x, min.y, min.z),
                       new Vector3(max.x, max.y, min.z), Color.green);


        Debug.DrawLine(new Vector3(min.x, min.y, max.z),
                       new Vector3(min.x, max.y, max.z), Color.green);
    }
	
}
