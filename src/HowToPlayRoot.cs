using UnityEngine;
using System;

/// <summary>
/// Implements the HowToPlay Root
/// </summary>
public class HowToPlayRoot : Base
{
    public AudioClip[] m_musicTracks;
    public YesNoDialog m_playTutorialYesNoDialog;

    /// <summary>
    /// See MonoBehaviour.OnDestroy()
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
    
        // Clean up
        m_musicTracks = null;
        m_playTutorialYesNoDialog = null;
    }

    /// <summary>
    /// Gets the music track to use for this screen if one exsits
    /// </summary>
    /// <returns></returns>
    public AudioClip GetMusicTrack()
    {
        // A null or empty track list means no music change for this screen.
        if (m_musicTracks == null || m_musicTracks.Length <= 0)
        {
            return null;
        }

        // The integer overload of Random.Range excludes the maximum, so every index from 0 to
        // Length-1 can be picked.
        return m_musicTracks[UnityEngine.Random.Range(0, m_musicTracks.Length)];
    }
}
