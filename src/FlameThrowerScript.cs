using UnityEngine;
using System.Collections;

public class FlameThrowerScript : MonoBehaviour {

	Animator AnimatorCompo;
	public int Damage;
	public bool DebugMode;
	public LayerMask Mask;
	public float HitDistance;

	// Use this for initialization
	void Start () 
	{
		AnimatorCompo = gameObject.GetComponent<Animator> ();
	}

	public void Fire()
	{
		StartCoroutine (FireActor ());
	}

	IEnumerator FireActor()
	{
		AnimatorCompo.SetBool ("Fire", true);
		yield return new WaitForSeconds (0.7f);//.7f
		//Fire Beam here
		//dis is alot better cause it shows the others don't damage, no magic from dwarf
		for (int i = 0; i < 8; i++) {

			// The direction comes from the WeaponTurretScript's RotationHolder, which must sit on
			// the same object.
			RaycastHit2D hit = Physics2D.Raycast (transform.position, (gameObject.GetComponent<WeaponTurretScript> ().RotationHolder.rotation * Vector2.right), HitDistance, Mask);

			if (hit) {
				// Only the first hit on the mask is checked, so something standing in front
				// shields the enemies behind it.
				if (hit.transform.tag == "Enemy") {

					hit.transform.gameObject.SendMessage ("ApplyDamage", Damage, SendMessageOptions.DontRequireReceiver);
				}
				if (DebugMode == true) {
					//CodeStatus is Debug
					Debug.Log ("Hit :" + hit.transform.name);
				}
			}

			yield return new WaitForSeconds(0.1f);
		}
		AnimatorCompo.SetBool ("Fire", false);
	}

}
