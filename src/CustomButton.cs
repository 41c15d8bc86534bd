/*
 * A pointer-driven button that cross-fades its graphics to a pressed color on pointer down, back
 * to normal on up, and fires OnClick after a delay on click. While isInteractable is false, every
 * pointer event is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    [Header("Button settings")]
    public bool isInteractable = true;
    [Range(0.1f,1.0f)]
    public float durationTime = 0.1f;
    public Color normalColor = Color.white;
    public Color disabledColor = Color.gray;
    public Color fadeColor = Color.blue;
    public List<Graphic> targetGraphics;
    public UnityEvent OnClick;
    Coroutine cr;

    void OnEnable()
    {
        foreach (var graph in targetGraphics)
        {
            // Colors are set instantly here, with no fade, so an enabled button starts in its idle
            // or disabled look.
            graph.color = isInteractable ? normalColor : disabledColor;
        }
    }

    IEnumerator OnFinish()
    {
        // WaitForSeconds runs in scaled time, while the color fades ignore the time scale.
        yield return new WaitForSeconds(durationTime);
        OnClick.Invoke();
        yield break;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(!isInteractable) return;
        SwitchColor(fadeColor);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(!isInteractable) return;
        SwitchColor(normalColor);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(!isInteractable) return;
        SwitchColor(normalColor);
        // Restarting the coroutine means several clicks within durationTime produce one OnClick,
        // from the last click.
        if(cr != null)
            StopCoroutine(cr);
        cr = StartCoroutine(OnFinish());
    }

    void SwitchColor(Color color)
    {
        foreach (var graph in targetGraphics)
        {
            graph.CrossFadeColor(color,durationTime,true,true);
        }
    }
}
