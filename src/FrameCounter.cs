/*
 * Shows a frames-per-second label: Update counts frames for each elapsed second, and OnGUI draws
 * the last published count.
 */
using UnityEngine;
 
public class FrameCounter : MonoBehaviour
{
  private int m_FrameCount;
  private float m_ElapsedTimeInMilliseconds;
  private int m_FramesPerSecond;

  void Start()
  {
  }

  void Update()
  {
    m_ElapsedTimeInMilliseconds+=Time.deltaTime * 1000f;
    m_FrameCount++;
    if (m_ElapsedTimeInMilliseconds >= 1000)
    {
      // Subtracting instead of zeroing carries leftover milliseconds into the next second.
      m_ElapsedTimeInMilliseconds-= 1000;
      m_FramesPerSecond = m_FrameCount;
      m_FrameCount = 0;
    }
  }

  void OnGUI()
  {
    GUI.Label(new Rect(20,20,50,50), new GUIContent("FPS: "+m_FramesPerSecond));
  }
}
