/*
 * Base for scroll lists that snap a chosen item to a center marker. Derived classes expose items
 * through GetSelectItem and react in ChangeSelectItem. Every frame, CheckSelectItem finds the
 * active item nearest this object's own position along the scroll axis and reports it when it
 * differs from selectItem. When a drag ends, or when OnSelectLeft or OnSelectRight steps
 * selectIndex, the ScrollAlign coroutine eases contentsParent until the item sits on
 * contentsCenter. Only one alignment runs at a time, tracked in moveCenterCo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIScrollViewBase : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    protected enum scrollDir
    {
        horizontal, vertical
    }

    [SerializeField]
    protected GameObject contentsParent;      // 스크롤될 캐릭터들의 부모 노드
    [SerializeField]
    protected GameObject contentsCenter;      // 보여지는 슬롯 중에 가운데를 정렬하기 위한 슬롯

    [SerializeField]
    protected GameObject item;                // 캐릭터의 Image 슬롯
    protected int totalItemCount;             // 보여줄 캐릭터 수

    /// <summary>
    /// -1 means nothing is chosen yet. This base only changes selectIndex in OnSelectLeft and
    /// OnSelectRight.
    /// </summary>
    protected int selectIndex = -1;
    /// <summary>
    /// This base never assigns selectItem except to clear it in OnEnable. Unless an override stores
    /// the new item here, CheckSelectItem calls ChangeSelectItem again every frame.
    /// </summary>
    protected GameObject selectItem;          // 선택된 캐릭터 아이템

    bool drag;                                // 드래그 상태

    Vector3 moveCenter;
    Coroutine moveCenterCo;
    bool moving;                              // 가운데 정렬 중인지

    scrollDir scrollType;

    /// <summary>
    /// The axis is read only once. If neither flag is set, scrollType keeps horizontal, the enum
    /// default. If both are set, horizontal wins because it is checked first.
    /// </summary>
    protected void Start()
    {
        if (this.GetComponent<ScrollRect>().horizontal)
        {
            scrollType = scrollDir.horizontal;
        }
        else if (this.GetComponent<ScrollRect>().vertical)
        {
            scrollType = scrollDir.vertical;
        }
    }

    protected void Update()
    {
        // 항상 체크
        // 가까울경우 멈출 수 있도록
        // 멈추면 가운데로 정렬
        CheckSelectItem();
    }

    public void OnEnable()
    {
        moveCenter = contentsParent.transform.localPosition;
        selectItem = null;
    }

    /// <summary>
    /// Stops any running alignment so it does not pull against the drag.
    /// </summary>
    public void OnBeginDrag(PointerEventData data)
    {
        drag = true;
        moving = false;

        if (moveCenterCo != null)
            StopCoroutine(moveCenterCo);
    }

    public void OnEndDrag(PointerEventData data)
    {
        drag = false;

        if (selectItem != null)
        {
            float checkDist = 0f;
            if (scrollType == scrollDir.horizontal)
            {
                checkDist = contentsCenter.transform.position.x - selectItem.transform.position.x;
            }
            else if (scrollType == scrollDir.vertical)
            {
                checkDist = contentsCenter.transform.position.y - selectItem.transform.position.y;
            }
            // Offsets within 0.1 world units count as already centred, so no coroutine starts.
            if (Mathf.Abs(checkDist) > 0.1f)
            {
                if (moveCenterCo != null)
                {
                    StopCoroutine(moveCenterCo);
                }
                moveCenterCo = StartCoroutine(ScrollAlign( checkDist ));
            }
        }
    }

    /// <summary>
    /// move is the world offset from the item to the center, and the target is the content's
    /// current position plus that offset. Each step covers 10% of the remaining gap, so a 10-unit
    /// gap drops below 0.1 after about 44 steps. The time counter caps the loop at about 60 steps.
    /// </summary>
    IEnumerator ScrollAlign(float move)
    {
        Vector3 pos = contentsParent.transform.position;

        float targetValue = 0f;
        if (scrollType == scrollDir.horizontal)
        {
            targetValue = pos.x + move;
        }
        else if (scrollType == scrollDir.vertical)
        {
            targetValue = pos.y + move;
        }

        float time = 0f;

        moving = true;
        while (true)
        {
            // With no selected item the content stays put, but time still advances toward the cap.
            if (selectItem != null)
            {
                if (scrollType == scrollDir.horizontal)
                {
                    pos.x = Mathf.Lerp(contentsParent.transform.position.x, targetValue, 0.1f);
                    if (Mathf.Abs(contentsParent.transform.position.x - targetValue) < 0.1f)
                        yield break;
                }
                else if (scrollType == scrollDir.vertical)
                {
                    pos.y = Mathf.Lerp(contentsParent.transform.position.y, targetValue, 0.1f);
                    if (Mathf.Abs(contentsParent.transform.position.y - targetValue) < 0.1f)
                        yield break;
                }

                contentsParent.transform.position = pos;
            }
            time += 0.016666f;
            if (time > 1f)
                break;

            yield return new WaitForSeconds(0.016666f);
        }

        moving = false;
    }

    protected virtual GameObject GetSelectItem(int index)
    {
        return null;
    }

    protected virtual void ChangeSelectItem(int index)
    {
    }

    public void CheckSelectItem()
    {
        // leftPos is this view's own position on the scroll axis, and it acts as the snap point
        // for picking items.
        float leftPos = 0f;
        if (scrollType == scrollDir.horizontal)
        {
            leftPos = this.gameObject.transform.position.x;
        }
        else if (scrollType == scrollDir.vertical)
        {
            leftPos = this.gameObject.transform.position.y;
        }
        // Starting at 100 means items farther than 100 units are never picked. If none are nearer,
        // nothing changes.
        float dist = 100f;
        int checkIndex = -1;
        for (int i = 0; i < totalItemCount; i++)
        {
            GameObject checkItem = GetSelectItem(i);
            if (checkItem == null)
                continue;

            if (checkItem.activeSelf == false)
                continue;

            float distCheck = 0f;
            if (scrollType == scrollDir.horizontal)
            {
                distCheck = Mathf.Abs(leftPos - checkItem.transform.position.x);
            }
            else if (scrollType == scrollDir.vertical)
            {
                distCheck = Mathf.Abs(leftPos - checkItem.transform.position.y);
            }
            if (distCheck < dist)
            {
                checkIndex = i;
                dist = distCheck;
            }
        }
        if (checkIndex < 0)
            return;

        if (GetSelectItem(checkIndex) != selectItem)
        {
            ChangeSelectItem(checkIndex);
        }
    }

    /// <summary>
    /// Moves only when GetSelectItem returns an item for the neighbouring index, and always aligns
    /// on x whatever scrollType is. OnSelectRight works the same way in the other direction.
    /// </summary>
    public void OnSelectLeft()
    {
        GameObject selectObj = GetSelectItem(selectIndex - 1);
        if (selectObj != null)
        {
            selectIndex--;
            float checkDist = contentsCenter.transform.position.x - selectObj.transform.position.x;
            if (Mathf.Abs(checkDist) > 0.1f)
            {
                if (moveCenterCo != null)
                {
                    StopCoroutine(moveCenterCo);
                }
                moveCenterCo = StartCoroutine(ScrollAlign(checkDist));
            }
        }
    }

    public void OnSelectRight()
    {
        GameObject selectObj = GetSelectItem(selectIndex + 1);
        if (selectObj != null)
        {
            selectIndex++;
            float checkDist = contentsCenter.transform.position.x - selectObj.transform.position.x;
            if (Mathf.Abs(checkDist) > 0.1f)
            {
                if (moveCenterCo != null)
                {
                    StopCoroutine(moveCenterCo);
                }
                moveCenterCo = StartCoroutine(ScrollAlign(checkDist));
            }
        }
    }

    public void OnSelectUpper()
    {

    }

    public void OnSelectLower()
    {

    }
}
