/*
 * Runs a connect-the-dots step in which each PointGroup is a row of point colliders joined by line
 * images, shown one group at a time. The player drags a cursor over the points in order. curTip is
 * the current group, cursorIndex is the next point expected, and initPoint says whether a pointer
 * release resets the group. Completing a group fades it, raises OnStepFinish with its index, and
 * then shows the next group.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrainingRoomDrawLine : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public event Action<int> OnStepFinish;
    [SerializeField]
    private Sprite imaginaryLine;
    [Serializable]
    public class PointGroup
    {
        public GameObject root;
        public Collider2D[] arrPointCol;
        public Image[] arrLine;
    }
    [SerializeField]
    private PointGroup[] pointGroups;


    // 鼠标光标位置与位置索引
    [SerializeField]
    private RectTransform cursor;
    /// <summary>
    /// A value of 0 means the trace has not started in this group.
    /// </summary>
    private int cursorIndex = 0;

    FingerTips m_finger;
    private int curTip = 0;
    /// <summary>
    /// Cleared once all points are joined, so a release no longer resets the group.
    /// </summary>
    bool initPoint = true;
    // Use this for initialization
    void Start()
    {
        curTip = 0;
        cursorIndex = 0;
        initPoint = true;
        for (int i = 0; i < pointGroups.Length; i++)
        {
            for (int j = 0; j < pointGroups[i].arrPointCol.Length; j++)
            {
                pointGroups[i].arrPointCol[j].transform.localScale = Vector3.zero;
            }
        }

        // Show relies on this when it activates an inactive object, so the intro plays once.
        StartCoroutine(ShowNextTip());
    }


    public void Show()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(ShowNextTip());
        }
    }

    void InitPointGroup(int index)
    {
        if (index >= pointGroups.Length)
        {
            return;
        }
        // Only point 0 is hit-testable, so a trace must start there. Points from index 2 on are
        // shrunk again because ShowNextTip pops in only points 0 and 1.
        pointGroups[index].arrPointCol[0].enabled = true;
        for (int i = 1; i < pointGroups[index].arrPointCol.Length; i++)
        {
            pointGroups[index].arrPointCol[i].enabled = false;
        }
        for (int i = 2; i < pointGroups[index].arrPointCol.Length; i++)
        {
            pointGroups[index].arrPointCol[i].transform.DOKill();
            pointGroups[index].arrPointCol[i].transform.localScale = Vector3.zero;
        }
        InitLine(index);

    }

    // 初始化连线
    void InitLine(int index)
    {
        if (index >= pointGroups.Length)
        {
            return;
        }
        for (int i = 0; i < pointGroups[index].arrLine.Length; i++)
        {
            pointGroups[index].arrLine[i].DOKill();
            pointGroups[index].arrLine[i].DOFade(0, 0);
            pointGroups[index].arrLine[i].sprite = imaginaryLine;
        }
    }

    // 重置光标
    void InitCursor()
    {
        GetComponent<Graphic>().raycastTarget = true;
    }

    // 光标结束
    void OnCursorEnd()
    {
        // Releasing before completion discards the partial trace.
        if (initPoint)
        {
            InitPointGroup(curTip);
        }

        cursorIndex = 0;
    }





    IEnumerator ShowNextTip()
    {
        if (curTip < pointGroups.Length && curTip > -1)
        {
            // From the second group on, the previous group's root images fade over 0.5 s and then
            // the root is deactivated.
            if (curTip > 0)
            {
                var imgs = pointGroups[curTip - 1].root.GetComponents<Image>();

                if (imgs != null)
                {
                    foreach (var img in imgs)
                    {
                        // 设置透明度
                        img.DOFade(0, 0.5f);
                    }
                }
                yield return new WaitForSeconds(0.5f);
                pointGroups[curTip - 1].root.SetActive(false);
            }




            // After 0.3 s the root is shown, and points 0 and 1 each scale to 1.2 and then 1,
            // started 0.1 s apart. Later points appear only as the trace reaches them.
            yield return new WaitForSeconds(0.3f);
            var pg = pointGroups[curTip];
            pg.root.SetActive(true);
            // 开始连接 初始化
            for (int i = 0; i < 2; i++)
            {
                pg.arrPointCol[i].transform.DOKill();
                Sequence seq = DOTween.Sequence();
                seq.Append(pg.arrPointCol[i].transform.DOScale(Vector3.one * 1.2f, 0.5f));
                seq.Append(pg.arrPointCol[i].transform.DOScale(Vector3.one, 0.2f));
                seq.Play();
                AudioManager.Instance.PlaySoundEffect("UI/heart");
                yield return new WaitForSeconds(0.1f);
            }

            // The finger hint appears only for the first group and is destroyed on the first
            // touch.
            if (curTip == 0)
            {
                if (m_finger == null)
                {
                    m_finger = FingerTips.Create(transform);
                }
                m_finger.showTips(pg.arrPointCol[0].transform.position, pg.arrPointCol[1].transform.position);
            }

            InitCursor();
        }

    }

    // 光标移动到下一个点，连接的过程
    void OnCursorEnterZone(Collider2D col)
    {
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
        // Disabling the collider stops the same point from counting again on later drag frames.
        col.enabled = false;
        if (curTip >= pointGroups.Length)
        {
            return;
        }
        var pg = pointGroups[curTip];
        if (cursorIndex == 0)
        {
            cursorIndex++;

            // 开启下一个点的碰撞
            pg.arrPointCol[cursorIndex].enabled = true;
            // 设置通道亮度
            pg.arrLine[cursorIndex - 1].DOFade(1, 0.3f);
        }
        else
        {
            // 点效果
            GameObject go = Instantiate(MyResoucesLoad.Load<GameObject>("18stepfinish"));
            go.transform.SetParent(transform, false);
            go.transform.position = col.transform.position;
            AudioManager.Instance.PlaySoundEffect("Lv1/Bell");

            pg.arrLine[cursorIndex - 1].sprite = null;

            cursorIndex++;

            if (cursorIndex < pg.arrPointCol.Length)
            {
                // 开启下一个点的碰撞
                pg.arrPointCol[cursorIndex].enabled = true;

                pg.arrPointCol[cursorIndex].transform.DOScale(Vector3.one, 0.3f);
                // 设置通道亮度
                pg.arrLine[cursorIndex - 1].DOFade(1, 0.3f);
            }
            // 全部连接完成
            if (cursorIndex >= pg.arrPointCol.Length)
            {
                // Clearing initPoint before the delay keeps a release during FinishTip's wait from
                // resetting the group.
                initPoint = false;
                StartCoroutine(FinishTip(2));
            }
        }

    }

    /// <summary>
    /// After the fade, OnStepFinish gets the finished index. After the last group the Graphic stops
    /// taking raycasts; otherwise curTip advances.
    /// </summary>
    IEnumerator FinishTip(float delayTime = 2f)
    {
        yield return new WaitForSeconds(delayTime);
        PointGroup pg = pointGroups[curTip];

        for (int i = 0; i < pg.arrPointCol.Length; i++)
        {
            pg.arrPointCol[i].GetComponent<Image>().DOFade(0, 0.5f).SetEase(Ease.Linear);
        }

        for (int i = 0; i < pg.arrLine.Length; i++)
        {
            pg.arrLine[i].DOFade(0, 0.5f).SetEase(Ease.Linear);
        }

        yield return new WaitForSeconds(0.5f);
        if (OnStepFinish != null)
        {
            OnStepFinish(curTip);
        }

        if (curTip + 1 >= pointGroups.Length)
        {
            GetComponent<Graphic>().raycastTarget = false;
            yield break;
        }
        // 下一组
        if (++curTip < pointGroups.Length)
        {
            initPoint = true;
            StartCoroutine(ShowNextTip());
        }
    }


    /// <summary>
    /// A press and a release are handled like a drag start and end, so a tap also registers.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        OnBeginDrag(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        OnEndDrag(eventData);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        this.GetComponent<Graphic>().raycastTarget = false;
        OnDrag(eventData);
    }
    public void OnDrag(PointerEventData eventData)
    {
        Vector3 worldPos = Vector3.zero;
        // Physics2D queries skip disabled colliders, so only the point unlocked next can react.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(cursor, eventData.position, Camera.main, out worldPos);
        cursor.transform.position = worldPos;
        Collider2D[] cols = Physics2D.OverlapPointAll(cursor.position, LayerMask.GetMask("UI"), -100, 100);

        cols = FilteringCol(cols);
        if (cols != null && cols.Length > 0)
        {
            foreach (var col in cols)
            {
                OnCursorEnterZone(col);
            }
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        OnCursorEnd();
        this.GetComponent<Graphic>().raycastTarget = true;
    }

    /// <summary>
    /// Keeps only colliders whose GameObject belongs to the current group, and returns null when
    /// nothing was hit.
    /// </summary>
    Collider2D[] FilteringCol(Collider2D[] res)
    {
        if (res == null || res.Length < 1)
        {
            return null;
        }
        System.Collections.ArrayList list = new System.Collections.ArrayList();

        foreach (Collider2D col in res)
        {
            if (inColliders(col))
            {
                list.Add(col);
            }
        }
        return list.ToArray(typeof(Collider2D)) as Collider2D[];
    }
    bool inColliders(Collider2D _col)
    {
        Collider2D[] cols = pointGroups[curTip].arrPointCol;
        foreach (Collider2D col in cols)
        {
            if (col != null && col.gameObject == _col.gameObject)
            {
                return true;
            }
        }

        return false;
    }



}
