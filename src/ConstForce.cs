using MeltaRa.Effects.Trails;
using UnityEngine;

public class ConstForce : MonoBehaviour
{

    public float speed;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // Fetched every frame, so plumes added later also get the force, pointing along the
        // current facing.
        SmokePlume[] trails = GetComponents<SmokePlume>();
        foreach (SmokePlume t in trails)
        {
            t.ConstantForce = transform.forward * speed;
        }
    }
}
