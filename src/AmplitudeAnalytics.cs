/*
 * Sends gameplay and menu events to Amplitude. A scene instance sets up the SDK once in Awake with
 * the serialized Id. After that, any code can call the static Event methods. Each one logs one
 * named event through Amplitude.Instance, with story, level or item details as a property
 * dictionary where the event has them. Story and level numbers are logged as passed, so callers
 * choose the numbering; ApplicationManager passes them one-based.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmplitudeAnalytics : MonoBehaviour
{
    public static Amplitude amplitude;
    public string Id = "YOUR_AMPLITUDE_API_KEY";

    private void Awake()
    {
        amplitude = Amplitude.Instance;
        amplitude.logging = true;
        // Id is a serialized field, so a value set on the component in the scene replaces the
        // initializer before Awake runs.
        amplitude.init(Id);     
    }

    #region Events
    public static void EventLevelStart(int storyNumber, int levelNumber)
    {
        Amplitude.Instance.logEvent("LevelStart", new Dictionary<string, object> {
            {"storyNumber", storyNumber},
            {"levelNumber", levelNumber}
        });
    }

    /// <summary>
    /// The stars argument is sent under the property key lifes.
    /// </summary>
    public static void EventLevelEndVictory(int storyNumber, int levelNumber, int stars)
    {
        Amplitude.Instance.logEvent("LevelEndVictory", new Dictionary<string, object> {
            {"storyNumber", storyNumber},
            {"levelNumber", levelNumber},
            {"lifes", stars}
        });
    }

    public static  void EventLevelEndLose(int storyNumber, int levelNumber)
    {
        Amplitude.Instance.logEvent("LevelEndLose", new Dictionary<string, object> {
            {"storyNumber", storyNumber},
            {"levelNumber", levelNumber}
        });
    }

    public static void EventMainScreenPlayButtonClick()
    {
        Amplitude.Instance.logEvent("MainScreenPlayButtonClick");
    }

    public static void EventHowToPlayMenuOpen()
    {
        Amplitude.Instance.logEvent("HowToPlayMenuOpen");
    }

    public static void EventShopBarOpen()
    {
        Amplitude.Instance.logEvent("ShopBarOpen");
    }

    public static void EventBuyItem(int storyNumber, int levelNumber, string itemType)
    {
        Amplitude.Instance.logEvent("BuyItem", new Dictionary<string, object> {
            {"storyNumber", storyNumber},
            {"levelNumber", levelNumber},
            {"itemType", itemType}
        });
    }

    public static void EventUseItem(int storyNumber, int levelNumber, string itemType)
    {
        Amplitude.Instance.logEvent("UseItem", new Dictionary<string, object> {
            {"storyNumber", storyNumber},
            {"levelNumber", levelNumber},
            {"itemType", itemType}
        });
    }
    #endregion
}
