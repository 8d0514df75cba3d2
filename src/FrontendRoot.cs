/*
 * Holds scene references to the frontend dialogs and the menu music, reached through
 * FrontendScreen.FrontendRoot so each dialog can open another and notify the title screen.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// @ingroup UI
/// This is the root GameObject for the frontend dialogs.
//-----------------------------------------------------------------------------
public class FrontendRoot : Base
{
	/// <summary>
	/// FrontendScreen plays the first track on Awake, so this array needs at least one clip.
	/// </summary>
	public AudioClip[] m_musicTracks;
	
	public FrontendTitleScreen 			m_titleScreen;
	public FrontendProfileCreateDialog	m_profileCreateDialog;
	public FrontendProfileSelectDialog	m_profileSelectDialog;
	public FrontendProfileDeleteDialog	m_profileDeleteDialog;
	public FrontendOptionsDialogPC 		m_optionsDialogPC;
	public FrontendQuitDialog 			m_quitDialog;
	public FrontendCreditsDialog		m_creditsDialog;
	public FrontendDifficultySelectDialog m_difficultySelectDialog;	
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_musicTracks = null;
		m_titleScreen = null;
		m_profileCreateDialog = null;
		m_profileSelectDialog = null;
		m_profileDeleteDialog = null;
		m_optionsDialogPC = null;
		m_quitDialog = null;
		m_creditsDialog = null;
	}

	public override void Awake()
	{
		base.Awake();
	}
}
