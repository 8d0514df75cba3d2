// Stand-in for the lost Frontend scene (stubs/Scenes): the title screen and its dialogs.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void Frontend()
	{
		GameObject root = Root("FrontendRoot");
		FrontendRoot frontendRoot = Add<FrontendRoot>(root);
		frontendRoot.m_musicTracks = new AudioClip[] { new AudioClip() };

		FrontendProfileSelectDialog profileSelect = Child<FrontendProfileSelectDialog>(root, "ProfileSelectDialog");
		profileSelect.m_profileButtons = Children<UIButton>(profileSelect.gameObject, "ProfileButton", (int)ProfileManager.SlotType.Num);
		profileSelect.m_selectedProfileButtons = Children<UIButton>(profileSelect.gameObject, "SelectedProfileButton", (int)ProfileManager.SlotType.Num);
		foreach (UIButton button in profileSelect.m_selectedProfileButtons)
		{
			Child<BMTextMesh>(button.gameObject, "Variable");
		}
		frontendRoot.m_profileSelectDialog = profileSelect;

		// The volume bars show a volume step (0..5) as the frame of their first animation.
		FrontendOptionsDialogPC options = Child<FrontendOptionsDialogPC>(root, "OptionsDialogPC");
		options.m_musicBar = Sprite(options.gameObject, "MusicBar", Global.DEFAULT_MUSIC_VOLUMEBARS);
		options.m_sfxBar = Sprite(options.gameObject, "SfxBar", Global.DEFAULT_SOUNDEFFECT_VOLUMEBARS);
		frontendRoot.m_optionsDialogPC = options;

		// The credits wait 2 s, then scroll up 50 units a second and start over past 1000.
		FrontendCreditsDialog credits = Child<FrontendCreditsDialog>(root, "CreditsDialog");
		credits.m_startYPosition = -500.0f;
		credits.m_endYPosition = 1000.0f;
		credits.m_scrollSpeed = 50.0f;
		credits.m_scrollDelay = 2.0f;
		frontendRoot.m_creditsDialog = credits;

		Fill(frontendRoot);
		Add<FrontendScreen>(root);
		Root("FrontendBackgroundRoot");
		ScreenRoots();
	}
}
