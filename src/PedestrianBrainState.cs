using UnityEngine;

/// <summary>
/// Base class for pedestrian brain states
/// </summary>
public abstract class PedestrianBrainState : BrainState
{

    protected Pedestrian m_pedestrian;

    /// <summary>
    /// The brain controller's character must be a Pedestrian, or the cast throws.
    /// </summary>
    public PedestrianBrainState( string name, BrainController brainController ) : base( name, brainController ) {
        // Save off the pedestrian character type.
        m_pedestrian = (Pedestrian)brainController.Character;
    }

    ~PedestrianBrainState() {
        m_pedestrian = null;
    }
} // public class PedestrianBrainState
