/*
 * Puts a full-screen mask over the UI. Show creates the layer from the prefab when none exists and
 * colours its mask, and Remove destroys it after an optional delay. Either call can fade over 0.5
 * s and then runs its callback. The static m_instance is set in Awake and cleared when the layer
 * is destroyed.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;
using UnityEngine.UI;
using System;


/// <summary>
/// 点击阻挡层
/// </summary>
public class BlockLayer : MonoBehaviour {

    private static BlockLayer m_instance;

    [SerializeField] private Image mask;

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// 显示阻挡
    /// </summary>
    public static void Show(Color color, bool isFade = false,Action callBack=null)
    {
        if (!m_instance)
            GameObject.Instantiate<BlockLayer>(MyResoucesLoad.Load<BlockLayer>("BlockLayer"));

        if (isFade)
        {
            // Stopping a running fade first keeps an earlier fade from fighting this one. The fade
            // starts from the given colour at zero alpha and ends at full alpha.
            m_instance.mask.DOKill(false);
            m_instance.mask.color = new Color(color.r, color.g, color.b, 0);
            m_instance.mask.DOFade(1, 0.5f).OnComplete(() =>
            {
                if(callBack!=null)
                    callBack.Invoke();
            });
        }
        else
        {
            m_instance.mask.color = color;
            if(callBack!=null)
                callBack.Invoke();
        }     
    }

    /// <summary>
    /// 移除
    /// </summary>
    public static void Remove(float delay = 0, bool isFade = false,Action callBack=null)
    {
        // With no layer present, Remove does nothing and callBack never runs.
        if (m_instance)
            m_instance.StartCoroutine(m_instance.Dispose(delay, isFade, callBack));
    }

    IEnumerator Dispose(float delay, bool isFade,Action callBack)
    {
        yield return new WaitForSeconds(delay);
        if (isFade)
        {
            m_instance.mask.DOKill(false);
            m_instance.mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                if(callBack!=null)
                    callBack.Invoke();

                GameObject.Destroy(m_instance.gameObject);
                m_instance = null;
            });
        }
        else
        {
            if(callBack!=null)
                callBack.Invoke();

            GameObject.Destroy(m_instance.gameObject);
            m_instance = null;
        }
            
    }
	
}
