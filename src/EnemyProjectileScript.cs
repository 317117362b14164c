/*
 * Flies an enemy projectile along its heading, curving it by BulletDrop, and raycasts ahead each
 * frame to spawn a hit effect, damage any BlockInfoScript and destroy itself. DebugMode halts
 * movement and destruction but not hits.
 */
using UnityEngine;

public class EnemyProjectileScript : MonoBehaviour {

	//Simple Debugging Feature.
	public bool DebugMode;

	public int Damage;
	public float Speed = 1f;
	public float HitDistance;
	public float BulletDrop;
	public GameObject SpawnParticle;
	public GameObject ParticleWhenHitTerrain;
	public LayerMask Mask;

	// Update is called once per frame
	void Update () {

		if (DebugMode == false) {	

			// Moves Speed units per second along the current heading.
			transform.position += transform.rotation * Vector2.right * Speed * Time.deltaTime;

			//When Facing Left;
			if (transform.transform.localEulerAngles.z > 90 && transform.transform.localEulerAngles.z < 270) { 
				// Headings between 90 and 270 degrees face left, so opposite turn signs both curve
				// the path downward.
				transform.Rotate (Vector3.forward * BulletDrop * Time.deltaTime);
			} else {
				transform.Rotate (Vector3.forward * -BulletDrop * Time.deltaTime);
			}
		}
			
		// Checks only layers in Mask, up to HitDistance ahead.
		RaycastHit2D hit = (Physics2D.Raycast (transform.position, transform.rotation * Vector2.right, HitDistance, Mask));
		if (hit) {

			//Spawn Particle when Hit, LayerMask Checker
			if (SpawnParticle != null && hit.transform.gameObject.layer != LayerMask.NameToLayer ("Default")) {
				// Default-layer hits count as terrain.
				Instantiate (SpawnParticle, transform.position, transform.rotation);
			} else if (ParticleWhenHitTerrain != null && hit.transform.gameObject.layer == LayerMask.NameToLayer ("Default")) {
				Instantiate (ParticleWhenHitTerrain, transform.position, transform.rotation);
			}

			//Deal Damage to all gameObjects with BlockInfoScript
			if (hit.transform.gameObject.GetComponent <BlockInfoScript> () != null) { 
				hit.transform.gameObject.GetComponent <BlockInfoScript> ().ApplyDamage (Damage);
			}			

			//Destroy Bullet Gameobject
			if (DebugMode == false) {

				Destroy (gameObject);
			}
		}			
	}
}
