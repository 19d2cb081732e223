/*
 * Changes a Spine character's look by setting named slot attachments on its skeleton. Clothing and
 * shoes each set one fixed group of attachments, where null removes a slot's attachment. Hat
 * removal plays a one-shot animation and then loops another. Hair changes advance one of three
 * stages per call and call onFinish after the third.
 */
using UnityEngine;
using System;
using Spine.Unity;

public class TrainingRoomRoleController_G : MonoBehaviour
{
    public SkeletonAnimation Npc
    {
        get { return npc; }
    }

    [SerializeField] private SkeletonAnimation npc;

    private int m_hairIndex = 0;

    /// <summary>
    /// 脱帽子
    /// </summary>
    public void TakeOffHat()
    {
        var current = npc.state.GetCurrent(0);
        // Nothing happens unless track 0 is currently playing "bianzhuang".
        if (current != null && current.Animation.Name.Equals("bianzhuang"))
        {
            // When the one-shot finishes, track 0 is cleared and "bianzhuang2" is set to loop.
            npc.state.SetAnimation(0, "bianzhuang_maozi", false).Complete += trackEntry =>
            {
                npc.state.ClearTrack(0);
                npc.state.SetAnimation(0, "bianzhuang2", true);
            };
        }
    }

    /// <summary>
    /// 换装
    /// </summary>
    public void WearCloth()
    {
        // A null attachment name empties the slot, hiding what it showed.
        npc.skeleton.SetAttachment("niuzaiku", null);
        npc.skeleton.SetAttachment("xiuzi2_1", null);
        npc.skeleton.SetAttachment("yifu", "HUGS0248_role2_15");
        npc.skeleton.SetAttachment("HUGS0248_role2_33", null);
        npc.skeleton.SetAttachment("HUGS0248_role2_34", null);
    }

    /// <summary>
    /// 换鞋
    /// </summary>
    public void WearShoes()
    {
        npc.skeleton.SetAttachment("HUGS0248_xiezi", "HUGS0248_role2_16");
        npc.skeleton.SetAttachment("HUGS0248_xiedi", null);
    }

    /// <summary>
    /// 换发
    /// </summary>
    public void ChangeHair(Action onFinish = null)
    {
        // Valid stages are 0 to 2. After the third call the index is 3, and every later call
        // returns here without changes.
        if(m_hairIndex > 2)
            return;

        switch (m_hairIndex)
        {
            case 0:
                npc.skeleton.SetAttachment("HUGS0248_role2_3", "HUGS0248_role2_2");
                break;
            case 1:
                npc.skeleton.SetAttachment("HUGS0248_role2_39", "HUGS0248_role2_38");
                break;
            case 2:
                // The last stage sets a new attachment on the slot changed in stage 0 and empties
                // the slot set in stage 1.
                npc.skeleton.SetAttachment("HUGS0248_role2_3", "HUGS0248_role2_4");
                npc.skeleton.SetAttachment("HUGS0248_role2_39", null);
                break;
        }
        m_hairIndex++;

        // onFinish runs only on the call that completes stage 2. Later calls exit early, so it is
        // never called twice.
        if (m_hairIndex > 2 && onFinish != null)
            onFinish();
    }
}
