/*
 * Relays pointer press and release on this object to the OnDown and OnUp actions, which start as
 * empty delegates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class EventButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    
    public Action OnDown = delegate {};
    public Action OnUp = delegate {};
    
    public void OnPointerDown(PointerEventData eventData)
    {
        OnDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnUp();
    }
}
