/*
 * Tilts this object each frame from the device's gravity vector, added to a fixed Euler
 * correction, in world or local space depending on isLocal.
 */
using UnityEngine;

public class GyroscopeDioramaScript : MonoBehaviour {

	public float offsetX;
	public float offsetY;
	public Vector3 correction;
	public bool isLocal;

	// Use this for initialization
	void Start () {
		if(Input.gyro != null){
			Input.gyro.enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.gyro.enabled){
			if(!isLocal){
				// Gravity's y drives pitch and its x drives yaw; for example, offsetX 10 with
				// gravity.y -0.5 takes 5 degrees off correction.x.
				transform.rotation = Quaternion.Euler(correction.x + offsetX*Input.gyro.gravity.y, correction.y + offsetY*Input.gyro.gravity.x,correction.z);
			}
			else{
				transform.localRotation = Quaternion.Euler(correction.x + offsetX*Input.gyro.gravity.y, correction.y + offsetY*Input.gyro.gravity.x,correction.z);
			}
		}
	}
}
