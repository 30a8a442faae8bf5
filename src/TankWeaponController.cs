/*
 * Space fires only while the attached Animation is idle: it plays that animation and spawns a
 * projectile at the nozzle's position and rotation, so the animation's length sets the firing
 * interval.
 */
using UnityEngine;

public class TankWeaponController : MonoBehaviour
{

    public TankProjectile ProjectilePrefab;
    public Transform Nozzle;

    // Update is called once per frame
    private void Update()
    {
        if (!this.GetComponent<Animation>().isPlaying)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                this.GetComponent<Animation>().Play();
                Instantiate(ProjectilePrefab, Nozzle.position, Nozzle.rotation);
            }
        }
    }
}
