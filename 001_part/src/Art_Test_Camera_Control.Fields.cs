using UnityEngine;

public partial class Art_Test_Camera_Control {
	/// <summary>Degrees turned per frame at full key axis.</summary>
	public float keyDistance = 1.0f;
	/// <summary>Degrees turned per pixel the pointer is dragged.</summary>
	public float mouseDistance = 0.2f;

	private Vector3 oldPos;
	private bool isDrag;
}
