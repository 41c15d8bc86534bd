/*
 * Runs an endlessly looping horizontal carousel of stories, reusing a small pool of MSStoryBlock
 * items to show a longer list. Each frame CheckPositions wraps items that drift too far from
 * centerPoint to the other end of the strip and finds the item nearest the center; when that
 * changes, CheckPointers steps the virtual story index by the last drag or arrow direction,
 * re-initializes the previous, current and next blocks, and raises the story callback. Update
 * eases the content toward the centered item or an arrow target, leaving it to the ScrollRect
 * while dragging, and rewindStory animates a jump to a given story.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MSRouletScroll : MonoBehaviour, IPointerClickHandler {
    /// <summary>
    /// Callbacks set in Init; CallOnLevelSelected and CallOnStorySelected forward to them only when
    /// they are set.
    /// </summary>
    public OnRouletSelectLevelHandler  OnRouletSelectLevel;
    public OnRouletSelectStoryHandler  OnRouletSelectStory;

    public RectTransform               leftArrowContainer;
    public RectTransform               rightArrowContainer;
    public RectTransform               contentPanel;

    public List<MSStoryBlock>          itemsList;

    public RectTransform               centerPoint;

    AudioManagerElement                audioSource;
    ScrollRect                         scrollRect;

    Vector3                            lastMousePosition;

    /// <summary>
    /// Layout sizes set in Init from the first item's width: item spacing, the wrap threshold and
    /// the tolerance that ends an arrow move.
    /// </summary>
    float                              distanceBetweenElements;
    float                              distanceRepositionSize;
    float                              slideOffsetSize;

    /// <summary>
    /// Content movement per frame below this counts as stopped and starts the snap to the center
    /// item.
    /// </summary>
    public float                       dragThreshold = 5f;
    float                              centerMagnetSpeed = 7f;
    float                              distanceRepositionOffset = 1.7f;
    float                              slideOffsetDevider = 0.05f;
    float                              rewindSpeed = 2f;

    /// <summary>
    /// Per item: signed and absolute distance from centerPoint, rebuilt on every CheckPositions.
    /// </summary>
    float[]                            distance;
    float[]                            distanceReposition;

    bool                               isRefreshed = true;

    int                                lastListElement = -1;

    Transform                          viewport;

    bool                               isDragging;
    bool                               isCommandDragging;
    bool                               isInit;

    /// <summary>
    /// Pool index targeted by an arrow move; Update lerps to it while isCommandDragging is set.
    /// </summary>
    int                                customElement;

    /// <summary>
    /// The virtual fields index stories from 0 to storysCount - 1, while the plain list fields
    /// below index the item pool; both wrap around.
    /// </summary>
    int                                virtualListCurrentElement;
    int                                virtualListPreviousElement;
    int                                virtualListNextElement;
    int                                virtualListItemsCount;
    int                                listElementsDistance;

    int                                currentListElement;
    int                                previousListElement;
    int                                nextListElement;
    int                                listElementsCount;

    /// <summary>
    /// Sign of the last drag or arrow press: positive steps to the next story, negative to the
    /// previous one, 0 keeps the current one.
    /// </summary>
    float                              direction;
    float                              cursorCurrentPosition;
    float                              cursorDifference;
    /// <summary>
    /// Latched once movement slows below dragThreshold, so the snap keeps running even when its own
    /// lerp moves faster than the threshold; cleared while dragging.
    /// </summary>
    bool                               isFree;
    
    void Update() {
        // Nothing runs before Init or while rewindStory holds isInit false.
        if (!isInit) return;

        CheckPositions();

        // The refresh runs once per change of the centered item, which CheckPositions signals by
        // clearing isRefreshed.
        if (!isRefreshed) CheckPointers();

        // Arrow moves take priority and skip the snap logic until CheckPositions sees the target
        // near the center.
        if (isCommandDragging) {
            LerpToButton(-itemsList[customElement].Rect.anchoredPosition.x);
            return;
        }

        if (!isDragging) {
            float cursorPreviousPosition = cursorCurrentPosition;
            cursorCurrentPosition        = contentPanel.anchoredPosition.x;
            cursorDifference             = Mathf.Abs(cursorPreviousPosition - cursorCurrentPosition);

            // Snaps the current item to the center once a fling slows; e.g. with dragThreshold 5,
            // a frame that moves the content 3 units starts the snap.
            if (isFree || cursorDifference < dragThreshold) {
                isFree = true;
                LerpToButton(-itemsList[currentListElement].Rect.anchoredPosition.x);
            } else {
                isFree = false;
            }
        } else {
            isFree = false;
        }
    }

    public void Init(
        int lastPlayedStory,
        OnRouletSelectLevelHandler OnLevel, OnRouletSelectStoryHandler OnStory) {
        audioSource              = GetComponent<AudioManagerElement>();
        scrollRect               = GetComponent<ScrollRect>();
        viewport                 = scrollRect.viewport;

        // The virtual list spans all stories and starts at the last played one.
        virtualListItemsCount    = ApplicationManager.storysCount;
        virtualListCurrentElement = lastPlayedStory;

        listElementsCount        = itemsList.Count;
        distance                 = new float[listElementsCount];
        distanceReposition       = new float[listElementsCount];

        foreach (MSStoryBlock story in itemsList)
            story.Roulet         = this;

        // Spacing comes from the first item's width; the wrap threshold is 1.7 widths scaled by
        // the canvas scale factor because CheckPositions compares world positions. E.g. width 300
        // and scale 2 give 300 × 1.7 × 2 = 1020.
        if (itemsList.Count > 1) {
            distanceBetweenElements         = itemsList[0].Rect.rect.width;
            distanceRepositionSize          = distanceBetweenElements * distanceRepositionOffset;
            distanceRepositionSize         *= FindObjectOfType<Canvas>().scaleFactor;
        }

        // Lines items up at multiples of the width, e.g. 0, 300 and 600 for three items of width
        // 300.
        for (int i = 0; i < listElementsCount; i++) {
            itemsList[i].Rect.anchoredPosition = new Vector2(
                distanceBetweenElements * i, itemsList[i].Rect.anchoredPosition.y);
        }

        // Requires at least two items, since index 1 is read; after the layout above this equals
        // the item width.
        listElementsDistance     = (int)Mathf.Abs(
            itemsList[1].Rect.anchoredPosition.x - itemsList[0].Rect.anchoredPosition.x);

        OnRouletSelectLevel      = OnLevel;
        OnRouletSelectStory      = OnStory;

        // Arrow moves end within 5% of a width, e.g. 15 units for width 300.
        slideOffsetSize          = distanceBetweenElements * slideOffsetDevider;

        // isInit is still false here, so CheckPointers keeps the virtual index at the last played
        // story instead of stepping it.
        CheckPositions();
        CheckPointers();

        int levelToSelect        = ApplicationManager.playerSettings.GetIdOfLastOpenedLevelInStory(
            virtualListCurrentElement);

        itemsList[currentListElement].SelectLevel(levelToSelect);
        isInit                   = true;
    }

    /// <summary>
    /// Wrap-around neighbors: the previous of 0 with 5 elements is 4, and the next of 4 is 0.
    /// </summary>
    int GetPreviousElement(int currentElement, int elementsCount) {
        return currentElement - 1 < 0 ? elementsCount - 1 : currentElement - 1;
    }

    int GetNextElement(int currentElement, int elementsCount) {
        return currentElement + 1 > elementsCount - 1 ? 0 : currentElement + 1;
    }

    void CheckPositions() {
        for (int i = 0; i < listElementsCount; i++) {
            // Positive means the item sits left of center. Past the threshold it jumps by the
            // whole strip length, e.g. three items 300 apart move 900 to the right, so items keep
            // appearing on both sides.
            distanceReposition[i]       = centerPoint.transform.position.x - itemsList[i].transform.position.x;
            distance[i]                 = Mathf.Abs(distanceReposition[i]);

            float posX                  = itemsList[i].Rect.anchoredPosition.x;
            float posY                  = itemsList[i].Rect.anchoredPosition.y;

            if (distanceReposition[i] > distanceRepositionSize) {
                itemsList[i].Rect.anchoredPosition = new Vector2(
                    posX + listElementsCount * listElementsDistance, posY);
            }

            if (distanceReposition[i] < -distanceRepositionSize) {
                itemsList[i].Rect.anchoredPosition = new Vector2(
                    posX - listElementsCount * listElementsDistance, posY);
            }
        }

        // Ends an arrow move once its target item is within slideOffsetSize of the center.
        if (distance[customElement] <= slideOffsetSize && isCommandDragging) {
            isCommandDragging           = false;
        }

        // Picks the item nearest the center; a change marks the views for refresh on the next
        // Update.
        int currentListElementIndex     = System.Array.IndexOf<float>(distance, distance.Min());
        if (currentListElementIndex != lastListElement) {
            lastListElement = currentListElement = currentListElementIndex;
            isRefreshed     = false;
        }
    }

    void CheckPointers() {
        // Neighbors come from the old virtual index first, so the step below moves exactly one
        // story per change of the centered item.
        int virtualPreviousListElement  = GetPreviousElement(virtualListCurrentElement, virtualListItemsCount);
        int virtualNextListElement      = GetNextElement(virtualListCurrentElement, virtualListItemsCount);

        if (isInit) {
            if (direction < 0f) {
                virtualListCurrentElement   = virtualPreviousListElement;
            } else if (direction > 0f) {
                virtualListCurrentElement   = virtualNextListElement;
            }
        }

        virtualListPreviousElement          = GetPreviousElement(virtualListCurrentElement, virtualListItemsCount);
        virtualListNextElement              = GetNextElement(virtualListCurrentElement, virtualListItemsCount);

        previousListElement                 = GetPreviousElement(currentListElement, listElementsCount);
        nextListElement                     = GetNextElement(currentListElement, listElementsCount);

        // Only the three items around the center are re-initialized; each gets the same current
        // story, so only the centered block can restore a level selection.
        InitElements();
        CallOnStorySelected();

        isRefreshed = true;
    }

    void InitElements() {
        itemsList[previousListElement].Init(virtualListPreviousElement, GetCurrentStory());
        itemsList[currentListElement].Init(virtualListCurrentElement, GetCurrentStory());
        itemsList[nextListElement].Init(virtualListNextElement, GetCurrentStory());
    }

    void LerpToButton(float position) {
        // Moves deltaTime × 7 of the remaining gap each frame, about 0.12 at 60 fps, giving an
        // eased approach; the target is the negated item position so that item lands at the
        // content origin.
        float newX = Mathf.Lerp(contentPanel.anchoredPosition.x, position, Time.deltaTime * centerMagnetSpeed);
        Vector2 newPosition = new Vector2(newX, contentPanel.anchoredPosition.y);

        contentPanel.anchoredPosition = newPosition;
    }

    public int GetCurrentStory() {
        return virtualListCurrentElement;
    }

    public void SetCurrentStory(int storyId) {
        if (!isInit) return;

        StartCoroutine(rewindStory(storyId));
    }

    /// <summary>
    /// Stops fling velocity so the ScrollRect does not fight the lerp toward the next item.
    /// </summary>
    public void TurnRight() {
        direction = 1f;

        scrollRect.velocity = Vector2.zero;
        customElement = nextListElement;
        isCommandDragging = true;
    }

    public void TurnLeft() {
        direction = -1f;

        scrollRect.velocity = Vector2.zero;
        customElement = previousListElement;
        isCommandDragging = true;
    }

    public void BeginDrag() {
        lastMousePosition   = Input.mousePosition;
        isDragging = true;
    }

    public void Drag() {
        // Dragging the pointer left gives a positive x, which steps to the next story when the
        // centered item changes.
        direction           = (lastMousePosition - Input.mousePosition).normalized.x;
        lastMousePosition   = Input.mousePosition;
    }

    public void EndDrag() {
        isDragging = false;
    }

    public void CallOnStorySelected() {
        if (OnRouletSelectStory != null) {
            OnRouletSelectStory(virtualListCurrentElement);
        }
    }

    public void CallOnLevelSelected(int storyId, int levelId) {
        if (OnRouletSelectLevel != null) {
            OnRouletSelectLevel(storyId, levelId);
        }
    }

    IEnumerator rewindStory(int storyId) {
        // Clearing isInit pauses Update so snapping and refreshes don't interfere with the
        // animation.
        isInit = false;
        scrollRect.velocity = Vector2.zero;

        // E.g. going from story 5 to story 2 gives 3, moving the content three spacings right; the
        // loop runs about 1 / rewindSpeed = 0.5 seconds, wrapping items as it goes.
        int rewindTimes     = virtualListCurrentElement - storyId;

        Vector2 startPosition   = contentPanel.position;
        Vector2 endPosition     = startPosition;
        endPosition.x          += rewindTimes * listElementsDistance;

        audioSource.Play(0);
        AudioManager.StopMusic();

        float dTime = 0f;

        while (dTime < 1f) {
            contentPanel.position   = Vector2.Lerp(startPosition, endPosition, dTime);

            CheckPositions();

            dTime                  += Time.deltaTime * rewindSpeed;
            yield return null;
        }

        AudioManager.PlayMainMenuMusic();
        // Sets the story directly and zeroes direction, so the forced refresh on the next Update
        // redraws around storyId without stepping.
        virtualListCurrentElement   = storyId;
        direction                   = 0f;

        isRefreshed                 = false;

        isInit = true;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Clicks inside the left or right strip, as wide as the arrow containers, act as arrow
        // presses.
        if (eventData.position.x < leftArrowContainer.rect.width) {
            TurnLeft();
            audioSource.Play(1);
        } else if (eventData.position.x > Screen.width - rightArrowContainer.rect.width) {
            TurnRight();
            audioSource.Play(1);
        }
    }
}
