/*
 * Each physics step moves the object Speed units forward and scrolls the trail material's texture
 * offset along x by TrailSpeed.
 */
using UnityEngine;

public class TankAlwaysForward : MonoBehaviour
{

    public Material TrailMaterial;

    public float Speed;
    public float TrailSpeed;

    private void FixedUpdate()
    {
        transform.position = transform.position + (transform.forward * this.Speed);

        TrailMaterial.mainTextureOffset = new Vector2(TrailMaterial.mainTextureOffset.x + TrailSpeed, TrailMaterial.mainTextureOffset.y);
    }
}
