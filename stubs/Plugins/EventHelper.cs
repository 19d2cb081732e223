// Stand-in for the studio's ads, billing and analytics SDK (EventHelper): analytics events are
// only logged.
using UnityEngine;

public static class EventHelper
{
    public static void sendEventByScene(string sceneName)
    {
        Debug.Log("EventHelper.sendEventByScene: " + sceneName);
    }
}
