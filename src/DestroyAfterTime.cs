/*
 * Destroys its own GameObject lifetime seconds after Start through a delayed Invoke.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{

    public float lifetime;

    // Use this for initialization
    private void Start()
    {
        Invoke("DestroyMe", lifetime);
    }

    private void DestroyMe()
    {
        Destroy(gameObject);
    }
}
