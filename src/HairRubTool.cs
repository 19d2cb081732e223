/*
 * Counts rubs and raises OnRubEvent on every rubEventTriggerInterval-th rub, until the count
 * passes the inherited rubCount; Start and ResetStatus set the count back to zero.
 */
using UnityEngine;

public class HairRubTool : RubTool {

    [Header("HairRub")]
    public int rubEventTriggerInterval = 20;

    private int triger = 0;
    public event System.Action<HairRubTool, Collider2D> OnRubEvent;

    protected override void Start() {
        base.Start();
        triger = 0;
    }

    public override void ResetStatus() {
        base.ResetStatus();
        triger = 0;
    }

    protected override void OnRub(Collider2D col) {
        triger++;
        if (triger <= rubCount) {
            // With an interval of 20 and a rubCount of 100, events fire at rubs 20, 40, 60, 80 and
            // 100. Later rubs still raise the count but fire nothing.
            if(triger % rubEventTriggerInterval == 0) {
                if(OnRubEvent != null) OnRubEvent(this, col);
            }
        }
    }
}
