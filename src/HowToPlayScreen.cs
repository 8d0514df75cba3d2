using UnityEngine;

/// <summary>
/// Implements the HowToPlay Screen
/// </summary>
public class HowToPlayScreen : Screen
{
    private HowToPlayRoot m_howToPlayRoot;

    /// <summary>
    /// See MonoBehaviour.Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        
        // Find a music track to play if there is one
        AudioClip track = null;

        // The track only changes when a track is found; otherwise whatever music is already
        // playing continues.
        if (track == null && this.HowToPlayRoot != null)
        {
            track = this.HowToPlayRoot.GetMusicTrack();
        }

        if (track != null)
        {
            AudioManager.Instance.ChangeMusicTrack(track, true);
        }
        
        // Objects to destroy and/or pause when we shut the screen down
        m_nodesToDestroyOnShutdown.Add("HowToPlayRoot");
        m_nodesToDestroyOnShutdown.Add("TrophyRoot");
        m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
        m_nodesToDestroyOnShutdown.Add("InterfaceManager");
        m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
        m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
    }

    /// <summary>
    /// See MonoBehaviour.OnDestroy()
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
    
        // Clean up
        m_howToPlayRoot = null;
    }

    /// <summary>
    /// See MonoBehaviour.Start()
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Shuts down this screen.
    /// </summary>
    public override void Shutdown()
    {
        base.Shutdown();
    }

    /// <summary>
    /// See MonoBehaviour.Update()
    /// </summary>
    public void Update()
    {
    }

    public HowToPlayRoot HowToPlayRoot
    {
        get
        {
            // Looked up lazily with FindObjectOfType and cached; if no root exists, this stays
            // null and each access searches again.
            if (m_howToPlayRoot == null)
            {
                m_howToPlayRoot = FindObjectOfType(typeof(HowToPlayRoot)) as HowToPlayRoot;
            }

            return m_howToPlayRoot;
        }
    }
}
