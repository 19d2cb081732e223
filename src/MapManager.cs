/*
 * Page manager that begins preloading as soon as Unity calls Start.
 */
using UnityEngine;

public class MapManager : BasePageManager {
    protected virtual void Start() {
        StartPreLoad();
    }

    protected override void PreLoadComplete() {
        base.PreLoadComplete();
    }
}
