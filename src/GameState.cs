/*
 * Abstract base for game states: each state caches its controller's Parent as a GameMode for
 * subclasses, and by default allows switching to any state.
 */
using UnityEngine;

public abstract class GameState : State {

  protected GameMode m_gameMode;
  
  // constructor
  public GameState(string name, GameStateController gameStateController)
    : base(name, gameStateController) {
    // The cast throws if the controller's Parent is not a GameMode.
    m_gameMode = (GameMode)gameStateController.Parent;
  }
  
  // destructor
  ~GameState() {
    m_gameMode = null;
  }

  public override bool OkToChangeToState(State newState) {
    return true;
  }

} // GameState
