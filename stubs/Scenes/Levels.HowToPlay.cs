// Stand-in for the lost HowToPlay scene (stubs/Scenes): the help pages under their tabs and the
// dialog that offers the tutorial.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void HowToPlay()
	{
		GameObject root = Root("HowToPlayRoot");
		HowToPlayRoot howToPlayRoot = Add<HowToPlayRoot>(root);
		howToPlayRoot.m_musicTracks = new AudioClip[] { new AudioClip() };

		HowToPlayInterfaceScreen help = Child<HowToPlayInterfaceScreen>(root, "HowToPlayInterfaceScreen");
		int[] pageCounts = { 3, 2, 1 };
		help.m_tabGroups = new HowToPlayInterfaceScreen.TabGroup[pageCounts.Length];
		for (int tab = 0; tab < pageCounts.Length; ++tab)
		{
			HowToPlayInterfaceScreen.TabGroup group = new HowToPlayInterfaceScreen.TabGroup();
			group.m_tabButton = Child<UIButton>(help.gameObject, "TabButton" + (tab + 1));
			group.m_pages = new GameObject[pageCounts[tab]];
			GameObject pages = Child(help.gameObject, "Tab" + (tab + 1));
			for (int page = 0; page < pageCounts[tab]; ++page)
			{
				BMTextMesh label = Child<BMTextMesh>(pages, "Page" + (page + 1));
				label.m_text = "STR_HOWTOPLAY_0" + (tab + 1) + "_0" + (page + 1);
				group.m_pages[page] = label.gameObject;
			}
			help.m_tabGroups[tab] = group;
		}

		howToPlayRoot.m_playTutorialYesNoDialog = Child<YesNoDialog>(root, "PlayTutorialYesNoDialog");
		howToPlayRoot.m_playTutorialYesNoDialog.m_yesNextScreenType = ScreenManager.ScreenType.InGameTutorial;
		howToPlayRoot.m_playTutorialYesNoDialog.m_noNextScreenType = ScreenManager.ScreenType.None;

		Fill(howToPlayRoot);
		Fill(help);
		Add<HowToPlayScreen>(root);
		ScreenRoots();
	}
}
