using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using static UnityTools;

namespace ScriptedAnimations {

    public class ScriptedAnimation : MonoBehaviour {

        [System.Serializable]
        public class Step {
            public EasingFunctions.Ease Easing; // animation curv
            public float Duration; // time in seconds
            public float Start; // begin animation with that value
            public float End; // ending animation with that value
        }

        [Header("Settings")]
        public float InitialValue; // return animation value to that value

        public bool Loop; // smth like imp tween, set RepeatCount = 0 for infinity loop
        [Header("0 for loop")] public int RepeatCount = 1;
        public bool PlayOnAwake; // run automatic
        public Step[] Steps;

        [Header("Events")]
        public UnityEvent OnAnimationStart;

        public UnityEventFloat OnValueChange;
        public UnityEventInt OnStepComplete; // trigger int event when the step is complited, returns step number
        public UnityEvent OnComplete;

        private Coroutine Running;

        private void OnEnable() {
            if (PlayOnAwake) {
                Run();
            }

            RepeatCount = Loop ? 0 : RepeatCount;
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
            int remainIterations = RepeatCount;

            // calling invoke animation
            OnAnimationStart.Invoke();

            // loop animation
            while (stepIdx < Steps.Length) {
                float time = Time.time;

                Step step = Steps[stepIdx];

                // if the step is finished, go to the next step
                if (stepStartTime + step.Duration <= time) {
                    OnStepComplete.Invoke(stepIdx);
                    stepIdx++;
                    stepStartTime = Time.time;

                    // if all steps are finished and loops are remain, restarting the procesess
                    if (stepIdx >= Steps.Length) {
                        if (RepeatCount == 0 || remainIterations > 1) {
                            stepIdx = 0;
                            remainIterations--;
                        }
                    }
                } else {
                    // calculating the animation phase (0-1)
                    float phase = (time - stepStartTime) / step.Duration;

                    // passing the calculated value into method for working with our animation
                    OnValueChange.Invoke(EasingFunctions.GetEasingFunction(step.Easing)(step.Start, step.End, phase));

                    yield return null;
                }
            }

            // return animation value to the start
            OnValueChange.Invoke(InitialValue);

            // break animation
            Running = null;

            // call invoke method when the animation is complete
            OnComplete.Invoke();
        }

    }

}
