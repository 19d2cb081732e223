/*
 * Drives a tapping exercise. After one second, and then every two seconds while enabled, it shows
 * a randomly chosen ActionIconDown at a random point inside the rectangle spanned by leftTop and
 * rightDown. Each icon's result passes through one handler added in Start, which removes the
 * finger hint and forwards the result to the Step callback given to ShowDanceBtn. The hint is
 * placed over a newly shown icon only until the first hit.
 */
using System;
using System.Collections;
using UnityEngine;

public class DanceBtn:MonoBehaviour
{

    [SerializeField]
    ActionIconDown[] arrActionIcon;
    [SerializeField]
    Transform leftTop;
    [SerializeField]
    Transform rightDown;

    private FingerTips m_finger;
    bool m_trainingEnable=false;
    public bool trainingEnable
    {
        get { return m_trainingEnable; }
    }

    bool m_indicated = false;
    Coroutine m_randomAction;

    void Start()
    {
        for (int i = 0; i < arrActionIcon.Length; i++)
        {
            arrActionIcon[i].transform.localScale = Vector3.zero;
            // This handler is added once per icon. The first successful click sets m_indicated,
            // which stops further hints.
            arrActionIcon[i].OnClickAction+= (go,success)=> {
                if (m_finger != null)
                {
                    GameObject.Destroy(m_finger.gameObject);
                    m_finger = null;
                }

                if (success)
                {
                    m_indicated = true;
                }

                if (Step != null)
                {
                    Step(go,success);
                }
            };
        }
        m_indicated = false;
    }
    

    event Action<GameObject, bool> Step;
    public void ShowDanceBtn(Action<GameObject,bool> step)
    {
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);

        Step = step;

        m_trainingEnable = true;

        // A loop still running from an earlier call is stopped first, so only one loop spawns
        // icons.
        if (m_randomAction != null) StopCoroutine(m_randomAction);
        m_randomAction = StartCoroutine(randomAction());
    }

    public void HideDanceBtn()
    {
        // The spawn loop checks this flag after its current wait and ends without showing another
        // icon.
        m_trainingEnable = false;
        for (int i = 0; i < arrActionIcon.Length; i++)
        {
            arrActionIcon[i].Hide();
        }
    }

    IEnumerator randomAction()
    {
        yield return new WaitForSeconds(1f);
        while (m_trainingEnable)
        {
        
            // The int overload excludes its upper bound, so index stays within the array. The
            // float calls may land anywhere between the two corner coordinates.
            int index = UnityEngine.Random.Range(0, arrActionIcon.Length);
            Vector3 pos = new Vector3(UnityEngine.Random.Range(leftTop.position.x, rightDown.position.x),
            UnityEngine.Random.Range(leftTop.position.y, rightDown.position.y),
            leftTop.position.z);
            arrActionIcon[index].Show(pos);

            if (!m_indicated && m_finger == null)
            {
                m_finger = FingerTips.Create(this.transform);
                m_finger.showScale(arrActionIcon[index].transform.position, Vector3.one, Vector3.one * 0.7f, 0.3f,-1);
            }

            yield return new WaitForSeconds(2f);
        }
    }
}
