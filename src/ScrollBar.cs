/*
 * Drags a child ScrollBarButton along a vertical or horizontal track and reports its place as a
 * fraction through OnScroll. Initialize must run first. It derives the track ends from the bar's
 * and button's renderer bounds via SetYBounds or SetXBounds, which store the ends and the track
 * length and park the button at the start. Update then follows a held left mouse button that began
 * on the bar, and SetPositionForPercentage moves the button from code; both clamp to the track and
 * raise OnScroll. Optional notch markers are cloned once in Awake and laid out by InitNotches.
 */
using UnityEngine;

public class ScrollBar : MonoBehaviour
{
    public delegate void OnScroll_EventHandler( ScrollBar sender, ScrollBarButton button, float scrollPercentage );
    public event OnScroll_EventHandler OnScroll;
    //--
    public enum ScrollDirection{ Vertical, Horizontal }
    public ScrollDirection m_ScrollDirection = ScrollDirection.Vertical;
    private ScrollBarButton m_ScrollBarButton;
    private Transform m_LocalTransform;
    //--
    private float m_scrollHeight;
    /// <summary>
    /// Used only to log a message if dragging starts before Initialize.
    /// </summary>
    private bool m_InitCalled;
    /// <summary>
    /// Stays true while the button is held, even after the mouse leaves the bar.
    /// </summary>
    private bool m_Dragging;
    //--
    public MeshRenderer m_NotchPrefab;
    public int m_MaxNotches;
    private MeshRenderer[] m_Notches;
    private float m_PegGap;
    //--
    private float m_Top, m_Bottom;
    private float m_Left, m_Right;
    //--
    private void Awake()
	{
        m_LocalTransform = this.transform;
        m_ScrollBarButton = GetComponentInChildren<ScrollBarButton>();
        //notches
        if ( m_MaxNotches > 0 && m_NotchPrefab != null )
        {
            // All notches are cloned up front and kept inactive; InitNotches shows only as many as
            // it needs.
            m_Notches = new MeshRenderer[m_MaxNotches];
            for ( int i = 0; i < m_MaxNotches; i++ )
            {
                m_Notches[ i ] = (MeshRenderer) GameObject.Instantiate(m_NotchPrefab);
                m_Notches[i].gameObject.SetActiveRecursively(false);
            }
        }
	}
    private void OnDisable()
    {
        if (m_Notches != null && m_Notches.Length > 0)
        {
            for (int i = 0; i < m_Notches.Length; i++ )
            {
                if ( m_Notches[ i ] != null )
                    m_Notches[ i ].gameObject.SetActiveRecursively(false);
            }
        }
        // A disabled bar drops any drag in progress.
        m_Dragging = false;
    }
    public void Initialize()
    {
        m_InitCalled = true;
        switch ( m_ScrollDirection )
        {
            case ScrollDirection.Vertical:
                // Track ends are inset by 0.6 of the button's size. For example, a bar from y -2
                // to 2 with a 0.5-high button gives a top of 1.7, a bottom of -1.7 and a track of
                // 3.4.
                SetYBounds( this.renderer.bounds.max.y - m_ScrollBarButton.renderer.bounds.size.y * .6f, this.renderer.bounds.min.y + m_ScrollBarButton.renderer.bounds.size.y * .6f );
                break;
            case ScrollDirection.Horizontal:
                SetXBounds( this.renderer.bounds.min.x + m_ScrollBarButton.renderer.bounds.size.x * .6f, this.renderer.bounds.max.x - m_ScrollBarButton.renderer.bounds.size.x * .6f );
                break;
        }
        m_Dragging = false;
    }
    public void InitNotches( int totalNotches )
    {
        switch ( m_ScrollDirection )
        {
            case ScrollDirection.Vertical:

                break;
            case ScrollDirection.Horizontal:
                float width = this.renderer.bounds.size.x;
                // Vertical bars get no notches. For example, a width of 4 with 8 notches gives a
                // gap of 0.5, starting one button width right of m_Left. totalNotches must not
                // exceed the notches made in Awake, and Initialize must already have set m_Left.
                m_PegGap = width / totalNotches;
                Vector3 location = this.renderer.bounds.min;
                // Nudged toward negative z, the side treated as in front elsewhere here.
                location.z -= .01f;
                location.x = m_Left + m_ScrollBarButton.renderer.bounds.size.x;
                location.y = this.transform.position.y;
                for ( int i = 0; i < totalNotches; i++ )
                {
                    m_Notches[ i ].gameObject.SetActiveRecursively(true);
                    m_Notches[ i ].transform.position = location;
                    location.x += m_PegGap;
                }
                break;

        }
    }
    private void Update()
	{
        if ( Input.GetMouseButton( 0 ) ) 
        {
            // A drag starts only on a press over the bar's bounds. Once started, it continues
            // outside them until release.
            if ( m_Dragging || IsMouseInBounds() ) 
            {
                m_Dragging = true;
                PositionToMouse();
                if ( !m_InitCalled ) 
                {
                    Debug.Log( "intiailize must be called first" );
                }

            }
        }
        else
        {
            m_Dragging = false;
        }
	}
    public bool IsMouseInBounds()
    {
        // Tests against the bar's axis-aligned bounds using the first camera in Camera.allCameras.
        Ray r = Camera.allCameras[ 0 ].ScreenPointToRay( Input.mousePosition );
        Bounds b = renderer.bounds;
        return b.IntersectRay( r );
    }
    private void PositionToMouse() 
    {
        if ( m_LocalTransform != null )
        {
            Vector3 newLocation = m_ScrollBarButton.m_LocalTransform.position;
            // Keeps the bar's screen depth and swaps in the mouse x and y, so converting back
            // gives a world point at the bar's depth.
            Vector3 loc = Camera.allCameras[ 0 ].WorldToScreenPoint( m_LocalTransform.position );
            loc.x = Input.mousePosition.x;
            loc.y = Input.mousePosition.y;
            loc = Camera.allCameras[ 0 ].ScreenToWorldPoint( loc );
            switch ( m_ScrollDirection )
            {
                case ScrollDirection.Vertical:
                    newLocation.y = loc.y;
                    if ( newLocation.y > m_Top )
                    {
                        newLocation.y = m_Top;
                    }
                    else if ( newLocation.y < m_Bottom )
                    {
                        newLocation.y = m_Bottom;
                    }
                    m_ScrollBarButton.m_LocalTransform.position = newLocation;
                    if ( OnScroll != null )
                    {
                        // Measured down from the top. With a top of 1.7 and a track of 3.4, a
                        // button at y 0 reports 0.5, and the bottom reports 1.
                        float offset = m_Top - newLocation.y;
                        OnScroll( this, m_ScrollBarButton, offset / m_scrollHeight );
                    }
                    break;
                case ScrollDirection.Horizontal:
                    newLocation.x = loc.x;
                    if ( newLocation.x < m_Left )
                    {
                        newLocation.x = m_Left;
                    }
                    else if ( newLocation.x > m_Right )
                    {
                        newLocation.x = m_Right;
                    }
                    m_ScrollBarButton.m_LocalTransform.position = newLocation;
                    if ( OnScroll != null )
                    {
                        // Measured from the left, so the left end reports 0 and the right end
                        // reports 1.
                        float offset = newLocation.x - m_Left;
                        OnScroll( this, m_ScrollBarButton, offset / m_scrollHeight );
                    }
                    break;
            }
        }
    }
    public void SetPositionForCount( float amount, float max )
    {
        // For example, an amount of 3 with a max of 12 places the button a quarter of the way
        // along.
        SetPositionForPercentage( amount / max);
    }
    public void SetPositionForPercentage( float percentage )
    { 
        if ( m_LocalTransform != null )
        {
            // The small offset moves the computed position toward the far end before clamping.
            const float fudge = .001f;
            Vector3 newLocation = m_ScrollBarButton.m_LocalTransform.position;
            switch ( m_ScrollDirection )
            {
                case ScrollDirection.Vertical:
                    // Measured down from the top, as the reported percentage and a drag are.
                    newLocation.y = m_Top - ( m_scrollHeight * percentage ) - fudge;
                    if ( newLocation.y > m_Top )
                    {
                        newLocation.y = m_Top;
                    }
                    else if ( newLocation.y < m_Bottom )
                    {
                        newLocation.y = m_Bottom;
                    }
                    m_ScrollBarButton.m_LocalTransform.position = newLocation;
                    // Setting the position from code raises OnScroll as a drag does, so handlers
                    // also run for programmatic moves.
                    if ( OnScroll != null )
                    {
                        float offset = m_Top - newLocation.y;
                        OnScroll( this, m_ScrollBarButton, offset / m_scrollHeight );
                    }
                    break;
                case ScrollDirection.Horizontal:
                    // For example, a left end of -1.7, a track of 3.4 and a percentage of 0.25
                    // give -1.7 + 0.85 + 0.001 = -0.849.
                    newLocation.x = m_Left + ( m_scrollHeight * percentage ) + fudge;
                    if ( newLocation.x < m_Left )
                    {
                        newLocation.x = m_Left;
                    }
                    else if ( newLocation.x > m_Right )
                    {
                        newLocation.x = m_Right;
                    }
                    m_ScrollBarButton.m_LocalTransform.position = newLocation;
                    if ( OnScroll != null )
                    {
                        float offset = newLocation.x - m_Left;
                        OnScroll( this, m_ScrollBarButton, offset / m_scrollHeight );
                    }
                    break;
            }
        }
    }
    
