/*
 * Each frame, collects every Renderer under this transform, inactive ones included, and gives one
 * of them an Art_NguiUIUnityRenderer component configured with this component's depth and
 * shared-material flag.
 */
using UnityEngine;

public class Art_Assign_NguiUIUnityRenderer : MonoBehaviour
{
    [SerializeField]
    public int depth = 0;

    public bool sharedMaterial = false;

    bool addComponentDone = false;

    void Update()
    {
				Renderer[] rend = this.transform.GetComponentsInChildren<Renderer>(true);
        if(rend != null)
        {
            foreach(var rr in rend)
            {

                // The flag is set on the first renderer visited, so only that renderer is
                // configured, and every later frame skips all of them.
                if (!addComponentDone)
                {
                    addComponentDone = true;
                    // The component is added only if absent, so an existing one is reused and just
                    // has its values overwritten.
                    if (!rr.gameObject.GetComponent<Art_NguiUIUnityRenderer>())
                    {
                        rr.gameObject.AddComponent<Art_NguiUIUnityRenderer>();
                    }

                    rr.gameObject.GetComponent<Art_NguiUIUnityRenderer>().depth = depth;
                    rr.gameObject.GetComponent<Art_NguiUIUnityRenderer>().allowSharedMaterial = sharedMaterial;
                }
            }
        }
        else
        {
            addComponentDone = false;
        }
    }
}
