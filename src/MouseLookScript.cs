using UnityEngine;

public class MouseLookScript : MonoBehaviour {
	
	public float lookSensitivity = 1;
	public float headbobSpeed = 1;
	
	[HideInInspector] public float yRotation;
	[HideInInspector] public float xRotation;
	[HideInInspector] public float headbobStepCounter;
	[HideInInspector] public Vector3 lastPosition;
	
	void Start () {
		lastPosition = transform.position;
	}
	
	void Update () {
		// Mouse movement turns the view; looking up or down stops at straight up or straight down.
		yRotation += Input.GetAxis("Mouse X") * lookSensitivity;
		xRotation -= Input.GetAxis("Mouse Y") * lookSensitivity;
		if(xRotation > 90)
			xRotation = 90;
		if(xRotation < -90)
			xRotation = -90;
		transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
		
		// The guns bob with the distance the camera has moved.
		headbobStepCounter += Vector3.Distance(lastPosition, transform.position) * headbobSpeed;
		lastPosition = transform.position;
	}
}
