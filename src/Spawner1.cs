/*
 * Once started with a timer, the spawner creates random bugs at random intervals while unpaused,
 * shows the timer on a 3D text label and makes bugs inside its trigger invulnerable. Stopping it
 * kills bugs nearby or across the scene, reports to the scene manager, leaves a dead spot and then
 * destroys the spawner. StartSpawner must run first, because Update spawns only after isInit is
 * set and while the spawner is unpaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Object that spawn Beetlz in game. Destroy self after all beetlz spawned and killed*/
public class Spawner1 : MonoBehaviour
{
    [Header("Spawner Settings")]
    public bool isPaused = true;
    [Header("Bugs Factory Settings")]
    public float minRespawnTime;
    public float maxRespawnTime;
    public List<Object> SpawnList;
    public float burstDistance = -1;
    [Header("Advanced")]
    public TimerCounter timer;
    public GameObject prefDeadSpot;
    public InfectedSmoke prefBurstSmoke;
    protected float delayBeforeDestroy = 0.15f;
    protected float spawnDeltaTimer = 0;
    protected float spawnDelay;
    protected bool isInit;
    protected MeshRenderer text3D;
    protected TextMesh timerText;
    //Unity Func
    void Awake()
    {
        text3D = transform.GetComponentInChildren<MeshRenderer>();
        timerText = text3D.GetComponent<TextMesh>();
        // The label takes the sorting layer of the "Top" child's sprite, so both draw on the same
        // layer.
        text3D.sortingLayerID = transform.Find("Top").GetComponent<SpriteRenderer>().sortingLayerID;
        text3D.enabled = false;
    }

    public virtual void SetPause(bool value) {
        isPaused = value;
    }

    public virtual void StartSpawner(TimerCounter _timer) {
        timer = _timer;
        timer.OnTimeChange += RefreshTimeForSpawner;
        // Shows the current time at once instead of waiting for the first change event.
        RefreshTimeForSpawner(_timer.currentTime);
        text3D.enabled = true;
        // If the game is paused at start, the spawner stays paused until SetPause(false) or a
        // trigger zone clears isPaused.
        if(!GameSceneManager.GetPause()) {     
            isPaused = false;
        }
        isInit = true;
        // With the advanced-poison upgrade, both bounds are scaled by the slow rate, which changes
        // the gap between spawns.
        if(ApplicationManager.playerSettings.AdvancedPoison) {
            minRespawnTime *= GameSceneManager.poisonSlowSpawnRate;
            maxRespawnTime *= GameSceneManager.poisonSlowSpawnRate;
        }
    }

    //Other Methods
    protected void RefreshTimeForSpawner(float seconds) {
        // For example, 7.5 seconds shows as "7.50".
        timerText.text = seconds.ToString("f2");
    }

    /// <summary>
    /// Bugs stay invulnerable while inside the spawner's trigger, until they leave it.
    /// </summary>
    protected void OnTriggerEnter2D(Collider2D col) {
            Beetlz newBeetlz = col.GetComponent<Beetlz>();
            if(!newBeetlz) {
                return;
            }
            newBeetlz.SetInvulnerable(true);
    }

    protected void OnTriggerExit2D(Collider2D col) {
            Beetlz newBeetlz = col.GetComponent<Beetlz>();
            if(!newBeetlz) {
                return;
            }
            newBeetlz.SetInvulnerable(false);
    }

    public void StartSpawnBugs() {
            // Picks one entry uniformly (the int Random.Range excludes Count) and a random facing
            // around the z axis.
            GameObject newBug = Instantiate(SpawnList[Random.Range(0, SpawnList.Count)], new Vector2(transform.position.x, transform.position.y), Quaternion.AngleAxis(Random.Range(0,360), Vector3.forward))as GameObject;
            newBug.transform.SetParent(GameSceneManager.instance.layerBugs);
            Beetlz newBeetlzScript = newBug.GetComponent<Beetlz>();
            // An instance without a Beetlz component stays in the scene but is neither configured
            // nor reported.
            if(!newBeetlzScript) {
                return;
            }
            // New bugs take on the spawner's current pause state.
            newBeetlzScript.SetPaused(isPaused);
            newBeetlzScript.MakeBugAwake(true);
            if(ApplicationManager.instance && ApplicationManager.playerSettings.AdvancedPoison) {
                newBeetlzScript.SetSpeed(GameSceneManager.poisonSlowSpeedRate);
            }
            GameSceneManager.BugSpawned(newBeetlzScript);
    }

    public virtual void StopSpawnBugs() {
        isInit = false;
        StartCoroutine(Explode());
    }

    public IEnumerator Explode() {
        // Pausing first stops Update from spawning during the short delay before destruction.
        isPaused = true;
        GameSceneManager.ShakeScreen();
        InfectedSmoke burst = Instantiate(prefBurstSmoke, GameSceneManager.instance.layerTray);
        if(burst != null) {
            burst.Show(transform);
        }
        // A burstDistance of zero or less, such as the default -1, kills every bug; a positive
        // value kills only the bugs within that distance.
        if(burstDistance > 0) {
            GameSceneManager.KillAllBugsDistance(burstDistance, transform.position);
        } else {
            GameSceneManager.KillAllBugs();
        }
        yield return new WaitForSeconds(delayBeforeDestroy);
        GameSceneManager.SpawnerOver(this);
        // Unsubscribing before Destroy keeps the timer from calling into a destroyed spawner.
        timer.OnTimeChange -= RefreshTimeForSpawner;
        Instantiate(prefDeadSpot,transform.position, transform.rotation, GameSceneManager.instance.layerObstacles);
        Destroy(gameObject);
    }

    void Update()
    {
        if(!isPaused && isInit) { 
            // spawnDelay starts at 0, so the first bug appears on the first active frame. After
            // that, each gap is drawn between the two bounds, e.g. 1–3 s.
            if (spawnDeltaTimer >= spawnDelay) {
                StartSpawnBugs();
                spawnDeltaTimer = 0;
                spawnDelay = Random.Range(minRespawnTime, maxRespawnTime);
            }
            else {
                // Time accrues only while the spawner is active, so paused time doesn't count
                // toward the next spawn.
                spawnDeltaTimer += Time.deltaTime;
            }
        }
    }
}
