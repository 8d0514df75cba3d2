using UnityEngine;

/// <summary>
/// The working-day screen for the career tutorial: plays like InGameScreen and also owns the
/// tutorial's dialogs and step overlays.
/// </summary>
public class InGameTutorialScreen : InGameScreen
{
    private InGameTutorialRoot m_inGameTutorialRoot;

    public override void Awake()
    {
        base.Awake();

        m_nodesToDestroyOnShutdown.Add("InGameTutorialRoot");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_inGameTutorialRoot = null;
    }

    #region Properties

    public InGameTutorialRoot InGameTutorialRoot
    {
        get
        {
            // Looked up lazily and cached; searched again while none is found.
            if (m_inGameTutorialRoot == null) m_inGameTutorialRoot = (InGameTutorialRoot)FindObjectOfType(typeof(InGameTutorialRoot));
            return m_inGameTutorialRoot;
        }
    }

    #endregion
}
