/*
 * Ability that does nothing on setup or on death.
 */
using UnityEngine;

public class BeetlzTurbo : MonoBehaviour, BeetlzIAbility {
    public void Init() {}

    public void OnBugDead(Transform transform) {}
}
