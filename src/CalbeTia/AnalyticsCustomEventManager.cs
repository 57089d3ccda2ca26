/*
 * Sends one custom analytics event, "senarioStatus", whose parameters are the four ids of a
 * scenario position, collected in a dictionary.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;
using CalbeTia.Object;
namespace CalbeTia {
    public class AnalyticsCustomEventManager : SingletonObject<AnalyticsCustomEventManager> {

        public void SendScenarioStatus(int charId, int storyId, int chapterId, int sectionId) {
            // The keys become the event's parameter names, so renaming one changes what is
            // reported.
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData["charId"] = charId;
            eventData["storyId"] = storyId;
            eventData["chapterId"] = chapterId;
            eventData["sectionId"] = sectionId;
            Analytics.CustomEvent("senarioStatus", eventData);
        }

    }
}
