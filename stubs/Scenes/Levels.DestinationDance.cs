// Stand-in for the lost dance destination scene (stubs/Scenes): a dance floor of spots in two rows
// above the walkway, where the dancers settle, and the dance game's window: the timeline of arrows
// scrolling towards the target, the four arrow buttons and the streak header. The song is one arrow
// a second, up, right, down, left in turn, for longer than the day.
using System.Text;
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private const int DANCE_SONG_SECONDS = 100;

	private static void DestinationDance()
	{
		GameObject prefabs, stations, particles, checkbox;
		GameObject stage = DestinationStage(out prefabs, out stations, out particles, out checkbox);

		for (int i = 0; i < 8; ++i)
		{
			DestinationStation<WaitingStation>(stations, "DanceSpot" + (i + 1), -450.0f + 300.0f * (i % 4), i < 4 ? -170.0f : 100.0f, checkbox, 1);
		}
		DestinationCharacters(stage, prefabs, CustomerPrefab(prefabs));

		// The buttons and the arrows say where they are drawn (RenderQueue, on their renderer).
		DestinationTypeDanceRoot danceRoot = Add<DestinationTypeDanceRoot>(Root("DestinationTypeRoot"));
		MicroGameDance dance = Child<MicroGameDance>(danceRoot.gameObject, "MicroGameDance");
		UIButton[] buttons = new UIButton[4];
		string[] directions = { "Up", "Down", "Left", "Right" };
		for (int i = 0; i < 4; ++i)
		{
			buttons[i] = Child<UIButton>(dance.gameObject, directions[i] + "Button");
			buttons[i].transform.localPosition = new Vector3(-300.0f + 200.0f * i, -250.0f, 0.0f);
			Add<RenderQueue>(buttons[i].gameObject);
		}
		dance.m_upButton = buttons[0];
		dance.m_downButton = buttons[1];
		dance.m_leftButton = buttons[2];
		dance.m_rightButton = buttons[3];
		dance.m_headerLabel = Child<BMTextMesh>(Child(dance.gameObject, "Header"), "HeaderLabel");
		// An arrow's frames: 0-3 up, down, left, right; 4-7 the same hit; 8-11 missed.
		PackedSprite arrow = Add<PackedSprite>(Prefab(prefabs, "TimeLineAction"));
		arrow.animations = new UVAnimation[] { Frames("arrows", 12) };
		Add<RenderQueue>(arrow.gameObject);
		dance.m_timeLineActionPrefab = arrow;
		dance.m_timeLine = new MicroGameDance.TimeLine();
		dance.m_timeLine.m_rootGameObject = Child(dance.gameObject, "TimeLine");
		dance.m_upCorrectTapEffect = dance.m_correctBurstEffect = particles;
		danceRoot.m_microGameDance = Fill(dance);
		Fill(danceRoot);

		GameModeDestinationDance gameMode = Add<GameModeDestinationDance>(DestinationInterface(particles).gameObject);
		StringBuilder song = new StringBuilder();
		for (int second = 1; second <= DANCE_SONG_SECONDS; ++second)
		{
			song.Append(second).Append('\t').Append("URDL"[second % 4]).Append('\n');
		}
		gameMode.m_danceMicroGameSongInfo = new TextAsset(song.ToString(), null, "DanceSong");
		gameMode.m_satisfactionControllerPrefab = DestinationSatisfactionPrefab(prefabs);
		Fill(gameMode);
	}
}
