using UnityEngine;

public class SkyRotationScript : MonoBehaviour {

	public float RotSpeed;

	// Update is called once per frame
	void Update () {
		// Angle comes from total time, so changing RotSpeed mid-play jumps it.
		RenderSettings.skybox.SetFloat("_Rotation", Time.time*RotSpeed);
	}
}
