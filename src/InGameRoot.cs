/*
 * Holds one game session's scene references so screens can reach them through one object: music
 * tracks, tally and failed screens, the top interface bar, six micro-games, notifier windows and a
 * floating money text prefab. OnDestroy drops these references, and GetMusicTrack picks one track
 * at random.
 */
using UnityEngine;

// The InGameRoot is the root for the prefab that contains the InGameScreen.
// Register any global references here that are loaded for a game session.
public class InGameRoot : Base
{
    public AudioClip[] m_musicTracks;
    
    public AudioClip m_tallyMusicTrack;

    public InGameTopInterfaceBar m_inGameTopInterfaceBar;

    public InGameTallyScreen m_inGameTallyScreen;
    public InGameFlightDestinationTallyScreen m_inGameFlightDestinationTallyScreen;

    public InGameFailedScreen m_inGameFailedScreen;

    public MicroGameFlight m_microGameFlight;
    public MicroGameFlightMeal m_microGameFlightMeal;
    public MicroGameDate m_microGameDate;
    public MicroGamePassport m_microGamePassport;
    public MicroGameHotel m_microGameHotel;
    public MicroGameActivities m_microGameActivities;
    
    public NotifierWindow m_gameStartNotifierWindow;
    public NotifierWindow m_gameEndNotifierWindow;
    
    public GameObject m_floatingMoneyTextPrefab;
    
    // Use this for destruction
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        m_musicTracks = null;
        m_inGameTopInterfaceBar = null;
        
        m_inGameTallyScreen = null;
        m_inGameFlightDestinationTallyScreen = null;
        
        m_microGameFlight = null;
        m_microGameFlightMeal = null;
        m_microGameDate = null;
        m_microGamePassport = null;
        m_microGameHotel = null;
        m_microGameActivities = null;
        
        m_gameStartNotifierWindow = null;
        m_gameEndNotifierWindow = null;
        
        m_floatingMoneyTextPrefab = null;
    }

    public AudioClip GetMusicTrack()
    {
        // Returns null when no tracks are assigned, and InGameScreen then leaves the music
        // unchanged.
        if (m_musicTracks == null || m_musicTracks.Length <= 0) return null;
        
        // The integer overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length-1 can be picked; three tracks give 0, 1 or 2.
        return m_musicTracks[Random.Range(0, m_musicTracks.Length)];
    }
}
