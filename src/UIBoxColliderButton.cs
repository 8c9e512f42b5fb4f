/*
 * Lets an object with a collider act as a button. Each frame, every touch that began is cast as a
 * ray from the main camera, and OnClick fires when the nearest hit belongs to this object. While
 * any popup is open, touches are ignored. ProcessMouse applies the same test to a left mouse
 * press.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

//This script allows an object with a BoxCollider component to act as a button with the OnClick event
public class UIBoxColliderButton : MonoBehaviour {

	public UnityEvent OnClick;

	void Update()
	{
        ProcessTouch();
    }

    void ProcessMouse()
	{
        if (Input.GetMouseButtonDown(0))
        {
            if (BasePopupList.PopupCount > 0)
            {
                return;
            }

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
						
			// Raycast reports only the nearest collider, so another collider in front of this
			// object blocks the click.
			if (Physics.Raycast(ray, out hit))
			{
				if( hit.collider.gameObject == gameObject )
				{
					OnClick.Invoke();
				}
			}
		}
	}

    void ProcessTouch()
    {
        if (Input.touchCount == 0 || BasePopupList.PopupCount > 0)
        {
            return;
        }

        // Each began touch is tested separately, so two fingers landing on the object in one frame
        // invoke OnClick twice.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        OnClick.Invoke();
                    }
                }
            }
        }
    }

}
