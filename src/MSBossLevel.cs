/*
 * A level button that, after the base setup, tints each boss part white when its number button is
 * interactable and black otherwise.
 */
using UnityEngine;
using UnityEngine.UI;


public class MSBossLevel : MSLevel
{
    [Header("Boss parts")]
    public Image[] parts;

    public override void Init(int buttonId, Level level, string imageId, MSStoryBlock parentBlock)
    {
        base.Init(buttonId, level, imageId, parentBlock);

        foreach (var part in parts)
        {
            part.color = btnNumber.interactable ? Color.white : Color.black;
        }
    }

}
