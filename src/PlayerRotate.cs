using UnityEngine;

/// <summary>
/// Turns the player about the up axis when dragged, while turning is allowed.
/// </summary>
public class PlayerRotate : MonoBehaviour
{
    public float RotateSpeed = 10;
    private bool canRotate = true;

    public void SetCanRotate(bool can_rotate)
    {
        canRotate = can_rotate;
    }

    void OnDrag(Vector2 delta)
    {
        if (!canRotate)
        {
            return;
        }
        if (delta.x != 0)
        {
            transform.Rotate(Vector3.up * -1, delta.x * Time.unscaledDeltaTime * RotateSpeed);
        }
    }
}
