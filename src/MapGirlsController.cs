/*
 * Dresses two Spine characters, whose slots carry the G_ prefix for Role.Gabbi and the N_ prefix
 * for Role.Nikki. It switches outfit attachments and swaps makeup attachments for ones built from
 * loaded textures. InitDressUp reads indices from GameData or takes them as arguments, then starts
 * DoInitDressUp. That coroutine applies the outfit, starts one load per character for each of five
 * makeup features, and polls dicInitFinish every frame until all ten flags are true before calling
 * the callback. Each makeup setter loads a PNG, builds a RegionAttachment over it, stores it in
 * the default skin under the old attachment name, and sets that name on the slot again.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class MapGirlsController : BaseLoad {
    
    [SerializeField]
    private SkeletonAnimation anim;
    public SkeletonAnimation AniController => anim;

    /// <summary>
    /// One completion flag per character and makeup feature. Loader callbacks set a flag to true
    /// and DoInitDressUp waits until all are true. Nothing in this class sets a flag back to false,
    /// so on a later InitDressUp call the wait can end before the new loads finish.
    /// </summary>
    protected Dictionary<string, bool> dicInitFinish = new Dictionary<string, bool>() {
        {"N_Lip", false},
        {"N_EyeLash", false},
        {"N_EyeShadow", false},
        {"N_EyeBrow", false},
        {"N_MakeUp", false},
        {"G_Lip", false},
        {"G_EyeLash", false},
        {"G_EyeShadow", false},
        {"G_EyeBrow", false},
        {"G_MakeUp", false},
    };

    /// <summary>
    /// Puts one outfit on both characters by naming an attachment for each slot; a null name
    /// empties that slot. A ClothType outside the three cases matches no case and changes nothing.
    /// Each case sets the same list of slots, so switching outfits fully overwrites the previous
    /// one.
    /// </summary>
    public virtual void ChangeCloth(ClothType clothType) {
        switch (clothType) {
            case ClothType.Daily:
                // G_Maojin is emptied in all three outfits, while G_Maojin2 is shown only in
                // Train.
                anim.skeleton.SetAttachment("G_Maojin", null);
                anim.skeleton.SetAttachment("G_Maojin2", null);
                anim.skeleton.SetAttachment("G_hand_1", "G_D_hand1");
                anim.skeleton.SetAttachment("G_arm_1", "G_D_arm_1");
                // The mouth, brow and lash slots get the same base attachment names in every
                // outfit. These are the names the makeup setters replace in the skin, and
                // DoInitDressUp runs ChangeCloth first so the setters' calls on these slots come
                // last.
                anim.skeleton.SetAttachment("G_mouth", "G_mouth_0");
                anim.skeleton.SetAttachment("G_B_hair", "G_D_hair_1");
                anim.skeleton.SetAttachment("G_eyebrow_0", "G_eyebrow_0");
                anim.skeleton.SetAttachment("G_closeeye", null);
                anim.skeleton.SetAttachment("G_lash", "G_lash0");
                anim.skeleton.SetAttachment("G_face", "G_face");
                anim.skeleton.SetAttachment("G_eye2", "G_eye2");
                anim.skeleton.SetAttachment("G_eye1", "G_eye1");
                anim.skeleton.SetAttachment("G_eyewhite", "G_eyewhite");
                anim.skeleton.SetAttachment("G_cloth", "G_D_cloth");
                anim.skeleton.SetAttachment("G_P_pants", "G_D_pants");
                anim.skeleton.SetAttachment("G_pants_1", "G_D_leg_1");
                anim.skeleton.SetAttachment("G_pants_2", "G_D_leg_2");
                anim.skeleton.SetAttachment("G_shoe", "G_shoe_D_1");
                anim.skeleton.SetAttachment("G_body", "G_body");
                anim.skeleton.SetAttachment("G_leg_1", "G_leg_1");
                anim.skeleton.SetAttachment("G_shoe_2", "G_shoe_D_2");
                anim.skeleton.SetAttachment("G_leg_2", "G_leg_2");
                anim.skeleton.SetAttachment("G_hand_2", "G_D_hand_2");
                anim.skeleton.SetAttachment("G_hair2", "G_D_hair2");
                anim.skeleton.SetAttachment("G_amr_2", "G_D_arm_2");

                // Second character's slots. N_P_leg and N_P_leg2 are filled only in the Train
                // case.
                anim.skeleton.SetAttachment("N_P_leg2", null);
                anim.skeleton.SetAttachment("N_P_leg", null);
                anim.skeleton.SetAttachment("N_shy", null);
                anim.skeleton.SetAttachment("N_hair", "N_hair_D1");
                anim.skeleton.SetAttachment("N_hand_1", "N_hand_1_3");
                anim.skeleton.SetAttachment("N_arm_1", "N_arm_D_1");
                anim.skeleton.SetAttachment("N_hand_2", "N_hand_2_2");
                anim.skeleton.SetAttachment("N_mouth", "N_mouth_0");
                anim.skeleton.SetAttachment("N_eyebrow", "N_eyebrow0");
                anim.skeleton.SetAttachment("N_closeeye", null);
                anim.skeleton.SetAttachment("N_lash", "N_lash0");
                anim.skeleton.SetAttachment("N_face", "N_face");
                anim.skeleton.SetAttachment("N_hair_D3", "N_hair_D3");
                anim.skeleton.SetAttachment("N_eye1", "N_eye_1");
                anim.skeleton.SetAttachment("N_eye2", "N_eye_2");
                anim.skeleton.SetAttachment("N_eyewhite", "N_eyewhite");
                anim.skeleton.SetAttachment("N_hair_2", "N_hair_D2");
                anim.skeleton.SetAttachment("N_cloth", "N_dress_D");
                anim.skeleton.SetAttachment("N_shoe_1", "N_shoe_D_1");
                anim.skeleton.SetAttachment("N_leg_1", "N_leg_1");
                anim.skeleton.SetAttachment("N_shoe_2", "N_shoe_D_2");
                anim.skeleton.SetAttachment("N_B_leg_2", "N_leg_2");
                anim.skeleton.SetAttachment("N_body", "N_body");
                anim.skeleton.SetAttachment("N_amr_2", "N_arm_D_2");
                break;
            // Compared with Daily, Train shows G_Maojin2 and empties G_P_pants, G_hair2, N_hair_D3
            // and N_hair_2.
            case ClothType.Train:
                anim.skeleton.SetAttachment("G_Maojin", null);
                anim.skeleton.SetAttachment("G_Maojin2", "G_Maojin2");
                anim.skeleton.SetAttachment("G_hand_1", "G_hand_3");
                anim.skeleton.SetAttachment("G_arm_1", "G_arm_1");
                anim.skeleton.SetAttachment("G_mouth", "G_mouth_0");
                anim.skeleton.SetAttachment("G_B_hair", "G_P_hair");
                anim.skeleton.SetAttachment("G_eyebrow_0", "G_eyebrow_0");
                anim.skeleton.SetAttachment("G_closeeye", null);
                anim.skeleton.SetAttachment("G_lash", "G_lash0");
                anim.skeleton.SetAttachment("G_face", "G_face");
                anim.skeleton.SetAttachment("G_eye2", "G_eye2");
                anim.skeleton.SetAttachment("G_eye1", "G_eye1");
                anim.skeleton.SetAttachment("G_eyewhite", "G_eyewhite");
                anim.skeleton.SetAttachment("G_cloth", "G_P_cloth");
                anim.skeleton.SetAttachment("G_P_pants", null);
                anim.skeleton.SetAttachment("G_pants_1", "G_P_leg_1");
                anim.skeleton.SetAttachment("G_pants_2", "G_P_leg_2");
                anim.skeleton.SetAttachment("G_shoe", "G_shoe_B_1");
                anim.skeleton.SetAttachment("G_body", "G_body");
                anim.skeleton.SetAttachment("G_leg_1", "G_leg_1");
                anim.skeleton.SetAttachment("G_shoe_2", "G_shoe_B_2");
                anim.skeleton.SetAttachment("G_leg_2", "G_leg_2");
                anim.skeleton.SetAttachment("G_hand_2", "G_hand_2");
                anim.skeleton.SetAttachment("G_hair2", null);
                anim.skeleton.SetAttachment("G_amr_2", "G_amr_2");

                anim.skeleton.SetAttachment("N_P_leg2", "N_P_leg");
                anim.skeleton.SetAttachment("N_P_leg", "N_P_leg");
                anim.skeleton.SetAttachment("N_shy", null);
                anim.skeleton.SetAttachment("N_hair", "N_hair_P");
                anim.skeleton.SetAttachment("N_arm_1", "N_arm_1");
                anim.skeleton.SetAttachment("N_hand_1", "N_hand_1_3");
                anim.skeleton.SetAttachment("N_hand_2", "N_hand_2_2");
                anim.skeleton.SetAttachment("N_mouth", "N_mouth_0");
                anim.skeleton.SetAttachment("N_eyebrow", "N_eyebrow0");
                anim.skeleton.SetAttachment("N_closeeye", null);
                anim.skeleton.SetAttachment("N_lash", "N_lash0");
                anim.skeleton.SetAttachment("N_face", "N_face");
                anim.skeleton.SetAttachment("N_hair_D3", null);
                anim.skeleton.SetAttachment("N_eye1", "N_eye_1");
                anim.skeleton.SetAttachment("N_eye2", "N_eye_2");
                anim.skeleton.SetAttachment("N_eyewhite", "N_eyewhite");
                anim.skeleton.SetAttachment("N_hair_2", null);
                anim.skeleton.SetAttachment("N_cloth", "N_dress_P");
                anim.skeleton.SetAttachment("N_shoe_1", "N_shoe_B_1");
                anim.skeleton.SetAttachment("N_leg_1", "N_leg_1");
                anim.skeleton.SetAttachment("N_shoe_2", "N_shoe_B_2");
                anim.skeleton.SetAttachment("N_B_leg_2", "N_leg_2");
                anim.skeleton.SetAttachment("N_body", "N_body");
                anim.skeleton.SetAttachment("N_amr_2", "N_arm_2");
                break;
            // Show empties both G_pants slots and uses the G_B_leg attachments for the legs.
            case ClothType.Show:
                anim.skeleton.SetAttachment("G_Maojin", null);
                anim.skeleton.SetAttachment("G_Maojin2", null);
                anim.skeleton.SetAttachment("G_hand_1", "G_hand_3");
                anim.skeleton.SetAttachment("G_arm_1", "G_arm_1");
                anim.skeleton.SetAttachment("G_mouth", "G_mouth_0");
                anim.skeleton.SetAttachment("G_B_hair", "G_B_hair");
                anim.skeleton.SetAttachment("G_eyebrow_0", "G_eyebrow_0");
                anim.skeleton.SetAttachment("G_closeeye", null);
                anim.skeleton.SetAttachment("G_lash", "G_lash0");
                anim.skeleton.SetAttachment("G_face", "G_face");
                anim.skeleton.SetAttachment("G_eye2", "G_eye2");
                anim.skeleton.SetAttachment("G_eye1", "G_eye1");
                anim.skeleton.SetAttachment("G_eyewhite", "G_eyewhite");
                anim.skeleton.SetAttachment("G_cloth", "G_B_cloth");
                anim.skeleton.SetAttachment("G_P_pants", "G_P_pants");
                anim.skeleton.SetAttachment("G_pants_1", null);
                anim.skeleton.SetAttachment("G_pants_2", null);
                anim.skeleton.SetAttachment("G_shoe", "G_shoe_B_1");
                anim.skeleton.SetAttachment("G_body", "G_body");
                anim.skeleton.SetAttachment("G_leg_1", "G_B_leg_1");
                anim.skeleton.SetAttachment("G_shoe_2", "G_shoe_B_2");
                anim.skeleton.SetAttachment("G_leg_2", "G_B_leg_2");
                anim.skeleton.SetAttachment("G_hand_2", "G_hand_2");
                anim.skeleton.SetAttachment("G_hair2", null);
                anim.skeleton.SetAttachment("G_amr_2", "G_amr_2");

                anim.skeleton.SetAttachment("N_P_leg2", null);
                anim.skeleton.SetAttachment("N_P_leg", null);
                anim.skeleton.SetAttachment("N_shy", null);
                anim.skeleton.SetAttachment("N_hair", "N_hair_B1");
                anim.skeleton.SetAttachment("N_arm_1", "N_arm_1");
                anim.skeleton.SetAttachment("N_hand_1", "N_hand_1_3");
                anim.skeleton.SetAttachment("N_hand_2", "N_hand_2_2");
                anim.skeleton.SetAttachment("N_mouth", "N_mouth_0");
                anim.skeleton.SetAttachment("N_eyebrow", "N_eyebrow0");
                anim.skeleton.SetAttachment("N_closeeye", null);
                anim.skeleton.SetAttachment("N_lash", "N_lash0");
                anim.skeleton.SetAttachment("N_face", "N_face");
                anim.skeleton.SetAttachment("N_hair_D3", "N_hair_B3");
                anim.skeleton.SetAttachment("N_eye1", "N_eye_1");
                anim.skeleton.SetAttachment("N_eye2", "N_eye_2");
                anim.skeleton.SetAttachment("N_eyewhite", "N_eyewhite");
                anim.skeleton.SetAttachment("N_hair_2", null);
                anim.skeleton.SetAttachment("N_cloth", "N_dress_B");
                anim.skeleton.SetAttachment("N_shoe_1", "N_shoe_B_1");
                anim.skeleton.SetAttachment("N_leg_1", "N_leg_1");
                anim.skeleton.SetAttachment("N_shoe_2", "N_shoe_B_2");
                anim.skeleton.SetAttachment("N_B_leg_2", "N_leg_2");
                anim.skeleton.SetAttachment("N_body", "N_body");
                anim.skeleton.SetAttachment("N_amr_2", "N_arm_2");
                break;
        }
    }

    /// <summary>
    /// The stored DressUpIndex is cast straight to ClothType. A value outside 0 to 2 reaches
    /// ChangeCloth with no matching case, so the outfit stays unchanged while the makeup still
    /// loads.
    /// </summary>
    public void InitDressUp(System.Action onInitFinish = null) {
        InitDressUp((ClothType) GameData.Instance.DressUpIndex, onInitFinish);
    }
    /// <summary>
    /// Fills the ten makeup indices from GameData. The argument order is Gabbi then Nikki for each
    /// feature: lip, makeup, eyelash, eyeshadow, eyebrow.
    /// </summary>
    public void InitDressUp(ClothType clothType, System.Action onInitFinish = null) {
        InitDressUp(
            clothType,
            GameData.Instance.GLipIndex,
            GameData.Instance.NLipIndex,
            GameData.Instance.GMakeUpIndex,
            GameData.Instance.NMakeUpIndex,
            GameData.Instance.GEyeLashIndex,
            GameData.Instance.NEyeLashIndex,
            GameData.Instance.GEyeShadowIndex,
            GameData.Instance.NEyeShadowIndex,
            GameData.Instance.GEyeBrowIndex,
            GameData.Instance.NEyeBrowIndex,
            onInitFinish
        );
    }
    /// <summary>
    /// Returns at once; the work runs as a coroutine on this MonoBehaviour, and onInitFinish is
    /// invoked on a later frame when loading ends.
    /// </summary>
    public void InitDressUp(ClothType clothType, int gLipIndex, int nLipIndex, int gMakeUpIndex, int nMakeUpIndex, int gEyeLashIndex, int nEyeLashIndex, int gEyeShadowIndex, int nEyeShadowIndex, int gEyeBrowIndex, int nEyeBrowIndex, System.Action onInitFinish = null) {
        StartCoroutine(DoInitDressUp(clothType, gLipIndex, nLipIndex, gMakeUpIndex, nMakeUpIndex, gEyeLashIndex, nEyeLashIndex, gEyeShadowIndex, nEyeShadowIndex, gEyeBrowIndex, nEyeBrowIndex, onInitFinish));
    }

    /// <summary>
    /// The outfit is switched synchronously. Each makeup setter then starts its own coroutine, so
    /// the ten loads run side by side. The method finishes only when every dicInitFinish flag is
    /// true.
    /// </summary>
    protected virtual IEnumerator DoInitDressUp(
        ClothType clothType, int gLipIndex, int nLipIndex, 
        int gMakeUpIndex, int nMakeUpIndex, int gEyeLashIndex, 
        int nEyeLashIndex, int gEyeShadowIndex, int nEyeShadowIndex, 
        int gEyeBrowIndex, int nEyeBrowIndex, System.Action onInitFinish = null) {
        // The outfit goes first because it also assigns the lash, brow and mouth slots; the later
        // setters then override those slots.
        ChangeCloth(clothType);
        SetLip(Role.Gabbi, gLipIndex);
        SetLip(Role.Nikki, nLipIndex);
        SetMakeUp(Role.Gabbi, gMakeUpIndex);
        SetMakeUp(Role.Nikki, nMakeUpIndex);
        SetEyeLash(Role.Gabbi, gEyeLashIndex);
        SetEyeLash(Role.Nikki, nEyeLashIndex);
        SetEyeShadow(Role.Gabbi, gEyeShadowIndex);
        SetEyeShadow(Role.Nikki, nEyeShadowIndex);
        SetEyeBrow(Role.Gabbi, gEyeBrowIndex);
        SetEyeBrow(Role.Nikki, nEyeBrowIndex);

        // Each pass copies flags into allFinished and stops at the first false one. allFinished
        // can only end true when every flag is true. For example, if only N_EyeBrow is false, the
        // pass breaks there with allFinished false. If a setter never sets its flag, the loop
        // keeps waiting and onInitFinish is not called. This happens when the index is below -1 or
        // when CreateRegionAttachmentByTexture returns null.
        var allFinished = false;
        while (!allFinished) {
            foreach (var item in dicInitFinish.Values) {
                allFinished = item;
                if (item == false) break;
            }
            // Yields one frame between checks, so the flags are polled once per frame.
            yield return 0;
        }
        onInitFinish?.Invoke();
    }

    public enum Role {
        Gabbi,
        Nikki,
    }

    public enum ClothType {
        Daily,
        Train,
        Show,
    }

    /// <summary>
    /// Path prefixes for the texture files. Most setters append the index and ".png"; for example,
    /// GMakeUpBasePath with index 3 gives MakeUp/Girl_G_MakeUp/G_makeup_3.png. The lip prefixes get
    /// an extra part suffix from SetRoleLip.
    /// </summary>
    private const string GLipBasePath = "MakeUp/Girl_G_LipGloss/G_mouth_";
    private const string NLipBasePath = "MakeUp/Girl_N_LipGloss/N_mouth_";

    private const string GMakeUpBasePath = "MakeUp/Girl_G_MakeUp/G_makeup_";
    private const string NMakeUpBasePath = "MakeUp/Girl_N_MakeUp/N_makeup_";

    private const string GEyeShadowBasePath = "MakeUp/Girl_G_EyeShadow/G_eyeshadow_";
    private const string NEyeShadowBasePath = "MakeUp/Girl_N_EyeShadow/N_eyeshadow_";

    private const string GEyeBrowBasePath = "MakeUp/Girl_G_EyeBrow/G_eyebrow_";
    private const string NEyeBrowBasePath = "MakeUp/Girl_N_EyeBrow/N_eyebrow_";

    private const string GEyeLashBasePath = "MakeUp/Girl_G_EyeLash/G_lash_";
    private const string NEyeLashBasePath = "MakeUp/Girl_N_EyeLash/N_lash_";

    /// <summary>
    /// Unlike SetMakeUp and SetEyeShadow, an index of -1 still loads files here, four per
    /// character. The flag is set when that coroutine ends, even if some of the four attachments
    /// could not be built. An index below -1 returns without touching the flag.
    /// </summary>
    public virtual void SetLip(Role role, int index) {
        if (index < -1) return;
        if (role == Role.Gabbi) {
            // The finish callback sets mouth attachment 0 on the slot again, so the slot picks up
            // the object now stored in the skin under that name.
            StartCoroutine(SetRoleLip(GLipBasePath, "G_mouth", index, () => {
                dicInitFinish["G_Lip"] = true;
                anim.skeleton.SetAttachment("G_mouth", "G_mouth_0");
            }));
        }
        
        else {
            StartCoroutine(SetRoleLip(NLipBasePath, "N_mouth", index, () => {
                dicInitFinish["N_Lip"] = true;
                anim.skeleton.SetAttachment("N_mouth", "N_mouth_0");
            }));
        }
    }

    /// <summary>
    /// Loads the four lip textures one after another, since each load is awaited before the next
    /// begins. Each texture replaces the slot's attachment named slotName plus an underscore and
    /// the part number.
    /// </summary>
    private IEnumerator SetRoleLip(string basePath, string slotName, int index, System.Action onFinish = null) {
        if (index < -1) yield break;
        for (var i = 0; i < 4; i++) {
            // For basePath GLipBasePath, index 2 and i 0, this loads
            // MakeUp/Girl_G_LipGloss/G_mouth_2_0.png into attachment G_mouth_0.
            yield return StartCoroutine(LoadTexture($"{basePath}{index}_{i}.png", (t) => {
                CreateRegionAttachmentByTexture(anim.skeleton, slotName, slotName + "_" + i, t);
            }));
        }
        anim.skeleton.UpdateCache();
        // Runs after all four parts are processed, whether or not each attachment was built.
        onFinish?.Invoke();
    }

    /// <summary>
    /// Index -1 empties the makeup slot without loading anything. Indices 0 and up load one texture
    /// into a fixed attachment name per character: G_makeup_6 for Gabbi and N_makeup_2 for Nikki.
    /// </summary>
    public virtual void SetMakeUp(Role role, int index) {
        if (index < -1) {
            return;
        }
        if (index == -1) {
            if (role == Role.Gabbi) {
                anim.skeleton.SetAttachment("G_make_up", null);
            }
            else {
                anim.skeleton.SetAttachment("N_make_up", null);
            }
            // The -1 path still marks the feature done, so DoInitDressUp is not left waiting.
            dicInitFinish[role == Role.Gabbi ? "G_MakeUp" : "N_MakeUp"] = true;
            return;
        }
        if (role == Role.Gabbi) {
            StartCoroutine(LoadTexture(GMakeUpBasePath + index + ".png", (t) => {
                // The slot is set and the flag raised only when an attachment was built. A null
                // return leaves the old attachment and the flag false.
                if (CreateRegionAttachmentByTexture(anim.skeleton, "G_make_up", "G_makeup_6", t) != null) {
                    anim.skeleton.SetAttachment("G_make_up", "G_makeup_6");
                    dicInitFinish["G_MakeUp"] = true;
                }
            }));
        }
        
        else {
            StartCoroutine(LoadTexture(NMakeUpBasePath + index + ".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "N_make_up", "N_makeup_2", t) != null) {
                    anim.skeleton.SetAttachment("N_make_up", "N_makeup_2");
                    dicInitFinish["N_MakeUp"] = true;
                }
            }));
        }
    }

    /// <summary>
    /// No index -1 branch here: -1 is used in the path like any other index. The attachment is
    /// replaced in the skin and then set on the slot again, so the slot picks up the new object.
    /// </summary>
    public virtual void SetEyeLash(Role role, int index) {
        // As in the other setters, an index below -1 returns without setting the flag.
        if (index < -1) return;
        if (role == Role.Gabbi) {
            StartCoroutine(LoadTexture(GEyeLashBasePath + index + ".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "G_lash", "G_lash0", t) != null) {
                    anim.skeleton.SetAttachment("G_lash", "G_lash0");
                    dicInitFinish["G_EyeLash"] = true;
                }
            }));
        }
        
        else {
            StartCoroutine(LoadTexture(NEyeLashBasePath + index + ".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "N_lash", "N_lash0", t) != null) {
                    anim.skeleton.SetAttachment("N_lash", "N_lash0");
                    dicInitFinish["N_EyeLash"] = true;
                }
            }));
        }
    }

    /// <summary>
    /// Same pattern as SetMakeUp: -1 empties the eyeshadow slot and marks it done, and other
    /// indices load one texture. The fixed attachment names are G_eyeshadow1 for Gabbi and
    /// N_eyeshadow5 for Nikki.
    /// </summary>
    public virtual void SetEyeShadow(Role role, int index) {
        if (index < -1) {
            return;
        }
        if (index == -1) {
            if (role == Role.Gabbi) {
                anim.skeleton.SetAttachment("G_eyeshadow", null);
            }
            else {
                anim.skeleton.SetAttachment("N_eyeshadow", null);
            }
            dicInitFinish[role == Role.Gabbi ? "G_EyeShadow" : "N_EyeShadow"] = true;
            return;
        }
        if (role == Role.Gabbi) {
            StartCoroutine(LoadTexture(GEyeShadowBasePath + index + ".png", (t) => {
                // A null return leaves G_EyeShadow false, which keeps DoInitDressUp waiting.
                if (CreateRegionAttachmentByTexture(anim.skeleton, "G_eyeshadow", "G_eyeshadow1", t) != null) {
                    anim.skeleton.SetAttachment("G_eyeshadow", "G_eyeshadow1");
                    dicInitFinish["G_EyeShadow"] = true;
                }
            }));
        }
        
        else {
            StartCoroutine(LoadTexture(NEyeShadowBasePath + index + ".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "N_eyeshadow", "N_eyeshadow5", t) != null) {
                    anim.skeleton.SetAttachment("N_eyeshadow", "N_eyeshadow5");
                    dicInitFinish["N_EyeShadow"] = true;
                }
            }));
        }
    }

    /// <summary>
    /// Has no -1 branch, so -1 is used in the file path like other indices. Gabbi's slot and
    /// attachment are both named G_eyebrow_0, and Nikki's replaced attachment is N_eyebrow0.
    /// </summary>
    public virtual void SetEyeBrow(Role role, int index) {
        if (index < -1) {
            return;
        }
        if (role == Role.Gabbi) {
            StartCoroutine(LoadTexture(GEyeBrowBasePath + index + ".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "G_eyebrow_0", "G_eyebrow_0", t) != null) {
                    anim.skeleton.SetAttachment("G_eyebrow_0", "G_eyebrow_0");
                    dicInitFinish["G_EyeBrow"] = true;
                }
            }));
        }
        
        else {
            StartCoroutine(LoadTexture(NEyeBrowBasePath + index + ".png", (t) => {
                if (CreateRegionAttachmentByTexture(anim.skeleton, "N_eyebrow", "N_eyebrow0", t) != null) {
                    anim.skeleton.SetAttachment("N_eyebrow", "N_eyebrow0");
                    dicInitFinish["N_EyeBrow"] = true;
                }
            }));
        }
    }

    
    /// <summary>
    /// Builds a RegionAttachment that draws the whole texture with the geometry of an existing
    /// attachment, and stores it under the same name in the default skin. Returns the new material,
    /// or null when the texture is missing or no RegionAttachment exists under that slot and name.
    /// Callers use the null return to decide whether to set the slot and raise their flag.
    /// </summary>
    protected UnityEngine.Material CreateRegionAttachmentByTexture(Skeleton skeleton, string slotName, string attachmentName, UnityEngine.Texture2D texture) {
        if (skeleton == null || texture == null) return null;
        // The existing attachment is the template for the new one. Other attachment types, such as
        // meshes, are not handled and give null.
        var baseAttachment = anim.skeleton.GetAttachment(slotName, attachmentName);
        if (baseAttachment == null) return null;
        var attachment = baseAttachment as RegionAttachment;
        if (attachment == null || texture == null) return null;
        // Keeping the template's name lets later SetAttachment calls that use that name find the
        // new attachment.
        var newAttachment = new RegionAttachment(attachment.Name);
        newAttachment.RendererObject = CreateRegion(texture);
        // Size, offset, path, position, rotation and scale are copied, so the new image sits where
        // the old one did.
        newAttachment.Width = attachment.Width;
        newAttachment.Height = attachment.Height;
        newAttachment.offset = attachment.offset;
        newAttachment.Path = attachment.Path;
        newAttachment.X = attachment.X;
        newAttachment.y = attachment.Y;
        newAttachment.Rotation = attachment.Rotation;
        newAttachment.ScaleX = attachment.ScaleX;
        newAttachment.ScaleY = attachment.ScaleY;
        // Maps the region over the full texture, u from 0 to 1 and v from 1 to 0, unrotated,
        // matching the one-texture page from CreateRegion.
        newAttachment.SetUVs(0, 1, 1, 0, false);
        // A new material with the Sprites/Default shader is created on every call and holds the
        // texture. It becomes the page's renderer object, which Spine's Unity renderer uses to
        // draw the attachment.
        var material = new UnityEngine.Material(UnityEngine.Shader.Find("Sprites/Default"));
        material.mainTexture = texture;
        (newAttachment.RendererObject as AtlasRegion).page.rendererObject = material;
        // AddAttachment replaces any entry under the same slot index and name. The skin lives in
        // the skeleton's data, and ChangeCloth and the setters look it up by name afterwards.
        var skin = skeleton.data.FindSkin("default");
        skin.AddAttachment(anim.skeleton.FindSlotIndex(slotName), attachmentName, newAttachment);
        return material;
    }
    
    /// <summary>
    /// Wraps one texture as an unrotated atlas region covering its whole page. The region and its
    /// page both take the texture's pixel size, so original and packed sizes match. The page's
    /// renderer object is left for the caller to fill.
    /// </summary>
    protected AtlasRegion CreateRegion(UnityEngine.Texture2D texture) {
        var atlasRegion = new AtlasRegion();
        atlasRegion.width = texture.width;
        atlasRegion.height = texture.height;
        atlasRegion.originalWidth = texture.width;
        atlasRegion.originalHeight = texture.height;
        atlasRegion.rotate = false;
        // A fresh page is made for each texture, so regions never share a page or material.
        atlasRegion.page = new AtlasPage();
        atlasRegion.page.name = texture.name;
        atlasRegion.page.width = texture.width;
        atlasRegion.page.height = texture.height;
        // Clamping keeps sampling at the region's edges from wrapping to the opposite side of the
        // texture.
        atlasRegion.page.uWrap = TextureWrap.ClampToEdge;
        atlasRegion.page.vWrap = TextureWrap.ClampToEdge;
        return atlasRegion;
    }
}
