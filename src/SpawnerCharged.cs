using UnityEngine;

/// <summary>
/// A spawner with its own countdown. Starting it arms the timer for spawnerTime seconds with
/// StopSpawnBugs as the finish action, so the spawner explodes when time runs out, and it glows
/// while running.
/// </summary>
public class SpawnerCharged : Spawner1
{
    [Header("Charged settings")]
    public int spawnerId;
    public TriggerZone triggerZone;
    public Transform cameraWaypoint;
    public ScriptedAnimations.ScriptedAnimation glowing;
    [Header("Local timer settings")]
    public float spawnerTime = 10f;
    public float addTime = 5.0f;

    public override void StartSpawner(TimerCounter _timer) {
        // The countdown is armed before the base call subscribes to it and displays its time.
        timer.Init(spawnerTime,StopSpawnBugs);
        if(glowing != null) {  
            glowing.Run();
        }
        base.StartSpawner(timer); 
        timer.StartTimer();
        // The countdown starts paused if the spawner is paused, and SetPause keeps both in step
        // afterward.
        timer.SetPause(isPaused);
    }

    [ContextMenu("Run")]
    void Run() {
        StartSpawner(timer);
    }

    public override void StopSpawnBugs()
    {     
        if(glowing != null) {
            glowing.Stop();
        }
        base.StopSpawnBugs();
    }

    public override void SetPause(bool value)
    {
        base.SetPause(value);
        timer.SetPause(value);
    }
}
