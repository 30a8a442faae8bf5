using UnityEngine;

/**
 * 挂在到需要旋转的对象上
 */
public class LookAt : MonoBehaviour {
    
    public bool  NeedUpdate;//是否需要更新旋转
	 
	private GameObject LookObj;

    public string CameraTag = string.Empty;
	 
	void Start () {
		
		// LookObj is private and never assigned, so this always uses the main camera. One must
		// exist when Start runs.
		if(LookObj == null)
		{
            LookObj = Camera.main.gameObject;
        }
	}	
	// Update is called once per frame
	void Update () {
		
		if(NeedUpdate)
		{	    
            //始终面向主摄像机
            this.transform.LookAt(LookObj.transform);
		}
	}
}
