/*
 * Drives the boss robot: it walks a waypoint route with its shield up, and at attack waypoints it
 * stops, drops the shield and fires a plasma bullet at that waypoint's spawner. FixedUpdate calls
 * Move every physics step. Reaching an attack waypoint raises the Shot event, and a chain of
 * coroutines then runs Deactivating, Deactivated, recharge, Activating and finally Idle, where the
 * shield is back and walking resumes. Damage counts only while isInvulnerable is false, which only
 * the Deactivated state sets, and a counted hit restarts the Activating timer at once. CallEvent
 * and SwitchShieldState call each other and share the isMove, isInvulnerable and isDamaged flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeetlzTerminator : Beetlz
{
    public enum TerminatorEvents
    {
        Move,
        Stay,
        Shot,
        Damaged,
        Broken
    }

    public enum TerminatorShieldState
    {
        Idle,
        Activating,
        Deactivating,
        Deactivated,
        Broken
    }

    [Header("Body parts")]
    public Transform head;
    public Transform chest;
    public List<SpriteRenderer> coloredParts;
    [Header("Advanced")]
    public Animator EnergyShield;
    public ScriptedAnimations.ScriptedSpriteAnimation shieldBlink;
    public ScriptedAnimations.ScriptedSpriteAnimation damageBlink;
    public ScriptedAnimations.ScriptedSpriteAnimation damageHit;
    public PlasmaBullet prefPlasmaBullet;
    [Header("Settings")]
    public float beamSpeed = 6f;
    public float headRotationSpeed = 1f;
    public float animationSpeed = 2f;
    public float moveSpeed = 1f;
    public float bodyRotationSpeed = 2f;
    public bool isMove;
    
    /// <summary>
    /// Delays are in seconds: rechargeDelay and activatingDelay count only unpaused frames, while
    /// deactivatingDelay is a plain wait before the shield drops; shakeDuration and shakePower feed
    /// the camera shake on each counted hit.
    /// </summary>
    float rechargeDelay = 0.5f;
    float activatingDelay = 0.73f;
    float deactivatingDelay = 0.9f;
    float shakeDuration = 0.4f;
    float shakePower = 0.7f;

    const string shieldActivatingClipName = "EnergyShieldCreate_Clip";
    const string shieldDeactivatingClipName = "EnergyShieldDestroy_Clip";

    /// <summary>
    /// Lifes as captured in Start, used as the denominator of the damage tint in SetColor.
    /// </summary>
    int initialLifes;
    List<WaypopointDot> currentRoute;
    /// <summary>
    /// Index into currentRoute of the waypoint being walked to; IEShot also reads it to find the
    /// target spawner.
    /// </summary>
    int currentRoutePosition;
    bool debugStart;
    Rigidbody2D rigid;
    Vector2 axis;
    DangerousObstacle shieldBurnEffect;
    Coroutine makeShot;
    Coroutine rechargeShield;
    Coroutine activatingShield;
    Coroutine deactivatingShield;

    /// <summary>
    /// True from a counted hit until the shield next reaches Idle, so a second hit in the same
    /// vulnerable window is absorbed without damage.
    /// </summary>
    bool isDamaged;

    void Start()
    {
        // This must be taken before any damage so that SetColor divides by the full life count.
        initialLifes = Lifes;
        shieldBurnEffect = GetComponent<DangerousObstacle>();
        SwitchShieldState(TerminatorShieldState.Idle);
        animatorLegs.SetMoveSpeed(animationSpeed);
        rigid = GetComponent<Rigidbody2D>();
        GameSceneManager.instance.camera.MoveCamera(transform);
    }

    private void FixedUpdate()
    {
        // Space starts the route once; debugStart blocks any repeat.
        if (Input.GetKeyDown(KeyCode.Space) && !debugStart)
        {
            debugStart = true;
            DebugMove();
        }

        Move();
    }

    /// <summary>
    /// Reports through result whether the hit struck a live boss: false only when already dead,
    /// true otherwise, even when the shield or isDamaged blocks the damage.
    /// </summary>
    public override void AddDamage(out bool result)
    {
        // already dead
        if (isDead)
        {
            result = false;
            return;
        }

        // Is damaged in this moment
        if (isDamaged)
        {
            result = true;
            return;
        }
        // The deflection flash is hidden on every hit, and only the shielded branch below shows it
        // again, at a random angle.
        damageBlink.gameObject.SetActive(false);
        // shield
        if (!isInvulnerable)
        {
            isDamaged = true;
            // The last life is not decremented: with Lifes at 1 the hit goes straight to Broken,
            // which still takes one mark from the boss life bar.
            if (Lifes - 1 > 0)
            {
                Lifes--;
                audioSource.Play(0);
                SetColor();

                GameSceneManager.instance.camera.ShakeScreen(shakeDuration, shakePower);
                damageHit.gameObject.SetActive(true);
                CallEvent(TerminatorEvents.Damaged);
            }
            else
            {
                CallEvent(TerminatorEvents.Broken);
            }
        }
        else
        {
            damageBlink.gameObject.SetActive(true);
            damageBlink.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
            audioSource.Play(1);
        }

        result = true;
    }

    void SetColor()
    {
        // The cast avoids integer division; with initialLifes 5 and Lifes 3, t is 0.6, so the
        // parts sit 60% of the way from red to white.
        float t = (float)Lifes / initialLifes;
        foreach(var p in coloredParts)
        {
            p.color = Color.Lerp(Color.red, Color.white, t);
        }
    }

    void SwitchShieldState(TerminatorShieldState state)
    {
        // With no shield animator, or one not yet initialized, none of the state effects run, so
        // isInvulnerable and isMove keep their old values.
        if (EnergyShield == null || !EnergyShield.isInitialized)
            return;

        EnergyShield.SetInteger("state", (int)state);
        switch (state)
        {
            // Idle is the resting, shielded state: it clears the one-hit lock, turns the shield's
            // burn on and restarts walking.
            case TerminatorShieldState.Idle:
                isDamaged = false;
                shieldBurnEffect.enabled = true;
                isInvulnerable = true;
                CallEvent(TerminatorEvents.Move);
                break;
            // Stopping a pending recharge keeps a hit during the recharge wait from triggering
            // activation twice, and the activation timer restarts from full.
            case TerminatorShieldState.Activating:
                if (rechargeShield != null) StopCoroutine(rechargeShield);
                if (activatingShield != null) StopCoroutine(activatingShield);
                audioSource.Play(3);
                activatingShield = StartCoroutine(IEActivatingShield());
                break;
            case TerminatorShieldState.Deactivating:
                audioSource.Play(2);
                break;
            // This is the only state that makes the boss vulnerable, and it lasts until
            // IEActivatingShield switches back to Idle.
            case TerminatorShieldState.Deactivated:
                shieldBlink.gameObject.SetActive(true);
                shieldBurnEffect.enabled = false;
                isInvulnerable = false;
                break;
            case TerminatorShieldState.Broken:
                break;
        }
    }

    void CallEvent(TerminatorEvents calledEvent)
    {
        switch (calledEvent)
        {
            case TerminatorEvents.Move:
                isMove = true;
                break;
            case TerminatorEvents.Stay:
                isMove = false;
                break;
            // IEShot runs up to its first yield before StartCoroutine returns, so it reads the
            // current waypoint's spawner before Move advances the cursor.
            case TerminatorEvents.Shot:
                SwitchShieldState(TerminatorShieldState.Deactivating);
                isMove = false;
                if (makeShot != null) StopCoroutine(makeShot);
                makeShot = StartCoroutine(IEShot());
                break;
            case TerminatorEvents.Damaged:
                BossLifesBar.TakeLife();
                head.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.zero);
                SwitchShieldState(TerminatorShieldState.Activating);
                break;

            // On the final hit the boss freezes, further counted damage is blocked and the death
            // sequence starts.
            case TerminatorEvents.Broken:
                BossLifesBar.TakeLife();
                isMove = false;
                isInvulnerable = true;
                StartCoroutine(WaitBeforeDead());
                break;
        }
    }

    /// <summary>
    /// The head eases toward the waypoint and the body moves along the head's facing rather than
    /// straight at the target, so the path curves while the head turns.
    /// </summary>
    void Move()
    {
        if (isMove && currentRoute != null && !GameSceneManager.GetPause())
        {
            Vector2 axisDirection = (Vector2)currentRoute[currentRoutePosition].transform.position - (Vector2)head.transform.position;
            // Arrival is measured from the head's position, within 0.2 world units.
            float deadAxis = 0.2f;
            if (axisDirection.magnitude < deadAxis)
            {
                if (currentRoute[currentRoutePosition].isAttack)
                {
                    CallEvent(TerminatorEvents.Shot);
                }

                // The cursor advances even when Shot has stopped movement, so walking later
                // resumes toward the next waypoint.
                SwitchRouteCursor();
                return;
            }

            Quaternion newRotationHead = Quaternion.LookRotation(Vector3.forward, axisDirection);
            head.rotation = Quaternion.Lerp(head.rotation, newRotationHead, Time.deltaTime * headRotationSpeed);

            axis = head.up;

            Quaternion newRotation = Quaternion.LookRotation(Vector3.forward, axis);
            animatorLegs.Move(true);
            chest.rotation = Quaternion.Lerp(chest.rotation, newRotation, Time.deltaTime * bodyRotationSpeed);
            rigid.velocity = axis * moveSpeed;
        }
        else
        {
            // A pause, a missing route or isMove being false all stop the rigidbody and the leg
            // animation.
            animatorLegs.Move(false);
            rigid.velocity = Vector2.zero;
        }
    }

    void SwitchRouteCursor()
    {
        if (currentRoutePosition + 1 >= currentRoute.Count)
        {
            currentRoutePosition = 0;
        }
        else
            currentRoutePosition++;


        // Each waypoint sets the speed both for the leg toward it and for the leg animation.
        moveSpeed = currentRoute[currentRoutePosition].speed;
        animatorLegs.SetMoveSpeed(moveSpeed);
    }

    /// <summary>
    /// Starts or restarts the route from the first waypoint; the list is taken from WaypointsRoute
    /// only on the first call and reused afterwards.
    /// </summary>
    public void MoveToRoute()
    {
        audioSource.PlayLoop(4);
        currentRoutePosition = 0;
        if (currentRoute == null)
            currentRoute = WaypointsRoute.instance.waypoints;

        moveSpeed = currentRoute[currentRoutePosition].speed;
        animatorLegs.SetMoveSpeed(moveSpeed);
        CallEvent(TerminatorEvents.Move);
    }

    #region InstantDead

    public override void InstantDead()
    {
        isDead = true;
        InstantiateDeadSpot();
    }

    protected override void InstantiateDeadSpot()
    {
        if (!DeadSpot)
            return;

        GameObject obj = Instantiate(DeadSpot, GameSceneManager.instance.layerTray);
        obj.transform.position = transform.position;
        // The chest is hidden once the dead-spot object is placed; with no DeadSpot prefab, the
        // chest stays visible.
        chest.gameObject.SetActive(false);
    }

    public IEnumerator WaitBeforeDead()
    {
        // Spawners stop first, and two seconds later the scene manager is told the boss has been
        // killed.
        GameSceneManager.StopAllSpawners();
        InstantDead();
        yield return new WaitForSeconds(2f);
        GameSceneManager.BugKilled(this);
    }

    #endregion

    IEnumerator IEShot()
    {
        audioSource.StopPlayLoop();
        // The aim is taken now, before the deactivation wait, so it targets the spawner at the
        // attack waypoint.
        Vector3 lookDirection = currentRoute[currentRoutePosition].GetSpawner().transform.position - head.position;

        yield return new WaitForSeconds(deactivatingDelay);

        SwitchShieldState(TerminatorShieldState.Deactivated);

        Quaternion oldRotation = head.rotation;
        Quaternion newRotation = Quaternion.LookRotation(Vector3.forward, lookDirection);

        float dTime = 0;

        // Lerp clamps its factor at 1, so with headRotationSpeed 1 the head turns for about one
        // second and then holds its aim for about 0.3 seconds before firing.
        while (dTime < 1.3f)
        {
            yield return null;
            dTime += Time.deltaTime * headRotationSpeed;
            head.rotation = Quaternion.Lerp(oldRotation, newRotation, dTime);
        }

        // The bullet flies along the head's up vector, which is the direction just aimed at the
        // spawner.
        PlasmaBullet plasma = Instantiate(prefPlasmaBullet);
        plasma.transform.position = head.transform.position;
        plasma.Init(beamSpeed, head.transform.up);
        
        if (rechargeShield != null) StopCoroutine(rechargeShield);
        rechargeShield = StartCoroutine(IERechargeShield());
    }

    IEnumerator IERechargeShield()
    {
        float timer = rechargeDelay;

        // Only frames where isPaused is false count, so 0.5 seconds of unpaused play pass before
        // Activating.
        while (timer > 0)
        {
            yield return null;
            if (!isPaused)
            {
                timer -= Time.deltaTime;
            }
        }

        SwitchShieldState(TerminatorShieldState.Activating);
    }

    IEnumerator IEActivatingShield()
    {
        float timer = activatingDelay;

        while (timer > 0)
        {
            yield return null;
            if (!isPaused)
            {
                timer -= Time.deltaTime;
            }
        }

        // Back in Idle the boss is invulnerable and walking again, and the walking loop sound
        // resumes.
        SwitchShieldState(TerminatorShieldState.Idle);
        audioSource.PlayLoop(4);
    }

    /// <summary>
    /// Also reachable from the component's context menu; it unpauses the game and starts the route.
    /// </summary>
    [ContextMenu("Move")]
    private void DebugMove()
    {
        GameSceneManager.SetPause(false);
        isPaused = false;
        MoveToRoute();
    }
}
