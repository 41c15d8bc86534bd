/*
 * Contract for bug abilities: a setup call plus a hook receiving a dead bug's transform.
 */
using UnityEngine;

public interface BeetlzIAbility
{
    void Init();
    void OnBugDead(Transform transform);
}
