/*
 * Plays an animation clip on PlayerAnimator, freezes it at a chosen normalized time, and marks key
 * points and a measured angle on the frozen pose. DrawKeyPoint starts the clip through PlayAnim,
 * then a coroutine pauses, seeks and places at most one marker per point type. DrawAngel draws two
 * spline arms, an arc between them and a label. ClearDrawThings destroys every marker, label and
 * line and resets the once-only flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;

public class ActionControllerFixPos : MonoBehaviour {
	public Transform PointTrans;
	public Transform AngelTextTrans;
	public GameObject PacketPosObj;
	public Animator PlayerAnimator;
	public Material LineMaterial;
	public ActionControllerSimple DemoPlayer;

	/// <summary>
	/// One flag per point type, so each type gets at most one marker until ClearDrawThings resets
	/// the flags.
	/// </summary>
	private List<bool> hasDrawPoint = new List<bool>{ false, false, false, false };
	private List<GameObject> drawPoints;
	private List<GameObject> drawAngels;
	private List<VectorLine> splineArr;
	private int nowType;
	private int nowOffset;
	private bool hasDrawLine;
	private bool drawSpeedPoint;
	private bool drawBestHitPoint;
	private bool drawBestSpeedPoint;
	/// <summary>
	/// Spline segment count; each VectorLine is built with segments + 1 points, which is 31 here.
	/// </summary>
	private int segments = 30;
	private string nowAnimationName = string.Empty;

	void Awake() {
		drawPoints = new List<GameObject> ();
		drawAngels = new List<GameObject> ();
		splineArr = new List<VectorLine> ();
	}

	/// <summary>
	/// Speed 0 freezes the pose; unpausing restores ActionController.AnimationNormalSpeed.
	/// </summary>
	void gamePause(bool _pause, bool trail_pause = true) {
		if (_pause) {
			PlayerAnimator.speed = 0;
		} else {
			PlayerAnimator.speed = ActionController.AnimationNormalSpeed;
		}
	}

	public void PlayAnim(int _type, int _offset) {
		nowType = _type;
		nowOffset = _offset;
		// _type is offset by TypeStartPos into AniamtionNameArr, so callers must pass values of 3 or more.
		string animClip = ActionController.AniamtionNameArr [_type - ActionController.TypeStartPos] [_offset];
		gamePause (false);
		PlayerAnimator.Play (animClip, -1, 0);
		nowAnimationName = animClip;
	}

	public void DrawKeyPoint(float _progress, int _type, int _offset, int point_type) {
		PlayAnim (_type, _offset);
		StartCoroutine (drawKeyPoint (_progress, point_type));
	}

	/// <summary>
	/// Pausing and seeking are each followed by two end-of-frame waits, giving the animator frames
	/// to apply the paused pose at _progress before DrawPoint reads the packet position.
	/// </summary>
	IEnumerator drawKeyPoint(float _progress, int point_type) {
		gamePause (true);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		PlayerAnimator.Play (nowAnimationName, -1, _progress);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		DrawPoint (point_type);
	}

	void DrawPoint(int point_type) {
		Debug.Log (point_type+ "  "+ hasDrawPoint.Count +"  "+ (point_type > hasDrawPoint.Count)+ "   "+ hasDrawPoint [point_type]);
		if (point_type > hasDrawPoint.Count || hasDrawPoint [point_type]) {
			return;
		}
		hasDrawPoint [point_type] = true;
		// The marker takes PacketPosObj's world position from the frozen pose, then is parented
		// under this object with identity local rotation.
		GameObject point = Instantiate (PointTrans).gameObject;
		point.transform.position = PacketPosObj.transform.position;
		drawPoints.Add (point);
		point.transform.parent = transform;
		point.transform.localRotation = Quaternion.identity;
		// Components on the marker receive point_type through their Init method.
		point.SendMessage ("Init", point_type);
	}

	public void ClearDrawThings() {
		int removeNum = drawPoints.Count;
		// Always removes index 0, and the count check stops the loop early if the list empties.
		for(int kk = 0; kk < removeNum && 0 < drawPoints.Count; kk ++) {
			if(drawPoints[0] != null) {
				Destroy(drawPoints[0]);
			}
			drawPoints.RemoveAt(0);
		}

		for (int i = 0; i < hasDrawPoint.Count; i++) {
			hasDrawPoint [i] = false;
		}

		hasDrawLine = false;

		removeNum = drawAngels.Count;
		for(int kk = 0; kk < removeNum && 0 < drawAngels.Count; kk ++) {
			if(drawAngels[0] != null) {
				Destroy(drawAngels[0]);
			}
			drawAngels.RemoveAt(0);
		}

		// All lines are destroyed in one call, and then the shared canvas is detached again.
		if(splineArr != null && 0 < splineArr.Count) {
			VectorLine.Destroy(splineArr.ToArray());
			splineArr.Clear();
			SetSplineParentNull();
		}
	}

	#region Vector line

	void SetSplineParent() {
		GameObject spline = GameObject.Find("VectorCanvas3D");
		if(spline != null) {
			spline.transform.SetParent(this.transform);
		}
	}

	/// <summary>
	/// Undoes SetSplineParent and puts the canvas back to unit scale, identity rotation and the
	/// origin.
	/// </summary>
	void SetSplineParentNull() {
		GameObject spline = GameObject.Find ("VectorCanvas3D");
		if(spline != null) {
			spline.transform.SetParent(null);
			spline.transform.localScale = Vector3.one;
			spline.transform.localRotation = Quaternion.identity;
			spline.transform.position = Vector3.zero;
		}
	}

	void DrawLine(List<Vector3> splinePoints, bool virtual_line) {
		// A virtual line uses LineMaterial at width 5; otherwise it has no material and width 1.
		// DrawAngel draws its arms as virtual lines and its arc as a plain one.
		Material the_line_material = (virtual_line) ? this.LineMaterial : null;
		float line_width = (the_line_material == null) ? 1f : 5f;
		VectorLine splineLine = new VectorLine ("Spline", new Vector3[segments + 1], the_line_material, line_width, LineType.Continuous, Joins.Fill);
		splineLine.MakeSpline(splinePoints.ToArray(), segments);
		splineLine.Draw3D();
		splineArr.Add (splineLine);
	}

	public void DrawAngel(Vector3 _pos1, Vector3 pos_mid, Vector3 _pos2, int _angel) {
		// Only one angle is drawn until ClearDrawThings clears hasDrawLine, and only once
		// DemoPlayer reports an animation.
		if (hasDrawLine || !DemoPlayer.HasGotAnimation ()) {
			return;
		}
		// The points are given in this transform's local space and are converted to world space
		// before drawing.
		_pos1 = transform.TransformPoint (_pos1);
		_pos2 = transform.TransformPoint (_pos2);
		pos_mid = transform.TransformPoint (pos_mid);
		hasDrawLine = true;
		List<Vector3> list1 = new List<Vector3>{ _pos1, pos_mid};
		List<Vector3> list2 = new List<Vector3>{ pos_mid, _pos2};
		DrawLine (list1, true);
		DrawLine (list2, true);
		Vector3 t1 = (pos_mid - _pos1).normalized;
		Vector3 t2 = (pos_mid - _pos2).normalized;
		// The arc ends sit 0.1 units from the vertex along each arm, and the label sits midway
		// between the two points 0.12 units in. For example, with the vertex at the origin and
		// arms toward (1,0,0) and (0,1,0), the arc ends are (0.1,0,0) and (0,0.1,0) and the label
		// is at (0.06,0.06,0).
		Vector3 pos_1 = pos_mid - t1 * 0.1f;
		Vector3 pos_2 = pos_mid - t2 * 0.1f;
		Vector3 pos_text = ((pos_mid - t1 * 0.12f) + (pos_mid - t2 * 0.12f)) * 0.5f;
		Transform angelText = Instantiate (AngelTextTrans);
		angelText.position = pos_text;
		drawAngels.Add (angelText.gameObject);
		angelText.parent = transform;
		angelText.SendMessage ("Init", _angel);
		List<Vector3> list3 = new List<Vector3>{ pos_1, pos_text, pos_2};
		DrawLine (list3, false);
		// Parenting the canvas makes the drawn lines follow this object; the step is deferred 0.05
		// seconds through Invoke.
		Invoke ("SetSplineParent", 0.05f);
	}

	#endregion
}
