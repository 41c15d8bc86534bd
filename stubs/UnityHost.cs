// The host's side of the stand-in engine, no Unity API: what the Unity editor and player do
// around the scripts. It sets the paths and the screen, registers scenes and asset bundles,
// builds prefabs as assets, runs frames, presses keys and delivers taps as the EventSystem does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UnityHost
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        public static string DataFolder = Path.Combine(Path.GetTempPath(), "bugsmasher");
        public static int ScreenWidth = 720;
        public static int ScreenHeight = 1280;
        public static TextWriter Output = Console.Out;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested;

        internal static void Write(string line) { Output.WriteLine(line); }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        public static void RegisterBundle(string path, params Object[] assets) { AssetBundle.Register(path, assets); }

        public static AudioClip NewClip(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }

        // What build makes are assets (prefabs): no life cycle, not found by Find.
        public static T BuildAsset<T>(Func<T> build)
        {
            bool was = Engine.buildingAssets;
            Engine.buildingAssets = true;
            try
            {
                return build();
            }
            finally
            {
                Engine.buildingAssets = was;
            }
        }

        // Replaces the open scene with the one build makes, then wakes its objects.
        public static void OpenScene(Action build)
        {
            foreach (var go in Engine.liveObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null) Engine.DestroyNow(go);
            }
            Engine.sceneObjects = new List<GameObject>();
            var made = Engine.sceneObjects;
            BuildAsset<object>(() => { build(); return null; });
            Engine.sceneObjects = null;
            foreach (var go in made)
            {
                if (!go.isAsset) continue;
                go.isAsset = false;
                Engine.liveObjects.Add(go);
            }
            foreach (var go in made)
            {
                if (go.transform.parent == null && go.activeInHierarchy) Engine.Activate(go);
            }
        }

        internal static void LoadSceneAtEndOfFrame(int buildIndex)
        {
            Engine.endOfFrame += () => OpenScene(scenes[buildIndex]);
        }

        public static void Frame()
        {
            Engine.Frame();
            Input.keysDown.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
            Frame();
        }

        public static IEnumerable<GameObject> Roots()
        {
            return Engine.liveObjects.Where(go => !go.destroyed && go.transform.parent == null).ToArray();
        }

        // A tap as the EventSystem delivers it: a Button or Toggle on the object is clicked; else
        // pointer down, up and click go to the nearest handlers on the object or its parents.
        // Returns false where a CanvasGroup above blocks raycasts, or a graphic of a canvas sorted
        // above the target's covers the point.
        public static bool Tap(GameObject target, Vector2 screenPosition)
        {
            bool interactable = true;
            for (var t = target.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group == null) continue;
                if (!group.blocksRaycasts) return false;
                interactable &= group.interactable;
            }
            var canvas = target.GetComponentInParent<Canvas>();
            int order = canvas == null ? int.MinValue : canvas.sortingOrder;
            foreach (var root in Roots())
            {
                var above = root.GetComponent<Canvas>();
                if (above == null || !root.activeInHierarchy || above.sortingOrder <= order) continue;
                if (root.GetComponentsInChildren<Graphic>().Any(g => Covers(g, screenPosition))) return false;
            }
            var button = target.GetComponent<Button>();
            var toggle = target.GetComponent<Toggle>();
            // Unlike Unity's EventSystem, which sends pointer events to a Button or Toggle too,
            // these two are invoked directly and no pointer handlers run. A disabled or
            // non-interactable one still counts as a hit and does nothing. After a click, one
            // frame runs.
            if (button != null || toggle != null)
            {
                Selectable selectable = button != null ? button : toggle;
                if (!interactable || !selectable.interactable || !selectable.isActiveAndEnabled) return true;
                Guard(() =>
                {
                    if (button != null) button.onClick.Invoke();
                    else toggle.isOn = !toggle.isOn;
                });
                Frame();
                return true;
            }
            var data = new PointerEventData { position = screenPosition, pointerEnter = target };
            Input.mousePosition = screenPosition;
            Input.mouseButton = true;
            Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Frame();
            Input.mouseButton = false;
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            Frame();
            return true;
        }

        static bool Covers(Graphic graphic, Vector2 point)
        {
            if (!(graphic.transform is RectTransform rect) || graphic.GetComponentsInParent<CanvasGroup>().Any(g => !g.blocksRaycasts)) return false;
            Vector3 scale = rect.lossyScale;
            Vector2 offset = point - (Vector2)rect.position;
            // The hit test is a box of sizeDelta times lossyScale, centred on position. Rotation
            // and pivot are ignored, unlike Unity's raycaster, which tests the rect's real
            // corners.
            return Math.Abs(offset.x) <= rect.sizeDelta.x * Math.Abs(scale.x) / 2 && Math.Abs(offset.y) <= rect.sizeDelta.y * Math.Abs(scale.y) / 2;
        }

                static void Execute<T>(GameObject target, Action<T> handle)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers) Guard(() => handle(h));
                return;
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
