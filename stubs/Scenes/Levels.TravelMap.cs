// Stand-in for the lost TravelMap scene (stubs/Scenes): the globe with a pointer and postcard per
// flight destination, the header bar, and the interface with its arrows, play and back buttons and
// the two flight status panels that hold a seating card each.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void TravelMap()
	{
		int numDestinations = (int)Global.FlightDestinationType.Num;

		GameObject root = Root("TravelMapRoot");
		TravelMapRoot travelMapRoot = Add<TravelMapRoot>(root);
		travelMapRoot.m_musicTracks = new AudioClip[] { new AudioClip() };

		TravelMapTopInterfaceBar topBar = Child<TravelMapTopInterfaceBar>(root, "TravelMapTopInterfaceBar");
		topBar.m_startWindowActive = true;
		topBar.m_headerPanels = new TravelMapTopInterfaceBar.HeaderPanel[2];
		for (int i = 0; i < 2; ++i)
		{
			GameObject panel = Child(topBar.gameObject, "HeaderPanel" + (i + 1));
			topBar.m_headerPanels[i] = new TravelMapTopInterfaceBar.HeaderPanel { m_panel = panel, m_label = Child<BMTextMesh>(panel, "Label") };
		}
		topBar.m_satisfactionProgressBar = ProgressBar(topBar.gameObject, "SatisfactionProgressBar");
		travelMapRoot.m_travelMapTopInterfaceBar = topBar;

		// Two panels take turns; each seating card shows the most seats a plane has (12) and a
		// postcard frame per destination.
		TravelMapInterfaceScreen interfaceScreen = Child<TravelMapInterfaceScreen>(root, "TravelMapInterfaceScreen");
		interfaceScreen.m_flightStatusPanels = new TravelMapInterfaceScreen.FlightStatusPanel[2];
		for (int i = 0; i < 2; ++i)
		{
			GameObject panel = Child(interfaceScreen.gameObject, "FlightStatusPanel" + (i + 1));
			FlightSeatingPlan plan = Child<FlightSeatingPlan>(panel, "FlightSeatingPlan");
			plan.m_postCardSprite = Sprite(plan.gameObject, "PostCardSprite", numDestinations);
			plan.m_seatSprites = new PackedSprite[12];
			for (int seat = 0; seat < plan.m_seatSprites.Length; ++seat)
			{
				plan.m_seatSprites[seat] = Sprite(plan.gameObject, "SeatSprite" + (seat + 1), 2);
			}
			interfaceScreen.m_flightStatusPanels[i] = new TravelMapInterfaceScreen.FlightStatusPanel { m_panel = panel, m_flightSeatingPlan = Fill(plan) };
		}
		travelMapRoot.m_travelMapInterfaceScreen = interfaceScreen;

		Fill(travelMapRoot);
		Add<TravelMapScreen>(root);

		// The globe turns to each destination's pointer, which shows that destination's postcard.
		GameObject backgroundRoot = Root("TravelMapBackgroundRoot");
		TravelMapGlobe globe = Child<TravelMapGlobe>(backgroundRoot, "TravelMapGlobe");
		globe.m_destinationPointers = new TravelMapDestinationPointer[numDestinations];
		for (int i = 0; i < numDestinations; ++i)
		{
			Global.FlightDestinationType type = (Global.FlightDestinationType)i;
			TravelMapDestinationPointer pointer = Child<TravelMapDestinationPointer>(globe.gameObject, type.ToString());
			Add<MeshRenderer>(pointer.gameObject);
			pointer.m_flightDestinationType = type;
			pointer.m_globalAngle = new Vector3(0.0f, i * 30.0f, 0.0f);
			pointer.m_postCardSprite = Sprite(pointer.gameObject, "PostCardSprite", numDestinations);
			globe.m_destinationPointers[i] = pointer;
		}
		Add<TravelMapBackgroundRoot>(backgroundRoot).m_travelMapGlobe = globe;

		ScreenRoots();
	}
}
