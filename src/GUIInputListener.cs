/*
 * Forwards left mouse presses and releases to the GUIElement under the cursor by sending it
 * OnMouseDown or OnMouseUp. The element is found through the GUILayer hit test of the first camera
 * in Camera.allCameras.
 */
using System;

using UnityEngine;
 
public class GUIInputListener : MonoBehaviour {

void Start ()
{
}

void Update ()
{
	if (Input.GetMouseButtonDown(0))
	{
        GUIElement element = FindGUIElement(Camera.allCameras[0], Input.mousePosition);
        if (element)
        {
            element.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
	}
	else if (Input.GetMouseButtonUp(0))
	{
        GUIElement element = FindGUIElement(Camera.allCameras[0], Input.mousePosition);
        if (element)
        {
            element.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        }
	}
}

GUIElement FindGUIElement(Camera camera, Vector3 mousePosition)
{
        Rect cameraRect = camera.pixelRect;
 
        // Returns null when the point lies outside this camera's pixel rectangle or the camera has
        // no GUILayer, and the caller then sends nothing.
        if (!cameraRect.Contains(mousePosition))
            return null;
 
        GUILayer gui = (GUILayer)camera.GetComponent(typeof(GUILayer));
        if (!gui)
            return null;
 
        return gui.HitTest(mousePosition);
}



}
