/*
 * Moves an object along an ordered path of key points, either jumping straight to a point or
 * tweening one neighbouring point at a time until the target index is reached, then raising
 * OnMoveEnd.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterIcon : MonoBehaviour
{
	public event System.Action OnMoveEnd;
	Vector3[] m_keyPoints;
	bool m_moving;
	/// <summary>
	/// -1 means not yet placed; a tweened move from here steps to index 0 first.
	/// </summary>
	int m_currentIndex = -1;
	public Vector3[] keyPoints
	{
		set{
			m_keyPoints=value;
		}
	}

	public bool Moving
	{
		get{
			return m_moving;
		}
	}

	public int CurrentIndex
	{
		get{
			return m_currentIndex;
		}
	}

	void Start ()
	{
	}

	public void moveToIndex(int index,bool immediate)
	{
		if(m_keyPoints==null || index<0 || index>=m_keyPoints.Length)
		{
			return;
		}
			
		if(immediate)
		{
			doMoveImmediately(index);
		}else
		{
			m_moving=true;
			doMove(index);
		}
	}


	void doMove (int index)
	{
		int nextIndex = m_currentIndex;
		if (m_currentIndex < index) {
			nextIndex ++;
		} else if (m_currentIndex > index) {
			nextIndex --;
		}

		if(nextIndex!=m_currentIndex)
		{
			Vector3 dir=m_keyPoints[nextIndex]-transform.position;
			float deltaS2 =dir.x *dir.x + dir.y*dir.y;
			// Duration grows with the squared XY distance: a step 2 units away gives 4 * 0.2 = 0.8
			// seconds.
			float time = deltaS2*0.2F;

			transform.DOMove(m_keyPoints[nextIndex],time).SetEase(Ease.Linear).
				OnComplete(()=>{
				m_currentIndex=nextIndex;
				doMove(index);
			});
		}else
		{
			m_moving=false;
			if(OnMoveEnd!=null)
			{
				OnMoveEnd.Invoke();
			}
		}
	}

	void doMoveImmediately(int index)
	{
		transform.position = m_keyPoints [index];
		m_currentIndex = index;
	}
}
