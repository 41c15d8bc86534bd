/*
 * Ability whose setup and death hooks are both empty.
 */
using UnityEngine;

public class BeetlzBrown : MonoBehaviour, BeetlzIAbility {

    public void Init() {}

    public void OnBugDead(Transform transform) {}
}
