/*
 * Yes/no window shown when a destination run fails: showing it slides it up from below and pauses
 * the game, Yes loads the Destination screen again and No loads the world map.
 */
using UnityEngine;

[System.Serializable]
public class DestinationFailedScreen : Window {
  
    public UIButton m_yesButton;
    public UIButton m_noButton;

    public override void Awake() {
        
        base.Awake();
        
        // Both buttons share one handler, which tells them apart by the target object.
        m_yesButton.SetInputDelegate(ButtonInputDelegate);
        m_noButton.SetInputDelegate(ButtonInputDelegate);
        
    }
    
    public override void OnDestroy() {
        base.OnDestroy();
        
        m_yesButton = null;
        m_noButton = null;
    }
    
    // ================================================================================
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo) {

        // Only taps act; other pointer events are ignored.
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            if (pointerInfo.targetObj == m_yesButton) {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
                // Yes clears the current screen type to None before requesting the Destination
                // screen; No loads the world map directly.
                ScreenManager.Instance.CurrentScreenType = ScreenManager.ScreenType.None;
                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Destination, false);
            } else if (pointerInfo.targetObj == m_noButton) {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap, false);
            }
        }
    }
    
    // ================================================================================
    public override void ShowWindow(bool modal) {
        base.ShowWindow(modal);
        
        // Starts 1500 units below its resting place and eases up to the origin, keeping z at -900.
        transform.localPosition = new Vector3(0, -1500, -900);
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", 0f, 
            "y", 0f,
            "z", -900f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutExpo,
            "islocal", true,
            "ignoretimescale", true));
        Game.PauseGame();
    }
    
    public override void CloseWindow() {
        base.CloseWindow();
        
        DefaultCloseWindowTransition();
    }
}
