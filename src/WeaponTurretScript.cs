/*
 * Drives one turret. Each frame while InGame is set, it turns toward TargetPos if the line to it
 * is clear, and shows or hides the no energy and no ammo markers. PlayerBaseScript sets TargetPos,
 * HasEnergy, HasAmmoSupply and InGame, and calls Shoot. Shoot fires a bullet, or sends a named
 * message, once the cooldown has passed and the target is visible.
 */
using UnityEngine;

public class WeaponTurretScript : MonoBehaviour {

    public LayerMask Mask;

    internal Vector2 TargetPos;
    public float RotationSpeed;
    public Transform RotationHolder;

    internal bool InGame;

    public GameObject Bullet;
    public float Cooldown;
    private float CurCooldown;

    public GameObject NoEnergyUI;
    internal bool HasEnergy = true;

    internal float LastCooldown;

    private bool CanSeeTarget;

    public GameObject NoAmmoUI;
    internal bool HasAmmoSupply = true;

    public bool ExternalScript;
    public string ExternalFunctionName;

    public int GroupID;

    public string FiringAnimationName;

    public float Accuracy;

    void Update() {
        if (InGame) {
            // Any collider on Mask between the turret and its target blocks the view, which stops
            // both turning and shooting.
            RaycastHit2D BlockInbetween = Physics2D.Linecast(transform.position, TargetPos, Mask);
            if (!BlockInbetween) {
                Vector3 TargetDir = (Vector3)TargetPos - transform.position;
                TargetDir.z = 0;

                // Angle of the target from the x axis, so a target straight above gives 90
                // degrees. RotateTowards then turns at most RotationSpeed degrees per second.
                float Angle = Mathf.Atan2(TargetDir.y, TargetDir.x) * Mathf.Rad2Deg;
                Quaternion TargetRot = Quaternion.AngleAxis(Angle, Vector3.forward);
                RotationHolder.rotation = Quaternion.RotateTowards(RotationHolder.rotation, TargetRot, RotationSpeed * Time.deltaTime);
                CanSeeTarget = true;
            } else {
                CanSeeTarget = false;
            }

            if (!HasEnergy) {
                NoEnergyUI.SetActive(true);
            } else {
                NoEnergyUI.SetActive(false);
            }


            if (!HasAmmoSupply) {
                NoAmmoUI.SetActive(true);
            } else {
                NoAmmoUI.SetActive(false);
            }
        }

    }

    public void Shoot() {
        if (!HasEnergy) {
            // Without energy the cooldown is 25% longer, so 2 seconds becomes 2.5.
            CurCooldown = Cooldown * 1.25f;
        } else {
            CurCooldown = Cooldown;
        }

        if (HasAmmoSupply) {
            if (!ExternalScript) {
                if (LastCooldown + CurCooldown < Time.time && CanSeeTarget) {
                    Quaternion newRotation = RotationHolder.rotation;
                    // Adds a random spread of up to Accuracy degrees either way around the z axis.
                    newRotation = Quaternion.Euler(newRotation.eulerAngles.x, newRotation.eulerAngles.y, newRotation.eulerAngles.z + Random.Range(-Accuracy, Accuracy));
                    Instantiate(Bullet, RotationHolder.position, newRotation);

                    if(gameObject.GetComponent<Animator>() != null) {
                        gameObject.GetComponent<Animator>().Play(FiringAnimationName);
                    }

                    LastCooldown = Time.time;
                }

            } else {
                if (LastCooldown + CurCooldown < Time.time && CanSeeTarget) {
                    // Calls the named method on this object's components instead of spawning a
                    // bullet. A missing receiver is not an error.
                    gameObject.SendMessage(ExternalFunctionName, SendMessageOptions.DontRequireReceiver);
                    LastCooldown = Time.time;
                }
            }
        }

    }



}
