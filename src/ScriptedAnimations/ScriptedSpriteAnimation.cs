using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using static UnityTools;

namespace ScriptedAnimations {
    public class ScriptedSpriteAnimation : MonoBehaviour {
        public bool loop;
        public bool playOnAwake;
        public SpriteRenderer spriteRenderer;
        public UnityEvent OnAnimationStart;
        public UnityEventSprite OnValueChange;
        public UnityEvent OnComplete;
        public Sprite[] images;
        public float stepDuration = 0.1f;

        private Coroutine Running;

        private void OnEnable() {
            if (playOnAwake) {
                Run();
            }
        }

        private void OnDisable() {
            Stop();
        }

        [ContextMenu("Run")]
        public void Run() {
            Stop();
            Running = StartCoroutine(Flow());
        }

        public void Stop() {
            if (Running != null) {
                StopCoroutine(Running);
            }
        }

        private IEnumerator Flow() {
            int stepIdx = 0;
            float stepStartTime = Time.time;

            // calling invoke animation
            OnAnimationStart.Invoke();

            // loop animation
            while (stepIdx < images.Length) {
                float time = Time.time;

                var image = images[stepIdx];

                // if the step is finished, go to the next step
                if (stepStartTime + stepDuration <= time) {
                    stepIdx++;
                    stepStartTime = Time.time;

                    // if all steps are finished and loop = true, restarting the procesess
                    if (stepIdx >= images.Length && loop) {
                        stepIdx = 0;
                    }
                } else {
                    // passing the calculated value into method for working with our animation
                    if (spriteRenderer != null) {
                        spriteRenderer.sprite = image;
                    }

                    OnValueChange.Invoke(image);

                    yield return null;
                }
            }

            // break animation
            Running = null;

            // call invoke method when the animation is complete
            OnComplete.Invoke();
        }
    }
}
