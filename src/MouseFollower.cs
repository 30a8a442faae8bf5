/*
 * While the left mouse button is held, every listed trail emits and the object follows the cursor
 * just past the main camera's near clip plane. On release, emission stops.
 */
using System.Collections.Generic;
using MeltaRa.Effects.Trails;
using UnityEngine;

public class MouseFollower : MonoBehaviour
{
    public List<TrailRenderer_Base> Trails;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Trails.ForEach((TrailRenderer_Base a) => { a.Emit = true; });
            transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane + 0.01f));
        }
        else
        {
            Trails.ForEach((TrailRenderer_Base a) => { a.Emit = false; });
        }
    }
}
