/*
 * Calls uiController.replay when the object's collider is clicked.
 */
using UnityEngine;

public class Replay : MonoBehaviour
{
    public UIController uiController;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    void OnMouseDown()
    {
        uiController.replay();
    }
}
