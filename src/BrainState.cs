using UnityEngine;

/// <summary>
/// Base for the decision states of a Character; caches the character of its BrainController and
/// receives the mouse presses and releases made on that character.
/// </summary>
public abstract class BrainState : State
{
    protected Character m_character;

    public BrainState(string name, BrainController brainController) : base(name, brainController)
    {
        m_character = brainController.Character;
    }

    ~BrainState()
    {
        m_character = null;
    }

    /// <summary>
    /// Brain states allow every transition unless a subclass says otherwise.
    /// </summary>
    public override bool OkToChangeToState(State newState)
    {
        return true;
    }

    /// <summary>
    /// Returns true when the state used the press, so nothing under the character gets it.
    /// </summary>
    public virtual bool MousePressed(int button, Vector3 hitPositionOnObject)
    {
        return false;
    }

    public virtual void MouseReleased(int button)
    {
    }
}
