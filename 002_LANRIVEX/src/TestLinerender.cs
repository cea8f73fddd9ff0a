/*
 * Scrolls a MeshFilter's UVs diagonally by scrollSpeed every frame, and writes the cached array
 * back because Mesh.uv returns a copy.
 */
using UnityEngine;

public class TestLineRender : MonoBehaviour
{
  Transform mTrans;
  Mesh mesh;
  Vector2[] uvs;
  public float scrollSpeed = 2.5f;

	void Start () {
    if (mTrans == null) {
      mTrans = transform;
      mesh = mTrans.gameObject.GetComponent<MeshFilter>().mesh;
    }
    uvs = mesh.uv;
	}
	
	void Update () {
    for (var i = 0 ; i<uvs.Length; i++) {
      uvs[i].x += scrollSpeed;
      uvs[i].y += scrollSpeed;
    }
    mesh.uv = uvs;
	}
}
