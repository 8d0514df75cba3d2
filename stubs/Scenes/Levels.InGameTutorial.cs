// Stand-in for the lost InGameTutorial scene (stubs/Scenes): the career tutorial's day at the agency. The
// agency and InGame interface of a working day, with the tutorial screen and mode, and beside them the
// InGameTutorialRoot: the start, end and skip dialogs and one group per scripted step, each an info
// window with the step's text.
using System.Reflection;
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void InGameTutorial()
	{
		ScreenRoots();
		LocationBackground();
		GameObject stage = AgencyStage();
		InGameInterface();

		GameObject root = Root("InGameTutorialRoot");
		InGameTutorialRoot tutorialRoot = Add<InGameTutorialRoot>(root);
		tutorialRoot.m_startDialog = Dialog<InGameTutorialStartDialog>(root, "StartDialog", "STR_TUTORIAL_CAREER_START");
		tutorialRoot.m_endDialog = Dialog<InGameTutorialEndDialog>(root, "EndDialog", "STR_TUTORIAL_CAREER_END");
		tutorialRoot.m_skipDialog = Dialog<InGameTutorialSkipDialog>(root, "SkipDialog", "STR_TUTORIAL_CAREER_SKIP");
		// m_step01_dragCustomer01ToStation01 -> group "Step01_dragCustomer01ToStation01", text STR_TUTORIAL_CAREER_01.
		foreach (FieldInfo field in typeof(InGameTutorialRoot).GetFields())
		{
			if (field.Name.StartsWith("m_step"))
			{
				InGameTutorialGroup group = Child<InGameTutorialGroup>(root, ObjectName(field.Name));
				group.m_infoWindows = new InGameTutorialInfoWindow[] { Dialog<InGameTutorialInfoWindow>(group.gameObject, "InfoWindow", "STR_TUTORIAL_CAREER_" + field.Name.Substring(6, 2)) };
				field.SetValue(tutorialRoot, group);
			}
		}
		Fill(tutorialRoot);

		// Both scripted customers are the day's customer.
		GameModeCareerTutorial gameMode = Add<GameModeCareerTutorial>(root);
		gameMode.m_customer01Prefab = gameMode.m_customer02Prefab = (Customer)stage.GetComponentInChildren<CharacterManager>().m_customerSpawnInfo[0].m_character;
		Add<InGameTutorialScreen>(root);
	}

	private static T Dialog<T>(GameObject parent, string name, string text) where T : Window
	{
		T dialog = Child<T>(parent, name);
		Child<BMTextMesh>(dialog.gameObject, "Label").m_text = text;
		return dialog;
	}
}
