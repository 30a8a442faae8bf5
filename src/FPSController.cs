/*
 * Sets the camera's Running flag and the weapon's Fire flag from the W and Space keys. While W is
 * held, it also moves forward at moveSpeed units per second.
 */
using UnityEngine;

public class FPSController : MonoBehaviour
{

    public Animator CamAnimator;
    public Animator WeaponAnimator;
    public float moveSpeed;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        CamAnimator.SetBool("Running", Input.GetKey(KeyCode.W));
        WeaponAnimator.SetBool("Fire", Input.GetKey(KeyCode.Space));

        if (Input.GetKey(KeyCode.W))
        {
            transform.position = transform.position + (transform.forward * this.moveSpeed * Time.deltaTime);
        }
    }
}
