/*
 * On an A or D key press, shifts the object by TranslateDistance in world space, toward its right
 * for A and the opposite way for D; A wins when both are pressed in one frame. It can also apply
 * the same shift to trails.
 */
using MeltaRa.Effects.Trails;
using UnityEngine;

public class TankTranslator : MonoBehaviour
{

    public float TranslateDistance;

    public bool TrailTranslationEnabled;

    // Update is called once per frame
    private void Update()
    {
        Vector3 translateAmount = Vector3.zero;

        if (Input.GetKeyDown(KeyCode.A))
        {
            translateAmount = (transform.right * this.TranslateDistance);
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            translateAmount = (transform.right * (-this.TranslateDistance));
        }

        if (translateAmount != Vector3.zero)
        {
            transform.Translate(translateAmount, Space.World);
            if (TrailTranslationEnabled)
            {
                // Trail components on this object and its children get the same offset as the
                // object.
                TrailRenderer_Base[] trails = GetComponentsInChildren<TrailRenderer_Base>();
                foreach (TrailRenderer_Base t in trails)
                {
                    t.Translate(translateAmount);
                }
            }
        }
    }
}
