/*
 * Switches the view between two states: DrawOnClick hides the buttons, mesh, 3D object and scroll
 * bar and spawns a rotated copy of pai under the panel, while ReturnOnClick restores them and
 * destroys that copy. OnSubmit parses the two input fields into angle and speed. The static
 * huaxian flag tracks which state is on.
 */
using UnityEngine;

public class DrawBaseball : MonoBehaviour {
    public GameObject pai;
    public UIPanel panel;
    public float angle;
    public float speed;
    LineRenderer line01;
    LineRenderer line02;
    public GameObject old3DObject;
    public GameObject scrollBar;
    public UILabel btnText;
    public GameObject[] button;
    public GameObject caodi;
    bool isDraw;
    GameObject go;

    public UIInput input_angle;
    public UIInput input_speed;
    public GameObject mesh;

    public static bool huaxian = false;

    public void DrawOnClick() {
        huaxian = true;


        // Removes one earlier clone named Parent(Clone) under the shared parent, if there is one.
        if (transform.parent.Find("Parent(Clone)") != null)
        {
            Destroy(transform.parent.Find("Parent(Clone)").gameObject);
        }
        caodi.SetActive(true);
        for (int i = 0; i < button.Length; i++)
        {
            button[i].SetActive(false);
        }
        mesh.SetActive(false);
        go = Instantiate(pai);
        go.transform.SetParent(panel.transform);
        // Rotation is -90 minus the angle about z, e.g. angle 30 gives -120.
        go.transform.localEulerAngles = new Vector3(0, 0, -90-angle);

        old3DObject.gameObject.SetActive(false);
        scrollBar.gameObject.SetActive(false);
    }
    public void ReturnOnClick()
    {
        huaxian = false;

        for (int i = 0; i < button.Length; i++)
        {
            button[i].SetActive(true);
        }
        caodi.SetActive(false);
        mesh.SetActive(true);
        Destroy(go);
        old3DObject.gameObject.SetActive(true);
        scrollBar.gameObject.SetActive(true);
    }


    public void OnSubmit()
    {
        // An empty field or a lone minus sign keeps the previous value, since float.Parse would
        // throw on those.
        if (!string.IsNullOrEmpty(input_angle.value) && input_angle.value != "-")
            angle = float.Parse(input_angle.value, System.Globalization.CultureInfo.InvariantCulture);

        if (!string.IsNullOrEmpty(input_speed.value) && input_speed.value != "-")
            speed = float.Parse(input_speed.value, System.Globalization.CultureInfo.InvariantCulture);
    }

}
