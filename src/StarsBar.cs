/*
 * Shows a rating of up to starsList.Count stars. All stars turn black, then each earned star fades
 * from black to white over about a second, one after another, so three stars take about three
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarsBar : MonoBehaviour
{
    public List<Image> starsList;

    public void Show(int starsCount)
    {
        // Counts outside the list size are clamped; for example, 5 with three images shows three
        // stars, and a negative count shows none.
        starsCount = Mathf.Clamp(starsCount, 0, starsList.Count);
        foreach (Image img in starsList)
        {
            img.color = Color.black;
        }
        StartCoroutine(ShowStars(starsCount));
    }

    IEnumerator ShowStars(int starsCount)
    {
        for (int i = 0; i < starsCount; i++)
        {
            float deltaTime = 0;
            while (deltaTime < 1)
            {
                yield return new WaitForEndOfFrame();
                deltaTime = Mathf.Clamp01(deltaTime);
                starsList[i].color = Color.Lerp(Color.black, Color.white, deltaTime);
                deltaTime += Time.deltaTime;
            }
            // Sets pure white explicitly, since the last lerp step can stop just short of it.
            starsList[i].color = Color.white;
        }
    }

}
