/*
 * On the bug's death, unless the current smasher is a Slipper, spawns the Smoke prefab under the
 * scene's tray layer and shows it at this component's transform.
 */
using UnityEngine;

public class BeetlzInfected : MonoBehaviour, BeetlzIAbility
{
    public GameObject Smoke;

    public void Init() {}

    public void OnBugDead(Transform tf) {
       var type = (SmasherType) GameSceneManager.GetSmasherId();

       if (type == SmasherType.Slipper) {
           return;
       }
       var o = Instantiate(Smoke, GameSceneManager.instance.layerTray);
       
       var smoke = o.GetComponent<InfectedSmoke>();
       if (smoke) {
           smoke.Show(transform);
       }
    }
}