    /// <summary>
    /// Sets the vertical track ends, parks the button at the top and stores the length. top must be
    /// above bottom for the length to be positive.
    /// </summary>
    public void SetYBounds( float top, float bottom ) 
    {
        m_Top = top;
        m_Bottom = bottom;

        Vector3 newLocation = m_ScrollBarButton.m_LocalTransform.position;
        newLocation.y = top;
        m_ScrollBarButton.m_LocalTransform.position = newLocation;
        
        //determine height
        m_scrollHeight = m_Top - m_Bottom;        
    }
    /// <summary>
    /// Sets the horizontal ends and parks the button at the left. The length goes into
    /// m_scrollHeight, the same field the vertical case uses.
    /// </summary>
    public void SetXBounds( float left, float right)
    { 
        m_Left = left;
        m_Right = right;

        Vector3 newLocation = m_ScrollBarButton.m_LocalTransform.position;
        newLocation.x = m_Left;
        m_ScrollBarButton.m_LocalTransform.position = newLocation;
        //determine width
        m_scrollHeight = m_Right - m_Left;

    }
    /// <summary>
    /// Returns the button to the start of the track without raising OnScroll.
    /// </summary>
    public void ResetScrollButton()
    {
        switch ( m_ScrollDirection )
        { 
            case ScrollDirection.Vertical:
                Vector3 newLocation = m_ScrollBarButton.m_LocalTransform.position;
                newLocation.y = m_Top;
                m_ScrollBarButton.m_LocalTransform.position = newLocation;
            break;
            case ScrollDirection.Horizontal:
                newLocation = m_ScrollBarButton.m_LocalTransform.position;
                newLocation.x = m_Left;
                m_ScrollBarButton.m_LocalTransform.position = newLocation;
                break;
        }
    }
}
