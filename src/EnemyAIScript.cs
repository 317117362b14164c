using UnityEngine;
using System.Collections;

public class EnemyAIScript : MonoBehaviour {

	int Money;
	public float Health;
	public float Speed;
	public float AttackRange;
	public LayerMask Mask;//Use this for Raycast into the enemy
	bool InRange;
	public GameObject AttackObj;
	public Transform AttackSpawnPoint;
	public float Accuracy;
	public float Cooldown;
	float LastCooldown;
	public bool DieOnAttack;

	public GameObject[] MuzzleFlashes;
	public GameObject[] RagdollObjs;
	public Vector2 Direction;


	public GameObject DeathParticle;
	public GameObject Marker;

	public bool HasAttackAudio = true;
	public int AudioID = 2;

	void Start () 
	{
		//Here, passion Health into Money gained upon killing enemies
		Money = (int)Health;

		// A negative x scale marks a mirrored enemy: it walks the other way, its ray direction is
		// flipped and its muzzle is turned by 180 degrees.
		if (transform.localScale.x < 0) {
			//Takes the first child off before rotating, then puts it back
			if (AttackSpawnPoint.childCount > 0) {
				// The first child is lifted off so the 180-degree turn of AttackSpawnPoint leaves
				// its world rotation as it was, and is then put back.
				Transform Child = AttackSpawnPoint.GetChild (0);
				Child.SetParent (this.transform);
					
				Quaternion PreviousRot = AttackSpawnPoint.rotation;
				PreviousRot = Quaternion.Euler (PreviousRot.eulerAngles.x, PreviousRot.eulerAngles.y, PreviousRot.eulerAngles.z-180);
				AttackSpawnPoint.rotation = PreviousRot;

				Child.SetParent (AttackSpawnPoint);
			}
			Direction.x *= -1;
		}

		// Each enemy stops at a range of 75 to 125 percent of the set value, so a group does not
		// bunch up at one distance.
		AttackRange = AttackRange * Random.Range (0.75f, 1.25f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Detection ();
		if (InRange == false) {
			//Movement is not referenced in attackrange
			Movement ();
			//So this is checking whether the enemy has an animator
			if (gameObject.GetComponent<Animator>() != null) {
				gameObject.GetComponent<Animator> ().SetBool ("Move", true);
			}
		} else {
			if (gameObject.GetComponent<Animator>() != null) {
				gameObject.GetComponent<Animator> ().SetBool ("Move", false);
			}
		}

		if (InRange == true) {
			// An attack fires only once Cooldown seconds have passed since the last one.
			if (LastCooldown + Cooldown < Time.time) {
				LastCooldown = Time.time;
				Attack ();
			}
		}
	}

	void Detection()
	{
		RaycastHit2D hit = Physics2D.Raycast (transform.position, transform.rotation * Direction, AttackRange, Mask);
		if (hit) {
			if (hit.transform.tag == "Player") {
				InRange = true;
			} else {
				InRange = false;
			}
		} else {
			InRange = false;
		}
	}

	void Movement()
	{
		//Movement is done so that localscale or maybe the flip method can be used
		Vector3 NewPos = transform.position;
		if (transform.localScale.x > 0) {
			NewPos.x -= Speed * Time.deltaTime;

			transform.position = NewPos;
		} else {
			NewPos.x += Speed * Time.deltaTime;

			transform.position = NewPos;
		}
	}

	void Attack()
	{
		FindObjectOfType<CustomAudioManager> ().SpawnAudio (AudioID);

		BlockInfoScript[] Spawn = FindObjectsOfType<BlockInfoScript> ();
		// The target is a random block. If no BlockInfoScript exists, Spawn is empty and the
		// indexing throws.
		GameObject Target = Spawn [Random.Range (0, Spawn.Length)].gameObject;//Picking one target at random
		//I pretty much wrote this with the turrets too I think
		Vector3 relative = Target.transform.position - transform.position;
		relative.z = 0f;
		float angle = Mathf.Atan2 (relative.y, relative.x) * Mathf.Rad2Deg + Random.Range (-Accuracy, Accuracy);
		Quaternion quaternion = Quaternion.AngleAxis (angle, Vector3.forward);
		// With a step of deltaTime times 10000 degrees the muzzle snaps to the aim in practice.
		AttackSpawnPoint.rotation = Quaternion.RotateTowards (AttackSpawnPoint.rotation, quaternion, Time.deltaTime * 10000);

		Instantiate (AttackObj, AttackSpawnPoint.position, AttackSpawnPoint.rotation);
		//This is outside, due to the other condition
		if (MuzzleFlashes.Length > 0) {
			StartCoroutine (InstantMF ());
		}
		if (DieOnAttack == true) {
			Death ();
		}
	}

	IEnumerator InstantMF()
	{
		int MF = Random.Range (0, MuzzleFlashes.Length);
		MuzzleFlashes [MF].SetActive (true);
		yield return new WaitForSeconds (0.3f);
		MuzzleFlashes [MF].SetActive (false);
	}

	public void ApplyDamage (int Damage)//Never done this before, hope it works with classes like this
	{
		// An enemy already dead this frame takes no more hits, so its death runs once.
		if (Health <= 0) {
			return;
		}
		Health -= Damage;
		if (Health <= 0) {
			Death ();
		}
	}

	void Death()
	{
		// Speed, range and a huge cooldown freeze this enemy, so nothing acts in the frame before
		// Destroy takes effect.
		Health = 0;
		AttackRange = 0;
		Speed = 0;
		Cooldown = 100000;
		if (gameObject.GetComponent<Animator>() != null) {
			gameObject.GetComponent<Animator> ().enabled = false;	
		}
		// The reward goes into the wave script's CurMoney, so it is saved only when the level is
		// won.
		FindObjectOfType<EnemiesWaveScript> ().CurMoney += Money;//Passed into the map so that when map loses, it won't add up
		if (DeathParticle != null) {
			Instantiate (DeathParticle, transform.position, Quaternion.identity);
		}

		GetComponent<Collider2D> ().enabled = false;
		if (GetComponent<Rigidbody2D> () != null) {
			GetComponent<Rigidbody2D> ().isKinematic = true;
		}
		for (int k = 0; k < RagdollObjs.Length; k++) {
			Quaternion TempRot = RagdollObjs [k].transform.rotation;
			TempRot = Quaternion.Euler (TempRot.eulerAngles.x, TempRot.eulerAngles.y, Random.Range (0, 361));
			RagdollObjs [k].transform.rotation = TempRot;

			// Ragdoll parts without a collider are destroyed, and the rest are unparented so they
			// survive the enemy and vanish after five seconds.
			if (RagdollObjs [k].GetComponent<Collider2D> () != null) {
				RagdollObjs [k].GetComponent<Collider2D> ().enabled = true;
			} else {
				Destroy (RagdollObjs [k]);
			}

			if (RagdollObjs [k].GetComponent<Rigidbody2D> () != null) {
				RagdollObjs[k].GetComponent<Rigidbody2D> ().isKinematic = false;
			}
			RagdollObjs [k].transform.SetParent (null);

			Destroy (RagdollObjs [k], 5f);

		}
		Destroy (gameObject);
	}
}
