/*
 * Sets the first character's Spine skeleton slots, from the starting outfit through each dress-up
 * step. LockerRoomController calls one method per finished step and reads Npc to tween the
 * character at the end. A null attachment name hides that slot.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class LockerRoomRoleController_N : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation npc;

    [SerializeField]
    private SpriteRenderer flash;

    public Transform Npc
    {
        get
        {
            return npc.transform;
        }
    }

    /// <summary>
    /// Resets the outfit at Start, overwriting any attachments set in the scene.
    /// </summary>
    void Start()
    {
        InitCloth();
    }

    /// <summary>
    /// Shows the two starting pieces and clears every slot a later method fills. Slot 11 starts
    /// with a different attachment, which ChangeCloth replaces.
    /// </summary>
    public void InitCloth()
    {
        npc.skeleton.SetAttachment("HUGS0248_Role1_xunlian_2", "HUGS0248_Role1_xunlian_2");
        npc.skeleton.SetAttachment("HUGS0248_Role1_2", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_3", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_4", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_5", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_6", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_7", null);
        npc.skeleton.SetAttachment("qunzi", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_10", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_11", "HUGS0248_Role1_xunlian_1");
        npc.skeleton.SetAttachment("HUGS0248_Role1_12", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_14", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_yanying", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_huawen", null);
    }

    /// <summary>
    /// The qunzi slot receives an attachment of a different name, so slot and attachment names need
    /// not match.
    /// </summary>
    public void ChangeCloth()
    {
        npc.skeleton.SetAttachment("HUGS0248_Role1_7", "HUGS0248_Role1_7");
        npc.skeleton.SetAttachment("qunzi", "HUGS0248_Role1_9");
        npc.skeleton.SetAttachment("HUGS0248_Role1_11", "HUGS0248_Role1_11");
    }

    public void AddClothYarn()
    {
        npc.skeleton.SetAttachment("HUGS0248_Role1_10", "HUGS0248_Role1_10");
    }

    public void WearHeaddress()
    {
        npc.skeleton.SetAttachment("HUGS0248_Role1_3", "HUGS0248_Role1_3");
        npc.skeleton.SetAttachment("HUGS0248_Role1_14", "HUGS0248_Role1_14");
        npc.skeleton.SetAttachment("HUGS0248_Role1_2", "HUGS0248_Role1_2");
    }

    public void WearAccessories()
    {
        npc.skeleton.SetAttachment("HUGS0248_Role1_4", "HUGS0248_Role1_4");
        npc.skeleton.SetAttachment("HUGS0248_Role1_5", "HUGS0248_Role1_5");
        npc.skeleton.SetAttachment("HUGS0248_Role1_6", "HUGS0248_Role1_6");
    }

    /// <summary>
    /// Removes the first starting piece and shows the shoes slot.
    /// </summary>
    public void ChangeShoes()
    {
        npc.skeleton.SetAttachment("HUGS0248_Role1_xunlian_2", null);
        npc.skeleton.SetAttachment("HUGS0248_Role1_12", "HUGS0248_Role1_12");
    }

    /// <summary>
    /// Activates the flash sprite and fades its alpha to 0.5 over one second, then back, repeating
    /// forever.
    /// </summary>
    public void ShowFlash()
    {
        flash.gameObject.SetActive(true);
        flash.DOFade(0.5f, 1).SetEase(Ease.InOutFlash).SetLoops(-1, LoopType.Yoyo);
    }

}
