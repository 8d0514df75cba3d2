using UnityEngine;

/// <summary>
/// Steps the brain states of one Character and hands mouse presses and releases on the character to
/// its current brain state. The Character is also passed to the base class as the parent.
/// </summary>
public class BrainController : StateMachine
{
    private Character m_character;

    public BrainController(Character character) : base(character)
    {
        m_character = character;
    }

    ~BrainController()
    {
        m_character = null;
    }

    public void Update()
    {
        UpdateStateMachine();
    }

    /// <summary>
    /// Returns whether the current brain state used the press; with no state nothing uses it.
    /// </summary>
    public bool MousePressed(int button, Vector3 hitPositionOnObject)
    {
        BrainState brainState = CurrentState as BrainState;
        if (brainState == null)
        {
            return false;
        }
        return brainState.MousePressed(button, hitPositionOnObject);
    }

    public void MouseReleased(int button)
    {
        BrainState brainState = CurrentState as BrainState;
        if (brainState != null)
        {
            brainState.MouseReleased(button);
        }
    }

    public Character Character
    {
        get { return m_character; }
    }
}
