/*
 * Central table of sound paths passed to AudioManager.PlaySoundEffect, grouped by the screen or
 * level that plays them; the part before the slash is a folder and the rest a clip name. Several
 * names share one path, and some groups load from a folder other than their level's.
 */
using UnityEngine;

/// <summary>
/// Holds string constants only; callers reference them as SoundConfig.Sound_X, as SecondTools does
/// with Sound_RopeSwing.
/// </summary>
public class SoundConfig
{
    /// <summary>
    /// Same paths as PopView's default open and close sound fields, and SoundView plays these two
    /// through playOpenSound and playCloseSound.
    /// </summary>
    public const string Sound_Pop_Up_Open = "UI/pop_up_open";
    public const string Sound_Pop_Up_Close = "UI/pop_up_close";
    public const string Sound_ClickBtn = "UI/button";
    public const string Sound_Click = "UI/Click";
    /// <summary>
    /// Same clip as Sound_Shiny below, so either name plays the identical file.
    /// </summary>
    public const string Sound_ToolFinish = "UI/shiny";
    public const string Sound_LevelFinish = "UI/magicfinish";
    public const string Sound_LevelFailed = "UI/Menu_FailError09";
    public const string Sound_RopeSwing = "UI/RopeSwing";
    /// <summary>
    /// Same path as Sound_Pencil below.
    /// </summary>
    public const string Sound_ToolDoneIcon = "UI/pencil";
    public const string Sound_Heart = "UI/heart";
    /// <summary>
    /// Sound_Button and Sound_SelectTool both resolve to UI/button36; changing one does not change
    /// the other.
    /// </summary>
    public const string Sound_Button = "UI/button36";//通用按键音效  
    public const string Sound_HdfxPopup = "UI/hd_fx_sys_popup"; //气泡闪开
    public const string Sound_SelectTool = "UI/button36";

    public const string Sound_Voice27 = "UI/hannah27";  //系统通知声音


    /// <summary>
    /// These three tool-state sounds live in the shared UI folder rather than a level folder.
    /// </summary>
    public const string Sound_Endoscope = "UI/endoscope_nose_pick";//所有工具选中时声音
    public const string Sound_Shiny = "UI/shiny";//所有工具完成时声音
    public const string Sound_UnLock = "UI/KeyUnlock"; //所有工具使用时声音
    public const string Sound_Cracking = "UI/cracking";
    public const string Sound_MagicWand = "UI/MagicWand";
    public const string Sound_Pencil = "UI/pencil";
    public const string Sound_Typing = "UI/typing";

    /// <summary>
    /// Praise clips in the UI folder; no array groups them, so code choosing among them must list
    /// the names itself.
    /// </summary>
    public const string Sound_Star = "UI/Star";
    public const string Sound_Amazing = "UI/amazing";
    public const string Sound_GoodJob = "UI/good_job";
    public const string Sound_Great = "UI/great";
    public const string Sound_Perfect = "UI/perfect";
    public const string Sound_Lovely = "UI/lovely";
    public const string Sound_Cool = "UI/cool";
    public const string Sound_Nice = "UI/Nice";
    public const string Sound_Stunning = "UI/stunning";

    /// <summary>
    /// Home-screen clips live in LvHome, except Sound_ClickLevel, which sits in UI.
    /// </summary>
    public const string Sound_Logo = "LvHome/hugs0248logo";
    public const string Sound_PlayVoice = "LvHome/femaleplaybutton";
    public const string Sound_StarsFlash = "LvHome/theStarsFlash";
    public const string Sound_ClickLevel = "UI/hd_fx_sys_itemplus";

    /// <summary>
    /// Fourteen numbered clips in LvMap; the numbering continues with Sound_N15 in Lv4 and further
    /// numbers in Lv5.
    /// </summary>
    public const string Sound_N1 = "LvMap/n1";
    public const string Sound_N2 = "LvMap/n2";
    public const string Sound_N3 = "LvMap/n3";
    public const string Sound_N4 = "LvMap/n4";
    public const string Sound_N5 = "LvMap/n5";
    public const string Sound_N6 = "LvMap/n6";
    public const string Sound_N7 = "LvMap/n7";
    public const string Sound_N8 = "LvMap/n8";
    public const string Sound_N9 = "LvMap/n9";
    public const string Sound_N10 = "LvMap/n10";
    public const string Sound_N11 = "LvMap/n11";
    public const string Sound_N12 = "LvMap/n12";
    public const string Sound_N13 = "LvMap/n13";
    public const string Sound_N14 = "LvMap/n14";

    /// <summary>
    /// A second fourteen-clip LvMap series whose numbering continues with G15 in Lv4 and G16 to G19
    /// in Lv5.
    /// </summary>
    public const string Sound_G1 = "LvMap/g1";
    public const string Sound_G2 = "LvMap/g2";
    public const string Sound_G3 = "LvMap/g3";
    public const string Sound_G4 = "LvMap/g4";
    public const string Sound_G5 = "LvMap/g5";
    public const string Sound_G6 = "LvMap/g6";
    public const string Sound_G7 = "LvMap/g7";
    public const string Sound_G8 = "LvMap/g8";
    public const string Sound_G9 = "LvMap/g9";
    public const string Sound_G10 = "LvMap/g10";
    public const string Sound_G11 = "LvMap/g11";
    public const string Sound_G12 = "LvMap/g12";
    public const string Sound_G13 = "LvMap/g13";
    public const string Sound_G14 = "LvMap/g14";

