/*
 * Ability with empty hooks: no setup and no action on death.
 */
using UnityEngine;

[RequireComponent(typeof(Beetlz))]
public class BeetlzBlackDeath : MonoBehaviour, BeetlzIAbility {

    public void Init() {}

    public void OnBugDead(Transform transform) {}
}
