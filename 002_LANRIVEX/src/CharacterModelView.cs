using UnityEngine;

/// <summary>
/// Carries no behaviour; Start and Update are empty.
/// </summary>
public class CharacterModelView : MonoBehaviour
{
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
