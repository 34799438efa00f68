/*
 * On each left click, casts a ray from this object's camera through the cursor. Where it hits, a
 * splat spawns 2.5 units off the surface and is destroyed after two seconds.
 */
using UnityEngine;

public class splatterCast : MonoBehaviour 
{
	public GameObject splat;
	
	void Update () {
	    if (Input.GetMouseButtonDown(0))
	    {
	      	Ray ray = camera.ScreenPointToRay(Input.mousePosition);
	      	RaycastHit hit=new RaycastHit();
	      	if(Physics.Raycast(ray, out hit, Mathf.Infinity))  
	      	{
				GameObject go = (GameObject) Instantiate(splat, hit.point+hit.normal*2.5f, Quaternion.identity); 
				Destroy(go,2f);
	      	}
		}
	}
}
