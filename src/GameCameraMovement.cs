/*
 * Moves the battle camera each frame while inBatleCamera is set. Arrow or axis keys pan it
 * directly; with no key input, holding the mouse at a screen edge scrolls it, faster the longer it
 * is held. X and Z are then clamped, and the scroll wheel raises or lowers it.
 */
using UnityEngine;

public class GameCameraMovement : MonoBehaviour {

	Transform tr;

	public bool inBatleCamera;
	public bool onMapCamera;
	public float baseSpeed=1.0f;
	public float mapSpeed=0.5f;

	public float camMinX;
	public float camMaxX;
	public float camMinY;
	public float camMaxY;

	Vector3 lastMousePos;
	public float speedBonus;

	private Camera cam;

	void Start () {
		tr = transform;
		cam = GetComponent<Camera>();
	}
	
	void Update () {

		if (inBatleCamera) {
			// Edge scrolling runs only when both axes read exactly zero, so any key input
			// overrides it.
			if(Input.GetAxis("Horizontal")==0.0f && Input.GetAxis("Vertical")==0.0f)
			{
				Vector3 vp = cam.ScreenToViewportPoint(Input.mousePosition);

				Vector3 bonus = Vector3.zero; 
				// Viewport x runs from 0 to 1, so this fires only when x ≥ 0.99.
				if(vp.x-0.5f >= 0.49f)
				{
					bonus.x = 7+speedBonus;
					// The bonus grows by 3.5 per second up to 5, taking edge speed from 7 to 12;
					// in a corner it grows twice per frame.
					speedBonus = Mathf.Min(5,speedBonus+3.5f*Time.deltaTime);
				}
				if(vp.x-0.5f <= -0.49f)
				{
					bonus.x = -7-speedBonus;
					speedBonus = Mathf.Min(5,speedBonus+3.5f*Time.deltaTime);
				}
				if(vp.y-0.5f >= 0.49f)
				{
					bonus.z = 7+speedBonus;
					speedBonus = Mathf.Min(5,speedBonus+3.5f*Time.deltaTime);
				}
				if(vp.y-0.5f <= -0.49f)
				{
					bonus.z = -7-speedBonus;
					speedBonus = Mathf.Min(5,speedBonus+3.5f*Time.deltaTime);
				}


				tr.position += (bonus)*Time.deltaTime*baseSpeed;

				// With no edge held, the bonus falls by 9 per second back to 0.
				if(bonus==Vector3.zero)
					speedBonus = Mathf.Max(0,speedBonus-9.0f*Time.deltaTime);
			}
			else
			{
				tr.position += new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"))*Time.deltaTime*baseSpeed*10;
			}

			// camMinY and camMaxY bound the Z axis, not the height.
			tr.position = new Vector3(Mathf.Clamp(tr.position.x,camMinX,camMaxX), tr.position.y, Mathf.Clamp(tr.position.z,camMinY,camMaxY));

			if(Input.GetAxis ("Mouse ScrollWheel") < 0)
			{
				// Steps 0.3 per frame, and the bound is checked before the step, so the height can
				// end near 12.2 here or about 18.2 on the way up.
				if(tr.position.y >= 12.5f)
				{
					tr.position = new Vector3(tr.position.x,tr.position.y-0.3f,tr.position.z);
				}
			}
			if(Input.GetAxis ("Mouse ScrollWheel") > 0)
			{
				if(tr.position.y < 18)
				{
					tr.position = new Vector3(tr.position.x,tr.position.y+0.3f,tr.position.z);
				}
			}
		}

		lastMousePos = Input.mousePosition;

	}
}
