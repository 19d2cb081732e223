/*
 * Stores a level's lock flag and shows it by swapping the attached Image's sprite between two
 * sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour {
	public int levelId;

	bool m_locked=true;
	public Sprite lockSprite;
	public Sprite unlockSprite;
	public bool Locked{
		get{
			return m_locked;
		}
	}

	void Start () {
		
	}


	public void showLocked(bool islock)
	{
		m_locked = islock;
		GetComponent<Image>().sprite = m_locked?lockSprite:unlockSprite;
	}	
}
