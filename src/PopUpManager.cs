/*
 * Tracks open pop-up Transforms in one shared list reached through the lazily created Instance,
 * and raises OnAdded or OnRemoved as views enter or leave it. removeAll empties the list without
 * raising any event, and getViewCount reports how many entries remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopUpManager
{
    private List<Transform> viewList = new List<Transform>();
    private static PopUpManager m_instance = null;


    private PopUpManager()
    {

    }

    public static PopUpManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PopUpManager();
            }
            return m_instance;
        }
    }

    public void removeAll()
    {
        viewList.Clear();
    }

    /// <summary>
    /// Removes only the first matching entry and raises OnRemoved once for it; a view not in the
    /// list changes nothing and raises no event.
    /// </summary>
    public void removeView(Transform view)
    {
        foreach (var item in viewList)
        {
            if (item == view)
            {
                viewList.Remove(view);

                if (OnRemoved != null)
                {
                    OnRemoved(view);
                }
                break;
            }
        }
    }

    public void addView(Transform view)
    {
        viewList.Add(view);

        if (OnAdded != null)
        {
            OnAdded(view);
        }
    }

    public int getViewCount()
    {
        return viewList.Count;
    }

    public event Action<Transform> OnRemoved;
    public event Action<Transform> OnAdded;
}
