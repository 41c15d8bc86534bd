/*
 * Drives one bug's life cycle. Awake caches its audio, move and ability components and the child
 * leg and head animations, and Start lets the ability set itself up. Movement requests pass
 * through SetMove, which ignores all requests while the bug is asleep and ignores start requests
 * while it is paused. A hit in AddDamage wakes a sleeping bug and then takes a life. On the last
 * life it reports the kill and runs InstantDead, which leaves a dead spot and ends in Destroy, so
 * the ability's OnBugDead runs before the object is removed. Survive and SurviveOverRound only act
 * on a bug that is not dead.
 */
using UnityEngine;

public class Beetlz : MonoBehaviour {

    [Header("Settings")]
    public int Lifes;
    public BeetlzType Type;

    protected bool isInvulnerable;
    protected bool isDead;

    [Header("Advanced")]
    public GameObject DeadSpot;
    public GameObject AttentionSign;
    public GameObject HeartSign;

    protected AudioManagerElement audioSource;
    protected BeetlzIAbility ability;
    protected BeetlzMoveScript moveScript;
    protected BeetlzLegsAnimation animatorLegs;
    protected BeetlzHeadAnimation animatorHead;

    /// <summary>
    /// The value drawn from these weights in MakeBugAwake also indexes Seconds, so it must stay
    /// below Seconds.Length.
    /// </summary>
    public int[] StartChance = { 60, 30, 10};
    public float legAnimationMultiplier = 0.5f;

    private int[] Seconds = { 1, 2, 3};

    /// <summary>
    /// Both start true, so SetMove does nothing until MakeBugAwake(true) clears isSleep and
    /// SetPaused(false) clears isPaused.
    /// </summary>
    public bool isSleep = true;
    public bool isPaused = true;

    private void Awake() {
        audioSource = GetComponent<AudioManagerElement>();
        animatorLegs = GetComponentInChildren<BeetlzLegsAnimation>();
        animatorHead = GetComponentInChildren<BeetlzHeadAnimation>();
        moveScript = GetComponent<BeetlzMoveScript>();
        ability = GetComponent<BeetlzIAbility>();
    }

    private void Start() {
        if (ability != null) {
            ability.Init();
        }
    }

    #region Options-Methods 

    public void SetInvulnerable(bool value) {
        isInvulnerable = value;
    }

    public void SetSpeed(float value) {
        // Multiplies rather than assigns, so calls compound: two calls with 2 turn a speed of 1
        // into 4.
        moveScript.AiSpeed *= value;
    }

    public void SetPaused(bool value) {
        isPaused = value;
    }

    public void SetMove(bool value) {
        // Stopping is still allowed while paused and only starting is blocked; a sleeping bug
        // ignores both.
        if (isSleep || (value && isPaused)) {
            return;
        }

        animatorLegs.Move(value);

        if (moveScript != null) {
            moveScript.SetMoveState(value);
        }
    }

    public void SetMoveType(BeetlzMoveType value, Transform target) {
        if (moveScript != null) {
            moveScript.SetMoveType(value, target);
        }
    }

    public void SetLifes(int count) {
        Lifes = count;
    }

    #endregion

    #region Actions-Methods
    /// <summary>
    /// result is false only when the hit is ignored because the bug is dead or invulnerable; any
    /// counted hit, lethal or not, sets it true.
    /// </summary>
    public virtual void AddDamage(out bool result) {
        if (isDead || isInvulnerable) {
            result = false;
            return;
        }

        if (isSleep) {
            MakeBugAwake(true);
        }

        var type = (SmasherType) GameSceneManager.GetSmasherId();

        // A metallic smasher against an armored bug drops it to one life, so the check below kills
        // it on this hit whatever its lives were.
        if (type == SmasherType.Metallic && Type == BeetlzType.Armored) {
            SetLifes(1);
        }

        // More than one life loses one and plays a sound, while one or fewer means this hit kills.
        // Example: 3 lives become 2, then 1, and the third hit kills.
        if (Lifes - 1 > 0) {
            Lifes--;
            audioSource.Play(0);
        } else {
            // The kill is reported before InstantDead destroys the object.
            GameSceneManager.BugKilled(this);
            InstantDead();
        }

        result = true;
    }

    public virtual void InstantDead() {
        isDead = true;

        InstantiateDeadSpot();
    }

    /// <summary>
    /// Shows a sign, reports survival and removes the object without calling the ability's
    /// OnBugDead, unlike Destroy().
    /// </summary>
    public void Survive() {
        if (isDead) {
            return;
        }

        InstantiateAttentionSign();
        GameSceneManager.BugSurvived(this);
        Destroy(gameObject);
    }

    public void SurviveOverRound() {
        if (isDead) {
            return;
        }

        InstantiateHeartSign();
    }

    /// <summary>
    /// The dead-spot path ends here, so the ability's hook gets the transform while the object
    /// still exists.
    /// </summary>
    public void Destroy() {
        if (ability != null) {
            ability.OnBugDead(transform);
        }

        Destroy(gameObject);
    }

    public void MakeBugAwake(bool toWake) {
        if (toWake) {
            isSleep = false;
            SetMove(true);
            // Stopping the head animation also cancels a pending scared-eyes coroutine, so a bug
            // woken by a hit is not woken again by that coroutine's callback.
            animatorHead.StopAnimation();
        } else {

            // The delay falls in [index, Seconds[index]]: 0 gives 0 to 1 s, 1 gives 1 to 2 s, and
            // 2 gives 2 to 3 s. After it the scared eyes play, and their callback wakes the bug.
            var index = ApplicationManager.GetWeightedRandom(StartChance);
            var wakeupTime = Random.Range((float)index, (float)Seconds[index]);

            if (animatorHead != null) {
                animatorHead.ShowBigScaredEyes(wakeupTime, () => MakeBugAwake(true));
            }
        }
    }
    #endregion

    #region Instantiate-Methods.
    protected virtual void InstantiateDeadSpot() {
        // Without a dead-spot prefab the bug is still removed.
        if (!DeadSpot) {
            Destroy();
            return;
        }

        var o = Instantiate(DeadSpot, GameSceneManager.instance.layerTray);
        var deadSpotScript = o.GetComponent<DeadSpot>();

        if (deadSpotScript) {
            deadSpotScript.Init(transform);
        }

        Destroy();
    }

    private void InstantiateAttentionSign() {
        if (!AttentionSign) {
            return;
        }

        var o = Instantiate(AttentionSign, GameSceneManager.instance.layerTray);
        var scriptSign = o.GetComponent<AttentionSignBehaviour>();

        if (scriptSign) {
            scriptSign.Show(transform.position);
        }
    }

    private void InstantiateHeartSign() {
        if (!HeartSign) {
            return;
        }

        var o = Instantiate(HeartSign, GameSceneManager.instance.layerTray);
        var scriptHeart = o.GetComponent<HeartSignBehaviour>();

        if (scriptHeart) {
            scriptHeart.Show(transform.position);
        }
    }
    #endregion
}
