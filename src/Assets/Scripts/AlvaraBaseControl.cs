/*
 * Base class for touch handlers. It turns pointer down, drag and up events into virtual Touch_Drag
 * and Touch_Click calls for subclasses to override.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AlvaraBaseControl : MonoBehaviour {
	
	private Camera mCamera;
    public Camera MainCamera
	{
		get
		{
			// Caches Camera.main and fetches it again whenever the cache is null.
			if (mCamera == null)
			{
                mCamera = Camera.main;
			}
			return mCamera;
		}
    }
    private Vector2 touchDownPosition;
    public bool hasDrag;

    public virtual void Touch_Down_Bind(BaseEventData eventData)
    {
        touchDownPosition = ((PointerEventData)eventData).position;
    }

    public virtual void Touch_Drag_Bind(BaseEventData eventData)
    {
        Touch_Drag(eventData);
        hasDrag = true;
    }

    public virtual void Touch_Up_Bind(BaseEventData eventData)
    {
        // Half a centimetre in pixels: at 326 dpi, 326 / 2.54 / 2 = 64.2, rounded up to 65. A
        // release outside that square around the press returns with no click and leaves hasDrag
        // set.
        int halfCm = (int)Math.Ceiling(Screen.dpi / 2.54f / 2);
        if (((PointerEventData)eventData).position.x < touchDownPosition.x - halfCm || ((PointerEventData)eventData).position.x > touchDownPosition.x + halfCm) { return; }
        if (((PointerEventData)eventData).position.y < touchDownPosition.y - halfCm || ((PointerEventData)eventData).position.y > touchDownPosition.y + halfCm) { return; }
        Touch_Click(eventData);
        hasDrag = false;
    }


	public virtual void Touch_Drag(BaseEventData eventData){
	}

	public virtual void Touch_Click(BaseEventData eventData){
	}

}
