/*
 * Moves the assigned transform continuously while the pointer is held down on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollBtn:MonoBehaviour,IPointerDownHandler,IPointerUpHandler{
	
	[SerializeField]
	Transform _scrollView = null;
	public Vector2 _speed = Vector2.zero;

	bool _isPressed = false;

	public void SetScrollView(Transform scrollView)
	{
		_scrollView = scrollView;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		_isPressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_isPressed = false;
	}

	void Update()
	{
		if(_scrollView != null && _isPressed)
		{
			// Scaled by deltaTime, so a speed of (0,200) moves 200 units up per second at any
			// frame rate.
			_scrollView.transform.position += new Vector3(_speed.x,_speed.y,0f) * Time.deltaTime;
		}
	}
}
