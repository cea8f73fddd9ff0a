/*
 * Shows one cell of an Xnum by Ynum texture grid on a copy of this object's skinned mesh and sets
 * every vertex color to VertexColor. Start applies this once, and Update reapplies it unless
 * NoUpdate is set.
 */
using UnityEngine;

public class SkinmeshUVScale : MonoBehaviour {
  public int Xnum = 8;
  public int Ynum = 8;
  public int No;
  public Color VertexColor;

  SkinnedMeshRenderer skin;
  Mesh baseMesh;
  Mesh mesh;

  public bool NoUpdate = false;

  public AnimationCurve curve;
  
	void Start () {
    skin = this.transform.GetComponent<SkinnedMeshRenderer>();
    if (skin != null) {
      baseMesh = skin.sharedMesh;
      mesh = Mesh.Instantiate(skin.sharedMesh) as Mesh;
      skin.sharedMesh = mesh;
    } else {
      TriLogger.LogWarning("[SkinmeshUVScale] SkinMeshRender not found.");
    }

    if (mesh != null) {
      mesh = UVScale(mesh, baseMesh, Xnum, Ynum, No);
      mesh = vertexColor(mesh, VertexColor);
    }
	}
	
	void Update () {
    if (!NoUpdate) {
      if (mesh != null) {
        mesh = UVScale(mesh, baseMesh, Xnum, Ynum, No);
        mesh = vertexColor(mesh, VertexColor);
      }
    }
	}

  Mesh UVScale(Mesh srcMesh, Mesh bsMesh, int Xn, int Yn, int n) {
    Vector2[] meshUV, baseMeshUV;
    Vector2 buf = Vector2.one;

    meshUV = srcMesh.uv;
    baseMeshUV = bsMesh.uv;

    for (var i = 0 ; i<meshUV.Length; i++) {
      // Cell No sits in column No % Xn and row No / Xn, with rows counted from v = 0. Xnum 8, Ynum
      // 8 and No 10 give u = x/8 + 0.25 and v = y/8 + 0.125.
      float valueX = (baseMeshUV[i].x / Xn) + ((1.0f / Xn) * (n % Xn));
      float valueY = (baseMeshUV[i].y / Yn) + ((1.0f / Yn) * (Mathf.Floor(n / Xn)));
      buf.x = valueX;
      buf.y = valueY;
      meshUV[i] = buf;
    }
    srcMesh.uv = meshUV;
    return srcMesh;
  }

  Mesh vertexColor(Mesh srcMesh, Color color)
  {
    Color[] bufs = srcMesh.colors;
    // Colors are replaced, not multiplied, and a mesh without colors gets none.
    for (var i = 0; i < bufs.Length; i++) {
      bufs[i] = color;
    }
    srcMesh.colors = bufs;
    return srcMesh;
  }
}
