/*
 * Changes a Spine character's outfit by setting named slot attachments on its skeleton. Clothing
 * and shoes each apply one fixed set of attachment changes, where null empties a slot. Hair
 * advances through three stages, one per call, and calls onFinish once the third stage is applied.
 */
using UnityEngine;
using System;
using Spine.Unity;
using Object = System.Object;

public class TrainingRoomRoleController_N : MonoBehaviour
{
    public SkeletonAnimation Npc
    {
        get { return npc; }
    }

    [SerializeField] private SkeletonAnimation npc;

    private int m_hairIndex = 0;

    /// <summary>
    /// 换装
    /// </summary>
    public void WearCloth()
    {
        // Here the slot and the attachment share the same name.
        npc.skeleton.SetAttachment("HUGS0248_role1_17", "HUGS0248_role1_17");
        npc.skeleton.SetAttachment("HUGS0248_role1_20", null);
        npc.skeleton.SetAttachment("HUGS0248_role1_21", null);
        npc.skeleton.SetAttachment("xiuxianfu", null);
        npc.skeleton.SetAttachment("qunzi", null);
        npc.skeleton.SetAttachment("waiyixiuzi_2", null);
    }

    /// <summary>
    /// 换鞋
    /// </summary>
    public void WearShoes()
    {
        npc.skeleton.SetAttachment("xiezi", "HUGS0248_role1_19");
        npc.skeleton.SetAttachment("hongxiezi", null);
        npc.skeleton.SetAttachment("xiedi", null);
    }

    /// <summary>
    /// 换发
    /// </summary>
    public void ChangeHair(Action onFinish = null)
    {
        // The index runs 0 to 2. After three calls it is 3, and later calls do nothing.
        if (m_hairIndex > 2)
            return;

        switch (m_hairIndex)
        {
            case 0:
                npc.skeleton.SetAttachment("HUGS0248_role1_3", "HUGS0248_role1_1");
                break;
            case 1:
                npc.skeleton.SetAttachment("HUGS0248_role1_14", null);
                npc.skeleton.SetAttachment("HUGS0248_role1_41", "HUGS0248_role1_41");
                break;
            case 2:
                npc.skeleton.SetAttachment("HUGS0248_role1_3", "HUGS0248_role1_2");
                // Stage 2 sets new attachments on both slots touched in the earlier stages.
                npc.skeleton.SetAttachment("HUGS0248_role1_41", "HUGS0248_role1_40");
                break;
        }

        m_hairIndex++;

        // onFinish runs only on the third call, since later calls return before reaching this
        // line.
        if (m_hairIndex > 2 && onFinish != null)
            onFinish();
    }
}
