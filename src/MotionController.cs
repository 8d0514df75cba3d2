/// <summary>
/// Couples a character to a state machine: MotionController keeps the character it was built for
/// and advances its states on each Update call, and each MotionState reads that character back from
/// the controller's Parent and allows any state change.
/// </summary>
public class MotionController : StateMachine
{
    private Character m_character;

    public MotionController(Character character) : base(character)
    {
        m_character = character;
    }

    ~MotionController()
    {
        m_character = null;
    }

    public void Update()
    {
        UpdateStateMachine();
    }

    public Character Character
    {
        get { return m_character; }
    }
}

public abstract class MotionState : State
{
    protected Character m_character;

    public MotionState(string name, MotionController motionController) : base(name, motionController)
    {
        m_character = (Character)motionController.Parent;
    }

    ~MotionState()
    {
        m_character = null;
    }

    public override bool OkToChangeToState(State newState)
    {
        return true;
    }
}
