/*
 * Runs the game's states for one GameMode, which it passes to the StateMachine base, and advances
 * the machine once per Update call.
 */
using UnityEngine;

public class GameStateController : StateMachine {

  private GameMode m_gameMode;

  // constructor
  public GameStateController(GameMode gameMode) : base(gameMode) {
    m_gameMode = gameMode;
  }
  
  // destructor
  ~GameStateController() {
    m_gameMode = null;
  }

  public void Update() {
    UpdateStateMachine();
  }

  public GameMode GameMode {
    get {
      return m_gameMode;
    }
  }

} // GameStateController
