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

		Fill(frontendRoot);
		Add<FrontendScreen>(root);
		Root("FrontendBackgroundRoot");
		ScreenRoots();
	}
}
