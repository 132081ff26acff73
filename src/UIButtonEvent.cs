/*
 * Tracks whether a UI element is held, using EventSystem pointer callbacks. Pressed turns on at
 * pointer down and also at pointer enter, and turns off at up or exit. OnPress fires only on
 * pointer down.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButtonEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    public bool Pressed;
    public Action OnPress;

    public void OnPointerDown(PointerEventData eventData)
    {
        this.Pressed = true;
        if (OnPress != null)
        {
            OnPress();
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.Pressed = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        this.Pressed = false;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        this.Pressed = false;
    }

    public void Update() {
    }
}
