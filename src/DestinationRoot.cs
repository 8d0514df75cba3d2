/*
 * Holds the scene references for a destination's interface windows and music, and picks a random
 * background track.
 */
using UnityEngine;

public class DestinationRoot : Base {
	
    public AudioClip[] m_musicTracks;
    public AudioClip m_tallyMusicTrack;
    public DestinationTopInterfaceBar m_destinationTopInterfaceBar;
    public DestinationTallyScreen m_destinationTallyScreen;
    public DestinationFailedScreen m_destinationFailedScreen;
    public NotifierWindow m_gameStartNotifierWindow;
    public NotifierWindow m_gameEndNotifierWindow;
    public InGameTutorialInfoWindow m_genericTutorialWindow;
    public InGameTutorialInfoWindow m_beachTutorialWindow;
    public InGameTutorialInfoWindow m_foodTutorialWindow;
    public InGameTutorialInfoWindow m_danceTutorialWindow;
    
    public override void OnDestroy() {
        base.OnDestroy();
        
        // Releases the inspector references when the object is destroyed.
        m_musicTracks = null;
        m_destinationTopInterfaceBar = null; 
        m_destinationTallyScreen = null;
        m_gameStartNotifierWindow = null;
        m_gameEndNotifierWindow = null;
        m_genericTutorialWindow = null;
    }
    
    public AudioClip GetMusicTrack() {
        if (m_musicTracks == null || m_musicTracks.Length <= 0) {
            return null;
        }
        // The int overload of Random.Range excludes its upper bound, so three tracks yield an
        // index of 0, 1 or 2.
        return m_musicTracks[ Random.Range(0, m_musicTracks.Length) ];
    }
}
