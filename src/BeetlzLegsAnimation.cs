/*
 * Swings two rows of leg transforms each frame while moving. The swing rate is proportional to the
 * AiSpeed of a parent BeetlzMoveScript when one is found, or else to the value given to
 * SetMoveSpeed.
 */
using UnityEngine;

public class BeetlzLegsAnimation : MonoBehaviour {

    public Transform[] upSide;
    public Transform[] downSide;

    private float currentAnimationSpeed;
    private float legShift = -1f;
    private float angleScaler = 20f;
    private float animationSpeed = 10f;

    private float moveSpeed;
    private bool isMove;

    private bool isAnimationSpeed;

    private BeetlzMoveScript moveScript;

    private void Start() {
        moveScript = GetComponentInParent<BeetlzMoveScript>();
    }

    public void SetMoveSpeed(float value) {
        moveSpeed = value;
    }

    [ContextMenu("Move")]
    private void startMove() {
        Move(true);
    }

    public void Move(bool isMove) {
        this.isMove = isMove;
    }

    private void Update() {
        if (!isMove) {
            return;
        }

        float speed;

        if (moveScript != null) {
            speed = moveScript.AiSpeed; 
        } else {
            speed = moveSpeed;
        }

        // Example: AiSpeed 1 gives 10 rad/s, about 0.63 s per swing. Each leg lags the previous
        // one by 1 rad through legShift, and the lower row is shifted by half a second of time and
        // mirrored.
        currentAnimationSpeed = animationSpeed * speed;

        int count = 0;
        foreach (var leg in upSide) {
            float angle = Mathf.Cos(Time.time * currentAnimationSpeed + (count * legShift)) * angleScaler;
            leg.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            count++;
        }

        count = 0;
        foreach (var leg in downSide) {
            float angle = Mathf.Cos((Time.time + 0.5f) * currentAnimationSpeed + (count * legShift)) * angleScaler;
            leg.localRotation = Quaternion.AngleAxis(-angle, Vector3.forward);
            count++;
        }
    }
}
