/*
 * Rank-up dialog with a continue button, two image sprites and three text labels. Callers fill it
 * through the setters and image methods, which do nothing if the target field is unset, then call
 * ShowWindow. Showing and closing add the default slide-in and slide-out to the base Window steps,
 * and the slide-out's completion runs WindowClosed.
 */
using UnityEngine;
using System;

[Serializable]
public class WorldMapRankUpDialog : Window
{
	public UIButton m_continueButton;
	public PackedSprite m_imageSprite;
	public PackedSprite m_imageSprite2;
	
	public BMTextMesh m_headerLabel;
	public BMTextMesh m_body1Label;
	public BMTextMesh m_body2Label;
	
	public override void Awake ()
	{
		base.Awake();
		
		m_continueButton.SetInputDelegate(ButtonInputDelegate);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_continueButton = null;
		m_imageSprite = null;
		m_imageSprite2 = null;
		m_headerLabel = null;
		m_body1Label = null;
		m_body2Label = null;
	}
	
    // Input Delegates
    //
    
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == m_continueButton)
            {
				AudioManager.Instance.PlayDefaultButtonClick();
					
				// Continue is the only way this class closes itself.
				CloseWindow();
            }
        }
    }
    
	public override void ShowWindow(bool modal) 
	{
		base.ShowWindow(modal);
		
		DefaultShowWindowTransition();
	}
    
	public override void CloseWindow () 
	{
		base.CloseWindow();
			
		DefaultCloseWindowTransition();
	}
	
	public void SetHeaderString(string str)
	{
		if(m_headerLabel != null)
		{
			m_headerLabel.Text = str;
		}
	}
	
	public void SetBody1String(string str)
	{
		if(m_body1Label != null)
		{
			m_body1Label.Text = str;
		}
	}
	
	public void SetBody2String(string str)
	{
		if(m_body2Label != null)
		{
			m_body2Label.Text = str;
		}
	}
	
	public void PlayImageAnimation(string animName, int frame)
	{
        if (m_imageSprite != null)
        {
            // Plays the named animation at the given frame and pauses at once, so the sprite holds
            // a single still image.
            m_imageSprite.PlayAnim(animName, frame);
            m_imageSprite.PauseAnim();
        }
	}
	
	public void PlayImageAnimation2(string animName, int frame)
	{
        if (m_imageSprite2 != null)
        {
            m_imageSprite2.PlayAnim(animName, frame);
            m_imageSprite2.PauseAnim();
        }
	}
}
