/*
 * Scrolls the UVs of a copy of the child skinned mesh along x in each LateUpdate. The UVs are
 * stretched by XScale, or by XScale times the distance between nodeStart and nodeEnd. YNo selects
 * one of Ynum horizontal bands, and VertexColor tints the base vertex colors. Every frame starts
 * again from the unchanged baseMesh values, so changes never accumulate.
 */
using UnityEngine;

public class Ny_LineAnimations : MonoBehaviour
{
  public int Ynum = 1;
  public float XScale = 1;
  public float Speed = 2.5f;
  public float Ceil = 1.0f;
  public int YNo;
  public Color VertexColor;
  public GameObject nodeStart;
  public GameObject nodeEnd;
  public bool debugLog = false;

  SkinnedMeshRenderer skin;
  float nowXScale;
  Mesh baseMesh;
  Mesh mesh;

  public void Start()
  {
    skin = this.transform.GetComponentInChildren<SkinnedMeshRenderer>();
    if (skin != null) {
      baseMesh = skin.sharedMesh;
      // The mesh is copied so that UV and color edits do not alter the shared asset.
      mesh = Mesh.Instantiate(skin.sharedMesh) as Mesh;
      skin.sharedMesh = mesh;
    } else {
      TriLogger.LogWarning("[UVAnimation] SkinMeshRender not found.");
    }
    nowXScale = XScale;
  }

	public void LateUpdate ()
	{
    string debugStr = "[UVAnimation]\n";

    float offset = Time.time * Speed;
    // Rounds the offset up to steps of Ceil / 100. With Ceil 1, 1.234 becomes 1.24; with Ceil 5,
    // it becomes 1.25.
    offset = Mathf.Ceil(offset * (100 / Ceil)) / (100 / Ceil);

    if (nodeStart != null && nodeEnd != null) {
      float lenght = Vector3.Distance(nodeStart.transform.position, nodeEnd.transform.position);
      nowXScale = XScale * lenght;
      debugStr = debugStr + "XScale:" + XScale + " Length:" + lenght + "\n";
    }
    if (mesh != null) {
      Vector2 buf = Vector2.one ;
      Vector2[] uvs = mesh.uv;
      Vector2[] uvx = baseMesh.uv;
      for (var i = 0 ; i<uvs.Length; i++) {
        buf = vectorUVset(uvx[i], offset);
        uvs[i] = buf;
        debugStr = debugStr + "Vertex:" + buf.x + "," + buf.y + "\n";
      }
      mesh.uv = uvs;
      mesh = vertexColor(mesh, VertexColor);
    }
    if (debugLog) {
      TriLogger.Log("offset:" + offset + "\n" + debugStr);
      debugLog = false;
    }
  }

  Vector2 vectorUVset( Vector2 baseVec, float offset)
  {
    Vector2 uv = Vector2.one;
    float valueX = baseVec.x;
    // Squeezes v into one band and moves it down by YNo bands, so Ynum 4 and YNo 1 map 0..1 to
    // -0.25..0.
    float valueY = (baseVec.y / Ynum) + ((1.0f / Ynum) * YNo * -1);
    uv.x = (valueX * nowXScale) + offset;
    uv.y = valueY;

    return uv;
  }

  Mesh vertexColor(Mesh srcMesh, Color color)
  {
    Color[] bufs = srcMesh.colors;
    Color[] bases = baseMesh.colors;
    for (var i = 0; i < bufs.Length; i++) {
      bufs[i] = bases[i]*color;
    }
    srcMesh.colors = bufs;
    return srcMesh;
  }
}
