using UnityEngine;

/// <summary>
/// The in-game tutorial group.
/// </summary>
public class InGameTutorialGroup : Base
{
    public InGameTutorialInfoWindow[] m_infoWindows = null;
    public PackedSprite[] m_arrows;
    public UIButton[] m_buttons;
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Arrows start hidden; other code turns them on when the step is active.
        foreach (PackedSprite arrow in m_arrows)
        {
            arrow.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        m_infoWindows = null;
        m_arrows = null;
    }
}
