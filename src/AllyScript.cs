/*
 * Walks an ally sideways each frame until a raycast along its facing direction hits an object
 * named like the player base's core. At that point it moves its energy sprite toward the core,
 * calls ResetEnergy on the base, fades out and destroys itself. Touching an object tagged Player
 * skips the energy transfer and goes straight to the fade. The Executed flag lets either path
 * start at most once, and Speed is set to zero at that moment so Movement no longer shifts the
 * ally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*

    Goal: MOVE AND SEND ENERGY TO THE CORE

*/

public class AllyScript : MonoBehaviour
{
    private PlayerBaseScript BaseScript; 
    public float Speed;
    public float Range;
    public LayerMask Mask;
    public Vector2 Direction;
    public GameObject EnergyObj;
    public SpriteRenderer BodySprite;

    private bool Executed;

    // Start is called before the first frame update
    void Start()
    {
        BaseScript = FindObjectOfType<PlayerBaseScript>();

        // A negative X scale marks a flipped ally, so the ray direction is mirrored to match; for
        // example, Direction (1,0) becomes (-1,0).
        if (transform.localScale.x < 0)
        {
            Direction.x *= -1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The ray is turned by the object's rotation, limited to Range, and tests only the layers
        // in Mask.
        RaycastHit2D Result = Physics2D.Raycast(transform.position, transform.rotation * Direction, Range, Mask);
        if (Result)
        {
            // The hit is matched by name, not by reference, so any object on Mask with the core's
            // name counts as the core.
            if (Result.transform.name == BaseScript.Core.transform.name)
            {
                if (!Executed)
                {
                    Executed = true;
                    Speed = 0;
                    StartCoroutine(SendEnergyAnimation());
                }
            }
            else
            {
                Movement();
            }
        }
        else
        {
            Movement();
        }
    }

    /// <summary>
    /// Moves along world X only. A positive X scale moves left and a zero or negative scale moves
    /// right, at Speed units per second.
    /// </summary>
    void Movement()
    {
        Vector3 FinalPos = transform.position;
        if (transform.localScale.x > 0)
        {
            FinalPos.x -= Speed * Time.deltaTime;

            transform.position = FinalPos;
        }
        else
        {
            FinalPos.x += Speed * Time.deltaTime;

            transform.position = FinalPos;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.transform.tag == "Player" && !Executed)
        {
            Executed = true;
            Speed = 0;
            StartCoroutine(FadeOutAnimation());
        }
    }

    // Send energy
    IEnumerator SendEnergyAnimation()
    {
        Debug.Log("Sending");
        EnergyObj.GetComponent<SpriteRenderer>().sortingLayerName = "Particles";

        while (true)
        {
            Vector2 CurPos = EnergyObj.transform.position;
            // Lerp with factor 0.5*deltaTime closes a fixed share of the X gap each frame, about
            // 0.8% at 60 fps, so the sprite slows as it nears the core. Only X changes, so the 0.5
            // distance test below also needs the Y gap to be under 0.5.
            CurPos.x = Mathf.Lerp(CurPos.x, BaseScript.Core.transform.position.x, 0.5f * Time.deltaTime);

            EnergyObj.transform.position = CurPos;

            if (Vector2.Distance(EnergyObj.transform.position, BaseScript.Core.transform.position) <= 0.5f)
            {
                // The base's energy is reset once per ally, and the fade starts only after that.
                BaseScript.ResetEnergy();
                break;
            }

            yield return 0;
        }

        StartCoroutine(FadeOutAnimation());
    }

    IEnumerator FadeOutAnimation()
    {
        while (true)
        {
            Color CurBodyColor = BodySprite.color;
            Color CurEnergyColor = EnergyObj.GetComponent<SpriteRenderer>().color;

            // Both alphas ease toward zero by the same share per frame. Starting from 1 at 60 fps,
            // an alpha reaches 0.05 after about 360 frames, roughly 6 seconds. The object is
            // destroyed as soon as either sprite reaches that value.
            CurBodyColor.a = Mathf.Lerp(BodySprite.color.a, 0, 0.5f * Time.deltaTime);
            CurEnergyColor.a = Mathf.Lerp(EnergyObj.GetComponent<SpriteRenderer>().color.a, 0, 0.5f * Time.deltaTime);

            BodySprite.color = CurBodyColor;
            EnergyObj.GetComponent<SpriteRenderer>().color = CurEnergyColor;


            if (BodySprite.color.a <= 0.05f || EnergyObj.GetComponent<SpriteRenderer>().color.a <= 0.05f)
            {
                break;
            }

            yield return 0;
        }

        Destroy(gameObject);
    }
}
