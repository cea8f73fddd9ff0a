using UnityEngine;

namespace LANRIVEX.Task
{
	/// <summary>
	/// The name plate over a player's lane in battle: a 3D text with an outline (System/ui_name3D)
	/// that faces the camera.
	/// </summary>
	public class UserNamePlate
	{
		const string PrefabPath = "System/ui_name3D";

		GameObject plate;
		OutlineTextMesh textMesh;

		/// <summary>
		/// The plate object, where the battle shows the player's total power.
		/// </summary>
		public GameObject TextObject
		{
			get { return plate; }
		}

		public UserNamePlate(Transform parent)
		{
			plate = Object.Instantiate(Resources.Load(PrefabPath) as GameObject);
			plate.transform.parent = parent;
			plate.transform.localPosition = Vector3.zero;
			plate.transform.localRotation = Quaternion.identity;

			Art_Constraint constraint = plate.GetComponentInChildren<Art_Constraint>();
			GameObject mainCamera = GameObject.Find("MainCamera");
			if (constraint != null && mainCamera != null)
			{
				constraint.targetTransform = mainCamera.transform;
			}
			textMesh = plate.GetComponentInChildren<OutlineTextMesh>();
		}

		public void SetUserName(string name)
		{
			textMesh.text = name;
		}

		public void SetUserNameColor(Color mainColor, Color outlineColor)
		{
			textMesh.mainColor = mainColor;
			textMesh.outlineColor = outlineColor;
		}

		public void SetActive(bool isActive)
		{
			plate.SetActive(isActive);
		}

		public void Destroy()
		{
			Object.Destroy(plate);
			plate = null;
		}
	}
}
