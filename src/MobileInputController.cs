/*
 * A floating joystick: a press moves the background under the touch, and dragging places the knob
 * from the normalized offset. Release snaps both back and passes a knob offset to the registered
 * callback. Start measures controllerSize, the world half-extent used for normalizing, so it must
 * run before any input. Update publishes the point as Horizontal and Vertical and moves the
 * background by any overshoot. Every pointer handler returns early while the pad is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AspectRatioFitter))]                   //CurvedUI를 사용하기에 화면 비율을 조절하는것이 중요
public class MobileInputController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform Background;                            //조이스틱 백그라운드
    public RectTransform Knob;                                  //조이스틱 핸들

    [Header("Input Values")]                                    //플레이어 컨트롤을 위한 값
    public float Horizontal;
    public float Vertical;

    Vector3 startBackPosition;
    public float offset;

    #region private
    private Vector2 PointPosition;                              //핸들 포지션
    private Vector2 InitPos;                                    //패드의 원 포지션

    Vector2 controllerSize;

    Vector3 over;
    Vector3 moveOver;
    bool useJoypad = false;
    bool pressed = false;

    Action<Vector3> finishDrag;
    #endregion
    #region Unity Funtion
    public void Start()                                         //비율 조절과 초기값 설정
    {
        InitPos = Background.position;

        // halfSize is half the background size, scaled by the screen height relative to 1080. Adding
        // it to the background's screen point and converting back gives the world offset to its
        // corner.
        Vector3 halfSize = new Vector3(Background.rect.size.x * 0.5f * (Screen.height / 1080f), Background.rect.size.y * 0.5f * (Screen.height / 1080f), 0f);
        Vector3 backScreenPos = MonoBehaviourSingleton<UIManager>.instance.GetWorldToScreenPosition(Background.transform.position);

        controllerSize = MonoBehaviourSingleton<UIManager>.instance.GetScreenToWorldPosition(backScreenPos + halfSize) - Background.transform.position;
        controllerSize *= Background.localScale.x;   //부모의 크기가 아니면 x값을 사용

        Debug.Log("Controller Size " + controllerSize);

    }

    public void SetEnablePad(bool enable)
    {
        useJoypad = enable;

        if (enable)
        {
            Background.gameObject.SetActive(true);
            Knob.gameObject.SetActive(true);
        }
        else
        {
            Background.gameObject.SetActive(false);
            Knob.gameObject.SetActive(false);
        }
    }

    public void SetFinishDragEvent(Action<Vector3> finish)
    {
        finishDrag = finish;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }
    public void OnDrag(PointerEventData eventData)              //드래그시 핸들 이동 처리
    {

        if (!useJoypad)
            return;

        var dragPos = MonoBehaviourSingleton<UIManager>.instance.GetScreenToWorldPosition(eventData.position);
        Vector2 pos = dragPos - startBackPosition;

        // Each axis is divided by its own extent. For example, extent (2, 1) and drag (1, 1) give
        // (0.5, 1), whose length is above 1, so the next step normalizes it to about (0.45, 0.89).
        PointPosition = new Vector2(pos.x / controllerSize.x, pos.y / controllerSize.y);

        // over keeps only the part of the drag beyond the extent's length, so the background
        // trails a finger that passes its edge.
        if (pos.magnitude > controllerSize.magnitude)
        {
            over = (pos - pos.normalized * controllerSize.magnitude);

        }
        else
            over = Vector3.zero;

        PointPosition = PointPosition.magnitude > 1 ? PointPosition.normalized : PointPosition;

        Vector3 knobOffset = new Vector2(PointPosition.x * ((Background.rect.size.x - Knob.rect.size.x) / 2) * offset + Background.position.x, PointPosition.y * ((Background.rect.size.y - Knob.rect.size.y) / 2) * offset + Background.position.y);

        // The knob offset stays within 80% of the extent on each axis.
        knobOffset = PointPosition * (controllerSize * 0.8f);
        Knob.position = Background.position + knobOffset;
    }
    public void OnEndDrag(PointerEventData eventData)           //드래그 끝나면 원점 이동하고 핸들 원위치 컨트롤도 원심복귀
    {
        // A release sends both end-drag and pointer-up here; only the first one of a press counts.
        if (!useJoypad || !pressed)
            return;
        pressed = false;

        // The direction is captured before the reset below moves the knob back to the background.
        var dir = Knob.GetComponent<RectTransform>().position - Background.position;

        PointPosition = new Vector2(0, 0);
        Background.position = InitPos;
        Knob.transform.position = Background.position;
        over = Vector3.zero;

        if (finishDrag != null)
        {
            finishDrag(dir);
        }
    }
    public void OnPointerDown(PointerEventData eventData)       //원시점 현재 마우스 위치로 이동
    {
        if (!useJoypad)
            return;

        var pos = MonoBehaviourSingleton<UIManager>.instance.GetScreenToWorldPosition(eventData.position);
        pos.z = Background.position.z;
        Background.position = pos;
        pressed = true;
        // Anchoring here makes later drag offsets relative to the press point, and the immediate
        // OnDrag places the knob under the touch.
        startBackPosition = Background.transform.position;

        OnDrag(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!useJoypad)
            return;

        OnEndDrag(eventData);
    }
    void Update()                                               //핸들 위치를 값으로 받아서 적용
    {
        Horizontal = PointPosition.x;
        Vertical = PointPosition.y;

        Background.transform.position += over;
        // The overshoot is applied once; the next drag measures it again.
        over = Vector3.zero;
        // Re-anchoring after each shift keeps the next drag measured from the moved background.
        startBackPosition = Background.transform.position;
    }
    #endregion

    public Vector3 Coordinate()
    {
        // Point (1, 0) with extent (2, 1) returns (5, 0, 0).
        return PointPosition * (controllerSize * 2.5f);
    }
}
