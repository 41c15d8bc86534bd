/*
 * Gives an armored bug a random starting life count in Init, one more than the value drawn from
 * the LifesChance weights.
 */
using UnityEngine;

public class BeetlzArmored : MonoBehaviour, BeetlzIAbility {
   
    public int[] LifesChance = new int[] { 15 ,50, 30 };
    
    public void Init() 
    {
        int Lifes = ApplicationManager.GetWeightedRandom(LifesChance) + 1;
        GetComponent<Beetlz>().SetLifes(Lifes);
    }

    public void OnBugDead(Transform transform) {
       
    }
}
