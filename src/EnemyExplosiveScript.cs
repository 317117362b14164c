using UnityEngine;

public class EnemyExplosiveScript : MonoBehaviour {

	//This should be done by sorting out the closest gameobjects rather than
	//hitting the player on the other side of the wall
	public float ExplosionRadius;
	public float ExplosionDamage;
	public GameObject SpawnParticle;

	void Start () 
	{
		if (SpawnParticle != null) {
			Instantiate (SpawnParticle, transform.position, Quaternion.identity);
		}

		// OverlapCircleAll uses no layer mask, so every collider in the radius is a candidate,
		// including those of the blast's own side.
		Collider2D[] HitArea = Physics2D.OverlapCircleAll (transform.position, ExplosionRadius);

		//Im trying to make an ascending list by distance and shiii
		Collider2D[] Array = new Collider2D[0];
		Collider2D[] TempArray = new Collider2D[0];
		int TempK = 0;
		for (int i = 0; i < HitArea.Length; i++) {

			// The hits are sorted by distance, nearest first. A new entry goes in front of the
			// first one that is farther away, otherwise at the end.
			if (Array.Length == 0) {
				Array = new Collider2D[1];
				Array [0] = HitArea [i];
			} else {
				//Insertion sort by distance
				for (int k = 0; k < Array.Length; k++) {
					if (Vector2.Distance (transform.position, HitArea [i].transform.position) < Vector2.Distance (transform.position, Array [k].transform.position)) {
						TempK = k;
						break;

					} else if (k == Array.Length - 1) {
						TempK = k + 1;
					}
				}
				TempArray = Array;
				Array = new Collider2D[TempArray.Length + 1];
				for (int k = 0; k < Array.Length; k++) {

					if (k < TempK) {
						Array [k] = TempArray [k];
					} else if (k == TempK) {
						Array [k] = HitArea [i];
					} else {
						Array [k] = TempArray [k - 1];
					}
				}

			}
		}

		HitArea = Array;
		//They Tweaked the order and now Close ones are 1st

		for (int i = 0; i < HitArea.Length; i++) {

			//Explosion might Hit Walls behind the fkn walls NIICEEE THats a risk
			RaycastHit2D LookForward = Physics2D.Linecast (transform.position, HitArea[i].transform.position);
			// Damage is applied only if the first thing on the straight line is that collider
			// itself, so anything that blocks the line shields what lies behind it.
			if (LookForward.transform == HitArea [i].transform) {

				HitArea [i].gameObject.SendMessage ("ApplyDamage", ExplosionDamage, SendMessageOptions.DontRequireReceiver);
			}
		}
		//Somehow had Similar code to the Flamethrower
	}
}
