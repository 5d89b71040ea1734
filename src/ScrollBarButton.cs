/*
 * Caches its own transform for ScrollBar, which moves the button through it.
 */
using UnityEngine;

public class ScrollBarButton : MonoBehaviour
{
    [HideInInspector]
    public Transform m_LocalTransform;
    //--
    void Awake()
    {
        m_LocalTransform = this.transform;
    }
}
