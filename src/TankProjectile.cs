using UnityEngine;

public class TankProjectile : MonoBehaviour
{

    public float Speed;
    public float Lifetime;

    // Use this for initialization
    private void Start()
    {
        // DestroySelf is found by name and runs after Lifetime seconds.
        Invoke("DestroySelf", Lifetime);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    private void Update()
    {
        // Scaled by deltaTime, so Speed is in units per second.
        transform.position = transform.position + (transform.forward * Speed * Time.deltaTime);
    }
}
