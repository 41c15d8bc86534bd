/*
 * Spawns the smoke prefab at this object's position, with no rotation and no parent.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public GameObject prefSmoke;

    public void CreateSmoke()
    {
        Instantiate(prefSmoke, transform.position, Quaternion.identity);
    }
}
