/*
 * In Awake, casts a burst of random rays up to 10 units long. Each surface hit gets a drip aligned
 * to its normal, randomly shrunk and spun, and removed after five seconds.
 */
using UnityEngine;

public class splatterCore : MonoBehaviour {
 public GameObject drip;
 public RaycastHit hit;
 void Awake() 
 {
   // Starting at -1 and looping while i <= r runs r+2 times; r is 40 to 79, so 42 to 81 rays.
   int i = -1;
   int r = Random.Range(40,80);
   while (i <= r)
   {
   	i++;
   	Vector3 myRay = transform.TransformDirection(Random.onUnitSphere*5);
   	if (Physics.Raycast(transform.position, myRay, out hit, 10))
   	{
   		GameObject newDrip =(GameObject) Instantiate(drip, hit.point+hit.normal*0.1f, Quaternion.FromToRotation(Vector3.up, hit.normal));
   		// Width and depth are scaled by one random factor in [0, 1]; height stays unchanged.
   		float randomScale = Random.value;
   		Vector3 scale = newDrip.transform.localScale;
   		scale.x = scale.x*randomScale;
   		scale.z = scale.z*randomScale;
   		newDrip.transform.localScale = scale;
   		newDrip.transform.RotateAround(hit.point,hit.normal,Random.Range(0,359));
   		Destroy(newDrip, 5f);
   	}
   }
 }
}
