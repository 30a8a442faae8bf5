/*
 * Each frame points this object along LookAim's forward direction and applies the rotation it had
 * at Start on top, so its starting offset is kept relative to that direction.
 * PacketGetBestFitRotation performs the same step once.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    Quaternion _facing;
    public Transform LookAim;
    public Vector3 directionVector = new Vector3();
    // Use this for initialization
    void Start ()
    {
        this.directionVector = LookAim.transform.forward;
        this._facing = this.transform.rotation;
	}
	
	// Update is called once per frame
	void Update ()
	{
        this.directionVector = LookAim.transform.forward;
        Quaternion rotation = Quaternion.LookRotation(this.directionVector.normalized);
        rotation *= _facing;
        this.transform.rotation = rotation;
    }

    private void PacketGetBestFitRotation()
    {
        this.directionVector = LookAim.transform.forward;
        Quaternion rotation = Quaternion.LookRotation(this.directionVector.normalized);
        rotation *= _facing;
        this.transform.rotation = rotation;
    }
}
