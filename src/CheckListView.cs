/*
 * Shows a popup grid of checklist icons. ShowCheckList builds the view under Level/CanvasUI, fills
 * its slots and starts the show tween from a given position. The static instance is set in Awake
 * and cleared when the close effect ends, so further ShowCheckList calls return while one is open.
 * The close button is wired only after the show finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CheckListView : PopView
{
    public struct CheckItemData
    {
        public Sprite sprite;
        public bool isDone;
    }

    public static CheckListView instance{ get; private set;}
    private const string ViewPath = "CheckListView";
    public List<CheckListItem> checkItems;
    public GameObject btnClose;

    void Awake(){
        CheckListView.instance = this;
    }

    protected override void Start(){
        base.Start();
        OnShowEnd += () => {
            EventTriggerListener.Get(btnClose).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
                hide();
            };
        };
        OnCloseEnd += () => {
            Destroy(this.gameObject);
            CheckListView.instance = null;
        };
    }

    public static void ShowCheckList(Vector3 startPos,List<CheckItemData> items,bool autocomplete = false){
        if(CheckListView.instance != null){
            return;
        }
        var _view = Instantiate<CheckListView>(MyResoucesLoad.Load<CheckListView>(ViewPath));
        _view.transform.SetParent(GameObject.Find("Level/CanvasUI").transform,false);
        if(items != null){
            _view.InitItems(items,autocomplete);
        }
        _view.show(startPos);
    }

    private void InitItems(List<CheckItemData> items,bool autocomplete = false){
        // Every slot is cleared first, so slots without a matching item stay empty.
        foreach(var item in checkItems){
            item.ShowItem(null,false,0);
        }

        // Reveals wait for the popup tween plus 0.2 s, and each done item pushes the later ones
        // 0.1 s further back.
        float delayTime = tweenTime + 0.2f;
        if(autocomplete){
            var iIndex = items.Count / 2;
            var cIndex = checkItems.Count / 2;
            // With fewer items than slots, the first half of the items fills the first slots and
            // the rest start at the middle slot. For 3 items and 6 slots, iIndex is 1 and cIndex
            // is 3, so the items land in slots 0, 3 and 4.
            if(iIndex< cIndex){
                for(int i=0,j=0;j<items.Count && i<checkItems.Count;++i){
                    if(i == iIndex){
                        i += cIndex - iIndex - 1;
                    }else{
                        checkItems[i].ShowItem(items[j].sprite,items[j].isDone,delayTime);
                        if(items[j].isDone){
                            delayTime += 0.1f;
                        }
                        ++j;
                    }
                }
            }else{
                for(int j=0;j<items.Count && j<checkItems.Count;++j){
                    checkItems[j].ShowItem(items[j].sprite, items[j].isDone, delayTime);
                    if(items[j].isDone){
                        delayTime += 0.1f;
                    }
                }
            }
        }else{
            for(int j=0;j<items.Count && j<checkItems.Count;++j){
                checkItems[j].ShowItem(items[j].sprite, items[j].isDone, delayTime);
                if(items[j].isDone){
                    delayTime += 0.1f;
                }
            }
        }
    }
}
