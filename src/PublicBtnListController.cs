/*
 * Drives the in-level button bar: shop, home, checklist, skip and next-tip. Checklist data lives
 * in dicChecklist, keyed by tool name. InitCheckList fills it, SetCheckIcon and UpdateCheckList
 * edit entries, and a checklist tap hands a copy of the values to CheckListView. ShowSkip and
 * HideSkip swap the regular buttons for the skip button with scale sequences, and skip and home
 * presses reach callers through OnSkip and OnQuit.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class PublicBtnListController : MonoBehaviour {
    [Header("button")]
    public GameObject btnShop;
    public GameObject btnHome;

    public GameObject btnCheck;
    public GameObject btnSkip;
    public GameObject btnNextTip;

    public bool checkListAutoComplete = false;

    private bool m_clickEnable=true;

    public event Action OnQuit;
    public event Action OnSkip;

    /// <summary>
    /// Created in Start, unless InitCheckList built it first, and rebuilt by InitCheckList.
    /// SetCheckIcon and UpdateCheckList assume one of them has run.
    /// </summary>
    Dictionary<string,CheckListView.CheckItemData> dicChecklist;
    void Start () {
        EventTriggerListener.Get(btnShop).OnDown += (go, eventData) => {
            clickShop();
        };
        EventTriggerListener.Get(btnHome).OnDown += (go, eventData) => {
            clickOutdoor();
        };

        if(btnCheck != null){
            EventTriggerListener.Get(btnCheck).OnDown += (go,eventData) =>{
                clickCheckList();
            };
        }
        // A checklist that InitCheckList filled before this Start is kept.
        if(dicChecklist == null){
            dicChecklist = new Dictionary<string, CheckListView.CheckItemData>();
        }

        if(btnSkip != null){
            EventTriggerListener.Get(btnSkip).OnDown += (go, eventData) => {
                clickSkip();
            };
            // The skip button starts hidden at zero scale until ShowSkip grows it.
            btnSkip.transform.localScale = Vector3.zero;
        }
    }
    void clickShop(){
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
    }
    void clickOutdoor(){
        if(m_clickEnable){
            if(OnQuit!=null){
                OnQuit();
            }
        }
        
    }

    public void InitCheckList(List<BaseTool[]> toolsList){
        // A null list leaves the current entries untouched.
        if(toolsList == null)return;
        if(dicChecklist == null){
            dicChecklist = new Dictionary<string, CheckListView.CheckItemData>();
        }else{
            dicChecklist.Clear();
        }

        foreach (var tools in toolsList) {
            for (int i = 0; i < tools.Length; ++i) {
                var _itemData = new CheckListView.CheckItemData();
                _itemData.sprite = tools[i].tool_default_Image.sprite;
                _itemData.isDone = false;
                // Dictionary.Add throws on a repeated key, so tool names must be unique across
                // every array in toolsList.
                dicChecklist.Add(tools[i].toolName, _itemData);
            }
        }
    }

    #region ---Checklist---
    /// <summary>
    /// 设置Checklist的图标
    /// </summary>
    /// <param name="toolName"></param>
    /// <param name="icon"></param>
    public void SetCheckIcon(string toolName,Sprite icon){
        if(dicChecklist.ContainsKey(toolName)){
            // CheckItemData is a struct, so the entry is copied out, changed and written back;
            // changing only the copy would leave the dictionary as it was. Unknown tool names are
            // ignored.
            var _editItem = dicChecklist[toolName];
            _editItem.sprite = icon;
            dicChecklist[toolName] = _editItem;
        }
    }



    public void UpdateCheckList(string toolName, bool isDone){
        if(dicChecklist.ContainsKey(toolName)){
            var _editItem = dicChecklist[toolName];
            _editItem.isDone = isDone;
            dicChecklist[toolName] = _editItem;
            //播放旋转动画
            btnCheck.transform.DOKill(false);
            btnCheck.transform.DOLocalRotate(new Vector3(0,0,360),1,RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(()=>{
                btnCheck.transform.localRotation = Quaternion.identity;
            });

            if(isDone){
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }
        }
    }

    private void clickCheckList(){
        var items = new List<CheckListView.CheckItemData>();
        // The view gets a new list of copied structs, so later checklist edits do not change an
        // open view's items. Item order follows the dictionary's enumeration.
        items.AddRange(dicChecklist.Values);
        CheckListView.ShowCheckList(btnCheck.transform.position,items,checkListAutoComplete);
    }

    #endregion

    #region ---Execute---

    public void ShowSkip(){
        btnSkip.transform.localScale = Vector3.zero;
        var seq = DOTween.Sequence();
        // Appended tweens run one after another. Shop, home and an active check button each shrink
        // over 0.1 s, then the skip button grows over 0.2 s and only then takes taps again.
        seq.Append(btnShop.transform.DOScale(Vector3.zero,0.1f));
        seq.Append(btnHome.transform.DOScale(Vector3.zero,0.1f));
        if(btnCheck != null && btnCheck.activeInHierarchy){
            seq.Append(btnCheck.transform.DOScale(Vector3.zero,0.1f));
        }
        seq.Append(btnSkip.transform.DOScale(Vector3.one,0.2f).OnComplete(()=>{
            EventTriggerListener.Get(btnSkip).enabled = true;
            AudioManager.Instance.PlaySoundEffect("UI/heart");
        }));
        seq.Play();
    }
    public void HideSkip(){
        // Taps are refused at once, before the skip button shrinks, and the other buttons come
        // back in reverse order.
        EventTriggerListener.Get(btnSkip).enabled = false;
        var seq = DOTween.Sequence();
        seq.Append(btnSkip.transform.DOScale(Vector3.zero,0.1f));
        if(btnCheck != null && btnCheck.activeInHierarchy){
            seq.Append(btnCheck.transform.DOScale(Vector3.one,0.2f));
        }
        seq.Append(btnHome.transform.DOScale(Vector3.one,0.2f));
        seq.Append(btnShop.transform.DOScale(Vector3.one,0.2f)).OnComplete(()=>{
            AudioManager.Instance.PlaySoundEffect("UI/heart");
        });
        seq.Play();

    }

    private void clickSkip(){
        if(OnSkip != null){
            OnSkip();
            // OnSkip is cleared after firing, so subscribers run at most once and must subscribe
            // again for the next skip.
            OnSkip = null;
        }
        HideSkip();
    }
    public void ClearSkipAction(){
        OnSkip = null;
    }

    #endregion


    #region ---NextTipBtn--
    /// <summary>
    /// 点击NextTipBtn时要调用的方法 ，用于 Tips用
    /// </summary>
    /// <param name="onClick"></param>
    public void ShowNextTipBtn(Action onClick){
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // The listener that an earlier click disabled takes taps again; each handler removes
        // itself on its click, so only this call's handler runs.
        EventTriggerListener.Get(btnNextTip).enabled = true;
        EventTriggerListener.VoidDelegate onDown = null;
        onDown = delegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData) {
            EventTriggerListener.Get(btnNextTip).enabled = false;
            EventTriggerListener.Get(btnNextTip).OnDown -= onDown;
            // The looping pulse is killed before shrinking, so it cannot override the shrink.
            btnNextTip.transform.DOKill(false);
            btnNextTip.transform.DOScale(Vector3.zero,0.35f);
            if(onClick != null)onClick();
            onClick = null;
        };
        EventTriggerListener.Get(btnNextTip).OnDown += onDown;
        // The button grows over 0.5 s, then pulses between scale 1 and 1.2 until a click kills it.
        btnNextTip.transform.DOScale(Vector3.one,0.5f).OnComplete(()=>{
            btnNextTip.transform.DOScale(Vector3.one*1.2f,0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        });
    }

    #endregion
}
