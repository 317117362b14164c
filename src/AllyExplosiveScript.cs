using UnityEngine;

/*

    Goal: AFTER THE EXPLOSION

*/

public class AllyExplosiveScript : MonoBehaviour
{
    public float ExplosionRadius;
    public float ExplosionDamage;
    public GameObject SpawnParticle;

    // Start is called before the first frame update
    void Start()
    {
        if (SpawnParticle != null)
        {
            Instantiate(SpawnParticle, transform.position, Quaternion.identity);
        }

        // Only colliders tagged "Enemy" are damaged. Targets without an ApplyDamage receiver are
        // skipped silently.
        Collider2D[] Targets = Physics2D.OverlapCircleAll(transform.position, ExplosionRadius);
        for (int i = 0; i < Targets.Length; i++)
        {
            if (Targets[i].tag == "Enemy")
            {
                Targets[i].gameObject.SendMessage("ApplyDamage", ExplosionDamage, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Destroy this a few seconds later because of the particles
        Destroy(gameObject, 5);
    }
}