    /// <summary>
    /// Lv1 folder clips; Sound_CombUse further down also reads from Lv1.
    /// </summary>
    public const string Sound_GabbiBtn = "Lv1/gabbibtn";
    public const string Sound_NikkiBtn = "Lv1/nikkibtn";
    public const string Sound_ReallyGood = "Lv1/reallygood";
    public const string Sound_Fantastic = "Lv1/fantastic";
    public const string Sound_Bell = "Lv1/Bell";

    /// <summary>
    /// Lv2 folder clips, including pick and use clips for its drink tool.
    /// </summary>
    public const string Sound_NewOutFit = "Lv2/newoutfit";
    public const string Sound_Sewing = "Lv2/sewing";
    public const string Sound_Socute = "Lv2/socute";
    public const string Sound_Figureout = "Lv2/figureout";
    public const string Sound_PerfectJob = "Lv2/perfectjob";
    public const string Sound_PerfectMatch = "Lv2/perfectmatch";
    public const string Sound_ColorSprayUse = "Lv2/colorspray_use";
    public const string Sound_CleansingmilkPick = "Lv2/cleansingmilk_pick";
    public const string Sound_DrinkPick = "Lv2/drink_pick";
    public const string Sound_Blend = "Lv2/blend";
    public const string Sound_DrinkUse = "Lv2/drink_use";

    ////换色工具/
    public const string Sound_Black = "Lv2/black";
    public const string Sound_White = "Lv2/white";

    //Level 3 Hugs' Incredible Makeover
    //工具声
    public const string Sound_Eyebrows = "Lv3/eyebrows";
    public const string Sound_Eyeshadows = "Lv3/eyeshadows";
    public const string Sound_Lipstick = "Lv3/lipstick";

    ////成功通关声音 随机播放
    public const string Sound_Wonderful = "Lv3/wonderful";
    public const string Sound_Wowilikeit = "Lv3/wowilikeit";
    public const string Sound_Wow = "Lv3/wow";
    /// <summary>
    /// Sound_SoCute here and Sound_Socute in Lv2 differ only in capitalisation and point to
    /// different folders, so a slip in case plays the other level's clip.
    /// </summary>
    public const string Sound_SoCute = "Lv3/socute";

    ////工具提示 
    public const string Sound_Choosecolor = "Lv3/choosecolor";//选择找色完成

    //    ////材料出现
    public const string Sound_Diamonds = "Lv3/diamonds";
    public const string Sound_Sparkles = "Lv3/sparkles";
    public const string Sound_Gorgeous = "Lv3/gorgeous";

    ////梳子
    public const string Sound_CombUse = "Lv1/comb_use";

    //////////////////////////////////////////////////////////////////////////
    //Level 4 Makeup Catwalk
    //倒计时
    public const string Sound_ShortCountdown = "Lv4/ShortCountdown";
    //开始
    public const string Sound_TopToBegin = "Lv4/hannah12";
    public const string Sound_Stage = "Lv4/stage";

    //照片提示
    public const string Sound_ThisOne = "Lv4/thisone";

    //貌似是计时器警告的
    public const string Sound_H1 = "Lv4/h1";
    /// <summary>
    /// Three numbered Lv4 clips forming their own H series, separate from the N and G numbering.
    /// </summary>
    public const string Sound_H2 = "Lv4/h2";
    public const string Sound_H3 = "Lv4/h3";

    //观众鼓掌
    public const string Sound_AudienceClapping = "Lv4/audienceclapping";

    //观众反响
    public const string Sound_OhNo = "Lv4/ohno";
    public const string Sound_Oops = "Lv4/oops";
    public const string Sound_TryAgain = "Lv4/tryagain";

    /// <summary>
    /// These continue the LvMap N and G numbering but load from Lv4, so their paths cannot be made
    /// by swapping the number into an LvMap path.
    /// </summary>
    public const string Sound_N15 = "Lv4/n15";
    public const string Sound_G15 = "Lv4/g15";

    //////////////////////////////////////////////////////////////////////////
    //Level 5 Makeup Glow Up
    public const string Sound_Hit = "Lv5/hit";

    public const string Sound_FixIt = "Lv5/fixit";

    ////开场
    public const string Sound_Talent = "Lv5/talent";

    //过关声
    public const string Sound_N17 = "Lv5/n17";
    /// <summary>
    /// The Lv5 N series resumes at 17; no Sound_N16 is defined in this table.
    /// </summary>
    public const string Sound_N18 = "Lv5/n18";

    //失败声
    public const string Sound_G16 = "Lv5/g16";
    public const string Sound_G17 = "Lv5/g17";
    public const string Sound_G18 = "Lv5/g18";
    public const string Sound_G19 = "Lv5/g19";

    //铃铛声
    public const string Sound_Fan1 = "Lv5/fan1";

    //铃铛声
    public const string Sound_Fan2 = "Lv5/fan2";

    //铃铛声
    public const string Sound_Fan3 = "Lv5/fan3";

 
}
