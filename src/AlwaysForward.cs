/*
 * Each frame moves the object Speed units forward and turns it yRotation degrees about its local
 * up, unscaled by frame time.
 */
using UnityEngine;

public class AlwaysForward : MonoBehaviour
{

    public float Speed;
    public float yRotation;

    // Update is called once per frame
    private void Update()
    {
        transform.position = transform.position + (transform.forward * this.Speed);
        transform.Rotate(Vector3.up, this.yRotation);
    }
}
