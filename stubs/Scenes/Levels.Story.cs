// Stand-in for the lost Story scene (stubs/Scenes): the speech balloons of the intro or outro story
// and the skip dialog.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void Story()
	{
		bool outro = Game.CurrentStoryType == Global.StoryType.Outro;
		GameObject root = Root("StoryRoot");
		StoryRoot storyRoot = Add<StoryRoot>(root);
		storyRoot.m_musicTracks = new AudioClip[] { new AudioClip() };

		StoryInterfaceScreen story = Child<StoryInterfaceScreen>(root, "StoryInterfaceScreen");
		story.m_balloons = new StoryInterfaceScreen.Balloon[outro ? 2 : 3];
		for (int i = 0; i < story.m_balloons.Length; ++i)
		{
			StoryInterfaceScreen.Balloon balloon = new StoryInterfaceScreen.Balloon();
			balloon.m_gameObject = Child(story.gameObject, "Balloon" + (i + 1));
			balloon.m_continueButton = Child<UIButton>(balloon.m_gameObject, "ContinueButton");
			balloon.m_label = Child<BMTextMesh>(balloon.m_gameObject, "Label");
			balloon.m_label.m_text = (outro ? "STR_STORY_OUTRO_0" : "STR_STORY_INTRO_0") + (i + 1);
			story.m_balloons[i] = balloon;
		}
		storyRoot.m_storyInterfaceScreen = story;

		// Skipping goes where the story's last balloon leads.
		storyRoot.m_skipStoryYesNoDialog = Child<YesNoDialog>(root, "SkipStoryYesNoDialog");
		storyRoot.m_skipStoryYesNoDialog.m_yesNextScreenType = outro ? ScreenManager.ScreenType.Frontend : ScreenManager.ScreenType.AgencyMap;
		storyRoot.m_skipStoryYesNoDialog.m_noNextScreenType = ScreenManager.ScreenType.None;

		Fill(storyRoot);
		Add<StoryScreen>(root);
		Add<InterfaceManager>(Root("InterfaceManager"));
		Add<ObjectPoolManager>(Root("ObjectPoolManager"));
		Add<ParticleSystemManager>(Root("ParticleSystemManager"));
	}
}
