using UnityEngine;

public class RagdollDestroyScript : MonoBehaviour {
	
	/// <summary>
	/// Seconds until this object destroys itself.
	/// </summary>
	public float timer = 2;
	public Transform puff;
	
	void Update () {
		timer-=Time.deltaTime;
		if(timer <= 0)
			Destroy(this.gameObject);
	}
}
