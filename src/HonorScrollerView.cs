/*
 * Forwards pointer down and up events on the scroller to optional callbacks. HonorView uses them
 * to stop and later restart its automatic scroll back. With no callback set, the event is ignored.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
public class HonorScrollerView : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{

    public Action pointerUpAction;
    public Action pointerDownAction;

    void Start () {
		
	}
	
	
	void Update () {
		
	}

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pointerUpAction != null )
        {
            pointerUpAction();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (pointerDownAction != null)
        {
            pointerDownAction();
        }
    }
}
