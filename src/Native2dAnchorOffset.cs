/*
 * Pins an object to one of nine screen anchor points supplied by Native2dScreenUtil, then shifts
 * it by an offset while keeping its original z depth. It also runs in edit mode and anchors once
 * at the end of the first frame; SetPosition can be called again to re-anchor.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class Native2dAnchorOffset : MonoBehaviour
{

	public enum Position
	{
		CENTER,

		TOP,
		BOTTOM,
		LEFT,
		RIGHT,

		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT
	}

	public Position position;
	public Vector2 offset = new Vector2(0, 0);

	public bool updateByEditor = true;

	IEnumerator Start ()
	{
		// Delays anchoring until the end of the first frame instead of doing it immediately in
		// Start.
		yield return new WaitForEndOfFrame ();
		SetPosition ();
	}

	public void SetPosition ()
	{
		float depth = transform.position.z;
		switch (position) {
		case Position.CENTER:
			transform.position = Native2dScreenUtil.GetScreenCenter ();
			break;
		case Position.TOP:
			transform.position = Native2dScreenUtil.GetScreenTopCenter ();
			break;
		case Position.BOTTOM:
			transform.position = Native2dScreenUtil.GetScreenBottomCenter ();
			break;
		case Position.LEFT:
			transform.position = Native2dScreenUtil.GetScreenMiddleLeft ();
			break;
		case Position.RIGHT:
			transform.position = Native2dScreenUtil.GetScreenMiddleRight ();
			break;
		case Position.TOP_LEFT:
			transform.position = Native2dScreenUtil.GetScreenTopLeft ();
			break;
		case Position.TOP_RIGHT:
			transform.position = Native2dScreenUtil.GetScreenTopRight ();
			break;
		case Position.BOTTOM_LEFT:
			transform.position = Native2dScreenUtil.GetScreenBottomLeft ();
			break;
		case Position.BOTTOM_RIGHT:
			transform.position = Native2dScreenUtil.GetScreenBottomRight ();
			break;
		}

		// The offset is multiplied by the parent's x scale, so with a parent scaled 0.5 an offset
		// of (2, 0) moves 1 unit.
		float scale = 1;
		if(transform.parent)
		{
			scale = transform.parent.localScale.x;
		}

		transform.position = new Vector3 (transform.position.x + offset.x*scale,
		                                  transform.position.y + offset.y*scale, depth);

	}
}
