/*
 * Applies saved makeup choices to a Spine character by loading textures and swapping them into
 * existing region attachments of the skeleton's default skin. InitDressUp starts a coroutine that
 * calls the five part setters with the role's indices from GameData. It then polls dicInitFinish
 * each frame and invokes the callback once every part flag is true. Each setter loads one texture,
 * hands it to CreateRegionAttachmentByTexture, and sets its flag only after the replacement is
 * shown or, for some parts, after index -1 clears the slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowRoleController : BaseLoad
{
    public enum Role
    {
        Gabbi = 0,
        Nikki = 1
    }

    public Role role;
    public Spine.Unity.SkeletonAnimation anim;


    /// <summary>
    /// One flag per makeup part, keyed by the names the setters write. All five must be true before
    /// DoInitDressUp can finish.
    /// </summary>
    protected Dictionary<string,bool> dicInitFinish;

    public ShowRoleController()
    {
        Dictionary<string,bool> dic = new Dictionary<string, bool>();
        dic.Add("Lip", false);
        dic.Add("EyeLash", false);
        dic.Add("EyeShadow", false);
        dic.Add("EyeBrow", false);
        dic.Add("MakeUp", false);

        dicInitFinish = dic;
    }

    /// <summary>
    /// Returns at once. onInitFinish runs later from the coroutine, after every part has loaded.
    /// </summary>
    public void InitDressUp(Action onInitFinish=null)
    {
        StartCoroutine(DoInitDressUp(onInitFinish));
    }

    protected virtual IEnumerator DoInitDressUp(Action onInitFinish = null)
    {
        // The order of the setters differs per role but does not matter, because each one only
        // starts coroutines and the wait below checks every flag.
        if (role == Role.Nikki) {
            SetLip(role, GameData.Instance.NLipIndex);
            SetMakeUp(role, GameData.Instance.NMakeUpIndex);
            SetEyeLash(role, GameData.Instance.NEyeLashIndex);
            SetEyeShadow(role, GameData.Instance.NEyeShadowIndex);
            SetEyeBrow(role, GameData.Instance.NEyeBrowIndex);
        }
        else
        {
            SetLip(role, GameData.Instance.GLipIndex);
            SetEyeBrow(role, GameData.Instance.GEyeBrowIndex);
            SetEyeShadow(role, GameData.Instance.GEyeShadowIndex);
            SetEyeLash(role, GameData.Instance.GEyeLashIndex);
            SetMakeUp(role, GameData.Instance.GMakeUpIndex);
        }

        bool allFinished = false;

        // Each pass reads flag values in order until the first false one, so allFinished is true
        // only if all five are. Flags are never reset here, so a second run finds them already set
        // and ends after one frame.
        while (!allFinished)
        {
            foreach (var item in dicInitFinish.Values)
            {
                allFinished = item;
                if (!item)
                {
                    break;
                }
            }
            yield return 0;
        }
        if (onInitFinish != null)
            onInitFinish();
    }

    private const string GLipBasePath = "MakeUp/Girl_G_LipGloss/G_mouth_";
    private const string NLipBasePath = "MakeUp/Girl_N_LipGloss/N_mouth_";
    public virtual void SetLip(Role role, int index)
    {
        // Gabbi loads into G_mouth_0_0 and G_mouth_0_3, and the other role into the N_ names. Both
        // use slot zuiba.
        if (index < -1) return;
        if (role == Role.Gabbi)
        {
           
            // Only this _0 load sets the Lip flag. The _3 load below has an empty callback and is
            // not waited for.
            StartCoroutine(SetRoleLip0(GLipBasePath, "zuiba", "G_mouth_0_0", index, ()=> {
                dicInitFinish["Lip"] = true;
                anim.skeleton.SetAttachment("zuiba", "G_mouth_0_0");
            }));

             StartCoroutine(SetRoleLip3(GLipBasePath, "zuiba", "G_mouth_0_3",  index , () =>
            {
            }));
        }
        else
        {
            StartCoroutine(SetRoleLip0(NLipBasePath, "zuiba", "N_mouth_0_0",  index , () =>
            {
                dicInitFinish["Lip"] = true;
                anim.skeleton.SetAttachment("zuiba", "N_mouth_0_0");
            }));

            StartCoroutine(SetRoleLip3(NLipBasePath, "zuiba", "N_mouth_0_3", index , () =>
            {
            }));
        }
    }

    /// <summary>
    /// Index -1 skips loading and runs onFinish at once, which for lips selects the existing
    /// attachment unchanged. Otherwise, for example, index 2 with role Gabbi loads
    /// MakeUp/Girl_G_LipGloss/G_mouth_2_0.png, with the prefix taken from the role field.
    /// </summary>
    IEnumerator SetRoleLip0(string basePath, string slotName, string attName,  int index , Action onFinish = null)
    {
        if (index < -1) yield break;
            if (index == -1)
        {
            if (onFinish != null)
                onFinish();
            yield break;
        }

        string path = role == Role.Gabbi ? GLipBasePath : NLipBasePath;
        yield return StartCoroutine(LoadTexture(path + index + "_" + 0 + ".png", (t) => {
            CreateRegionAttachmentByTexture(anim.skeleton, slotName, attName, t);
        }));

        anim.skeleton.UpdateCache();

        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// Works like SetRoleLip0 but loads the file ending in _3 into the second lip attachment.
    /// </summary>
    IEnumerator SetRoleLip3(string basePath, string slotName, string attName, int index, Action onFinish = null)
    {
        if (index < -1) yield break;
        if (index == -1)
        {
            if (onFinish != null)
                onFinish();
            yield break;
        }

        string path = role == Role.Gabbi ? GLipBasePath : NLipBasePath;
        yield return StartCoroutine(LoadTexture(path + index + "_" + 3 + ".png", (t) => {
            CreateRegionAttachmentByTexture(anim.skeleton, slotName, attName, t);
        }));

        anim.skeleton.UpdateCache();

        if (onFinish != null)
            onFinish();
    }


    private const string GMakeUpBasePath = "MakeUp/Girl_G_MakeUp/G_makeup_";
    private const string NMakeUpBasePath = "MakeUp/Girl_N_MakeUp/N_makeup_";
    public virtual  void SetMakeUp(Role role, int index)
    {
        if (index < -1) return;
        // Index -1 removes the slot's attachment and marks the part done without loading anything.
        if (index == -1)
        {
            anim.skeleton.SetAttachment("huawen", null);
            dicInitFinish["MakeUp"] = true;
            return;
        }

        if (role == Role.Gabbi)
        {
            StartCoroutine(LoadTexture(GMakeUpBasePath + index+".png", (t) => {
                // The flag is set only when the replacement succeeds. A null result leaves it
                // false, and DoInitDressUp keeps waiting.
                if (CreateRegionAttachmentByTexture(anim.skeleton, "huawen", "G_makeup_3", t) != null)
                {
                    anim.skeleton.SetAttachment("huawen", "G_makeup_3");
                    dicInitFinish["MakeUp"] = true;
                }
            }));
        }
        else
        {
            StartCoroutine(LoadTexture(NMakeUpBasePath + index + ".png",  (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "huawen", "N_makeup_4", t) != null)
                {
                    anim.skeleton.SetAttachment("huawen", "N_makeup_4");
                    dicInitFinish["MakeUp"] = true;
                }
            }));
        }

    }

    private const string GEyeLashBasePath = "MakeUp/Girl_G_EyeLash/G_lash_";
    private const string NEyeLashBasePath = "MakeUp/Girl_N_EyeLash/N_lash_";
    public virtual  void SetEyeLash(Role role, int index)
    {
        if (index < -1) return;
        if (role == Role.Gabbi)
        {
            StartCoroutine(LoadTexture(GEyeLashBasePath + index+".png", (t) => {
                // The replaced attachment is set on the slot again so it shows. Index -1 is not
                // special here, so it loads a file ending in _-1.png.
                if(CreateRegionAttachmentByTexture(anim.skeleton, "yanjiemao_2", "G_lash_-1", t) != null)
                {
                    anim.skeleton.SetAttachment("yanjiemao_2", "G_lash_-1");
                    dicInitFinish["EyeLash"] = true;
                }
            }));
        }
        else
        {
            StartCoroutine(LoadTexture(NEyeLashBasePath + index+".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "yanjiemao", "N_lash_0", t) != null)
                {
                    anim.skeleton.SetAttachment("yanjiemao", "N_lash_0");
                    dicInitFinish["EyeLash"] = true;
                }
            }));
        }
    }

    private const string GEyeShadowBasePath = "MakeUp/Girl_G_EyeShadow/G_eyeshadow_";
    private const string NEyeShadowBasePath = "MakeUp/Girl_N_EyeShadow/N_eyeshadow_";
    public virtual void SetEyeShadow(Role role, int index)
    {
        if (index < -1) return;
        // As with makeup, -1 empties the yanying_3 slot and counts as done.
        if (index == -1)
        {
            anim.skeleton.SetAttachment("yanying_3", null);
            dicInitFinish["EyeShadow"] = true;
            return;
        }

        if (role == Role.Gabbi)
        {
            StartCoroutine(LoadTexture(GEyeShadowBasePath + index+".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "yanying_3", "G_eyeshadow_1", t) != null)
                {
                    anim.skeleton.SetAttachment("yanying_3", "G_eyeshadow_1");
                    dicInitFinish["EyeShadow"] = true;
                }
            }));
        }
        else
        {
            StartCoroutine(LoadTexture(NEyeShadowBasePath + index+".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "yanying_3", "N_eyeshadow_1", t) != null)
                {
                    anim.skeleton.SetAttachment("yanying_3", "N_eyeshadow_1");
                    dicInitFinish["EyeShadow"] = true;
                }
            }));
        }
    }


    private const string GEyeBrowBasePath = "MakeUp/Girl_G_EyeBrow/G_eyebrow_";
    private const string NEyeBrowBasePath = "MakeUp/Girl_N_EyeBrow/N_eyebrow_";
    public virtual void SetEyeBrow(Role role, int index)
    {
        if (index < -1) return;
        // Eyebrows have no -1 branch, so every index from -1 upward loads a file.
        if (role == Role.Gabbi)
        {
            StartCoroutine(LoadTexture(GEyeBrowBasePath + index+".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "meimao", "G_eyebrow_0", t) != null)
                {
                    anim.skeleton.SetAttachment("meimao", "G_eyebrow_0");
                    dicInitFinish["EyeBrow"] = true;
                }
            }));
        }
        else
        {
            StartCoroutine(LoadTexture(NEyeBrowBasePath + index+".png",  (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "meimao", "N_eyebrow_0", t) != null)
                {
                    anim.skeleton.SetAttachment("meimao", "N_eyebrow_0");
                    dicInitFinish["EyeBrow"] = true;
                }
            }));
        }
    }





    /// <summary>
    /// Replaces a named region attachment in the default skin with one drawn from texture. It looks
    /// up the existing attachment in the slot, and returns null if the texture is null, the name is
    /// absent or the attachment is not a RegionAttachment. The copy keeps the old size, offset,
    /// position, rotation and scale, so the new image sits where the old one did.
    /// </summary>
    protected Material CreateRegionAttachmentByTexture(Spine.Skeleton skeleton, string slotName, string attachmentName, Texture2D texture)
    {
        if (skeleton == null || texture == null) return null;
        Spine.Attachment attachment = this.anim.skeleton.GetAttachment(slotName, attachmentName);
        if (attachment == null)
            return null;
        var regionAttachment = attachment as Spine.RegionAttachment;
        if (regionAttachment == null || texture == null) return null;

        Spine.RegionAttachment newAttachment = new Spine.RegionAttachment(regionAttachment.Name);
        newAttachment.RendererObject = CreateRegion(texture);
        newAttachment.Width = regionAttachment.Width;
        newAttachment.Height = regionAttachment.Height;
        newAttachment.offset = regionAttachment.offset;
        newAttachment.Path = regionAttachment.Path;
        newAttachment.X = regionAttachment.X;
        newAttachment.y = regionAttachment.Y;
        newAttachment.Rotation = regionAttachment.Rotation;
        newAttachment.ScaleX = regionAttachment.ScaleX;
        newAttachment.ScaleY = regionAttachment.ScaleY;
        // UVs 0,1,1,0 map the whole texture onto the region, which matches because the region is
        // exactly the texture's size.
        newAttachment.SetUVs(0, 1, 1, 0, false);

        // The material carries the texture and is set as the renderer object of the region's page.
        var material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;
        (newAttachment.RendererObject as Spine.AtlasRegion).page.rendererObject = material;



        // Adding under the same slot index and name replaces the skin's entry, so a later
        // SetAttachment with that name picks up the new attachment.
        var defaultSkin = skeleton.data.FindSkin("default");
        defaultSkin.AddAttachment(this.anim.skeleton.FindSlotIndex(slotName), attachmentName, newAttachment);

        return material;
    }

    /// <summary>
    /// Builds an unrotated atlas region that covers a whole single-texture page. The region and
    /// page sizes both equal the texture's, and the edges clamp rather than wrap.
    /// </summary>
    protected Spine.AtlasRegion CreateRegion(Texture2D texture)
    {
        var atlasRegion = new Spine.AtlasRegion();
        atlasRegion.width = texture.width;
        atlasRegion.height = texture.height;
        atlasRegion.originalWidth = texture.width;
        atlasRegion.originalHeight = texture.height;
        atlasRegion.rotate = false;
        atlasRegion.page = new Spine.AtlasPage();
        atlasRegion.page.name = texture.name;
        atlasRegion.page.width = texture.width;
        atlasRegion.page.height = texture.height;
        atlasRegion.page.uWrap = Spine.TextureWrap.ClampToEdge;
        atlasRegion.page.vWrap = Spine.TextureWrap.ClampToEdge;

        return atlasRegion;
    }
}
