/*
 * Moves the bug through its Rigidbody2D in FixedUpdate by one of three move types: wandering with
 * obstacle avoidance, heading to a target, or going straight along local up. When isMove is off,
 * the bug is frozen. Avoidance is event driven: a BeetlzCollider contact starts a per-frame
 * CheckObstacles coroutine, and the end of contact stops it and resets the route. CheckObstacles
 * casts fans of rays on the Collision layer, latches the side that was hit, and derives a speed
 * cut and an extra turn angle that RandomMove applies. SetMoveType goes back through
 * Beetlz.SetMove, so its sleep and pause gates still apply.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

[RequireComponent(typeof(Beetlz))]
public class BeetlzMoveScript : MonoBehaviour {

    [Header ("Move settings")]
    public float AiSpeed = 1f;

    public bool isMove;

    private Beetlz bug;

    private Rigidbody2D AiController;
    private CircleCollider2D AiCollider;
    private BeetlzCollider beetlzCollider;

    private float RotationTimer;
    private int NextAngleNumbers = 2;
    private float AngleDegree;
    /// <summary>
    /// RouteType 3 means wander, and 2 and 1 mean turning away from hits on the left and right
    /// fans; RouteDirection records which fan is being cast.
    /// </summary>
    private int RouteType = 3;
    private float AngleCoef;
    private float AngleCoefMultiplier = 20f;
    private float SpeedCoef = 1f;
    private string RouteDirection = "Up";
    private int RaysCount = 3;
    private float RayLenght;
    private float RayMultiplier = 1.5f;
    private int RayLineDirection;
    private float MinimalRayLenght = 0.5f;

    private List<RaycastHit2D> LeftRayHits;
    private List<RaycastHit2D> RightRayHits;

    private Transform moveTarget;

    private BeetlzMoveType moveType;

    private void Awake() {
        AiController = GetComponent<Rigidbody2D>();
        AiCollider = GetComponentInChildren<CircleCollider2D>();
        beetlzCollider = GetComponentInChildren<BeetlzCollider>();
        // Subscribed in Awake so the handler is in place before any trigger event; the child
        // BeetlzCollider must exist.
        beetlzCollider.OnDetectCollision += DetectCollision;
        bug = GetComponent<Beetlz>();
    }

    void Start () {
        LeftRayHits = new List<RaycastHit2D>();
        RightRayHits = new List<RaycastHit2D>();
        // Ray length scales with the bug: scale 0.2 gives 0.3, which is raised to the 0.5 minimum,
        // and scale 1 gives 1.5.
        RayLenght = transform.localScale.x * RayMultiplier;

        if (RayLenght < MinimalRayLenght) {
            RayLenght = MinimalRayLenght;
        }

        // The radius is twice the ray length, and the collider is forced to trigger so
        // BeetlzCollider's enter and exit events fire.
        AiCollider.radius = RayLenght * 2f;
        AiCollider.isTrigger = true;
    }

    System.Collections.IEnumerator CheckObstaclesThread() {
        while (true) {
            CheckObstacles();
            yield return null;
        }
    }

    private void DetectCollision(bool value) {
        if (value) {
            // The coroutine is started and stopped by name so StopCoroutine can find it. The reset
            // returns RandomMove to wandering at full speed.
            StartCoroutine("CheckObstaclesThread");
        } else {
            StopCoroutine("CheckObstaclesThread");

            SpeedCoef = 1f;
            RouteType = 3;
        }
    }

    public void SetMoveState(bool value) {
        isMove = value;
    }

    public void SetMoveType(BeetlzMoveType value, Transform target) {
        moveType = value;
        moveTarget = target;

        bug.SetMove(true);
    }

    void CheckObstacles() {

        AngleCoef = 0f;
        SpeedCoef = 1f;
        LeftRayHits.Clear();
        RightRayHits.Clear();
        // The left fan casts at 120, 72 and 24 degrees from local up. After a left hit, only this
        // fan is cast until a frame has no hits.
        if (RouteDirection == "Left" || RouteDirection == "Up") {
            RayLineDirection = 120;
            for (int i = 0; i < RaysCount; i++) {
                RaycastHit2D raycastHit;
                UnityEngine.Debug.DrawRay(transform.position, Quaternion.AngleAxis(RayLineDirection, Vector3.forward) * transform.TransformDirection(Vector3.up) * RayLenght, Color.green, Time.deltaTime, false);
                if (raycastHit = Physics2D.Raycast(transform.position, Quaternion.AngleAxis(RayLineDirection, Vector3.forward) * transform.TransformDirection(Vector3.up) * RayLenght, RayLenght, LayerMask.GetMask("Collision")))
                {
                    LeftRayHits.Add(raycastHit);
                    RouteDirection = "Left";
                    UnityEngine.Debug.DrawRay(transform.position, Quaternion.AngleAxis(RayLineDirection, Vector3.forward) * transform.TransformDirection(Vector3.up) * RayLenght, Color.red, Time.deltaTime, false);
                }
                RayLineDirection = RayLineDirection - 48;
            }
            if (RouteDirection == "Left") {
                for (int i = 0; i < LeftRayHits.Count; i++) {
                    // Each hit cuts speed by its closeness over three ray lengths and adds 20
                    // degrees of turn per unit of closeness. Example: with length 1, one hit at
                    // 0.4 gives SpeedCoef 0.8 and AngleCoef 12.
                    SpeedCoef = SpeedCoef - (RayLenght - LeftRayHits[i].distance) / (RayLenght * RaysCount);
                    AngleCoef = AngleCoef + (RayLenght - LeftRayHits[i].distance) * AngleCoefMultiplier;
                }
                RouteType = 2; // Направление отворота налево
            }
        }
        if (RouteDirection == "Right" || RouteDirection == "Up") {
            // The right fan casts at -24, -72 and -120 degrees. It is skipped in a frame where the
            // left fan just hit, since RouteDirection is then Left.
            RayLineDirection = -24;
            for (int i = 0; i < RaysCount; i++) {
                RaycastHit2D raycastHit;
                UnityEngine.Debug.DrawRay(transform.position, Quaternion.AngleAxis(RayLineDirection, Vector3.forward) * transform.TransformDirection(Vector3.up) * RayLenght, Color.green, Time.deltaTime, false);
                if (raycastHit = Physics2D.Raycast(transform.position, Quaternion.AngleAxis(RayLineDirection, Vector3.forward) * transform.TransformDirection(Vector3.up) * RayLenght, RayLenght, LayerMask.GetMask("Collision")))
                {
                    RightRayHits.Add(raycastHit);
                    RouteDirection = "Right";
                    UnityEngine.Debug.DrawRay(transform.position, Quaternion.AngleAxis(RayLineDirection, Vector3.forward) * transform.TransformDirection(Vector3.up) * RayLenght, Color.red, Time.deltaTime, false);
                }
                RayLineDirection = RayLineDirection - 48;
            }
            if (RouteDirection == "Right") {
                for (int i = 0; i < RightRayHits.Count; i++) {
                    SpeedCoef = SpeedCoef - (RayLenght - RightRayHits[i].distance) / (RayLenght * RaysCount);
                    AngleCoef = AngleCoef + (RayLenght - RightRayHits[i].distance) * AngleCoefMultiplier;
                }
                RouteType = 1; // Направление отворота направо
            }
        }
        // With no hits on either side, the latch is cleared so both fans are cast next frame.
        if (LeftRayHits.Count == 0 & RightRayHits.Count == 0) { RouteDirection = "Up"; RouteType = 3; SpeedCoef = 1f; }
    }

    void RandomMove() {

        float RotationZ = transform.rotation.eulerAngles.z;

        switch (RouteType) {
            case 4:
                NextAngleNumbers = 2;
                break;

            case 3: // При отсутствии выбранного маршрута бежит как умеет
                if (RotationTimer >= 0.3f) {
                    // Integer Random.Range excludes 4, so a heading of 1, 2 or 3 is drawn at most
                    // once every 0.3 s of physics time.
                    NextAngleNumbers = Random.Range(1, 4);
                    RotationTimer = 0f;
                }
                break;

            case 2: // При выборе маршрута поворачивает налево
                NextAngleNumbers = 3;
                break;

            case 1: // При выборе маршрута поворачивает направо
                NextAngleNumbers = 1;
                break;
        }
        switch (NextAngleNumbers) {
            case 3: // Налво
                // Turn per physics step is AiSpeed*1.1 plus AngleCoef degrees; speed 1 with
                // AngleCoef 12 gives 13.1. Subtracting lowers z, which turns away from the left
                // fan.
                AngleDegree = RotationZ - AiSpeed * 1.1f - AngleCoef;
                break;

            case 2: // Прямо
                AngleDegree = RotationZ;
                break;

            case 1: // Направо
                AngleDegree = RotationZ + AiSpeed * 1.1f + AngleCoef;
                break;
        }

        // Velocity uses transform.up before the new rotation is set, so it follows the previous
        // step's heading.
        AiController.velocity = transform.up * AiSpeed * SpeedCoef;
        AiController.transform.rotation = Quaternion.AngleAxis(AngleDegree, Vector3.forward);

        RotationTimer = RotationTimer + Time.fixedDeltaTime;
    }

    void DirectMove() {

        // Within 0.1 units the bug asks Beetlz to stop. This step still sets velocity, and the
        // next FixedUpdate zeroes it.
        if (Vector2.Distance(moveTarget.position, AiController.transform.position) <= 0.1f) {
            bug.SetMove(false);
        }

        // Slerp clamps t to 1, so with SpeedCoef of at least 0.01 the bug snaps to face the
        // target. LookRotation with forward along z points local up at it.
        AiController.transform.rotation = Quaternion.Slerp(AiController.transform.rotation, Quaternion.LookRotation(Vector3.forward, moveTarget.position - AiController.transform.position), 100 * SpeedCoef);
        AiController.velocity = transform.up * AiSpeed * SpeedCoef;
    }

    void MoveUp() {
        AiController.velocity = transform.up * AiSpeed;
    }

    void FixedUpdate () {
        // When not moving, zero velocity and frozen rotation keep physics from pushing or spinning
        // the bug.
        if (!isMove) {
            AiController.velocity = new Vector2(0, 0);
            AiController.freezeRotation = true;
        } else {

            AiController.freezeRotation = false;

            switch (moveType) {
                case BeetlzMoveType.Direct:
                    DirectMove();
                    break;

                case BeetlzMoveType.Random:
                    RandomMove();
                    break;

                case BeetlzMoveType.Up:
                    MoveUp();
                    break;
            }        
        }
    }
}
