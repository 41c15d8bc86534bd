/*
 * A route waypoint that carries the walking speed toward it and whether the boss attacks there;
 * the spawner to aim at is looked up by id on first request and then cached.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypopointDot : MonoBehaviour
{
    public int spawnerId;
    public float speed;
    public bool isAttack;
    public SpawnerCharged spawner;

    public SpawnerCharged GetSpawner()
    {
        if (spawner != null)
            return spawner;

        List<Spawner1> spawners = GameSceneManager.instance.spawners;
        for (int i = 0; i < spawners.Count; i++)
        {
            SpawnerCharged spawner = spawners[i].GetComponent<SpawnerCharged>();
            if (spawner && spawner.spawnerId == spawnerId)
            {
                this.spawner = spawner;
                break;
            }
        }
        // The result stays null when no charged spawner has a matching id.
        return spawner;
    }
}
