// Stand-in for the lost sightseeing destination scene (stubs/Scenes): above the walkway the waiting
// spots where the visitors arrive; above them the viewfinders and the photo spots.
// The clerk gives information wherever a visitor stands, plays the panorama game at a viewfinder and
// the photograph game at a photo spot.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void DestinationSightSeeing()
	{
		GameObject prefabs, stations, particles, checkbox;
		GameObject stage = DestinationStage(out prefabs, out stations, out particles, out checkbox);

		// A spot for each visitor there may be (one each: a station keeps its spots in the order they
		// were reserved, and one given up moves the next visitor's spot onto a taken one).
		const ServicesManager.ServiceType info = ServicesManager.ServiceType.Info;
		for (int i = 0; i < 6; ++i)
		{
			DestinationStation<WaitingStation>(stations, "Waiting" + (i + 1), -625.0f + 250.0f * i, -170.0f, checkbox, 1, info);
		}
		for (int i = 0; i < 3; ++i)
		{
			DestinationStation<ViewfinderStation>(stations, "Viewfinder" + (i + 1), -600.0f + 300.0f * i, 100.0f, checkbox, 1, ServicesManager.ServiceType.Sightseeing, info);
		}
		for (int i = 0; i < 2; ++i)
		{
			DestinationStation<PhotographStation>(stations, "Photograph" + (i + 1), 300.0f + 300.0f * i, 100.0f, checkbox, 1, ServicesManager.ServiceType.Picture, info);
		}

		Customer visitor = CustomerPrefab(prefabs);
		visitor.m_balloonControllerPrefab.GetComponent<BalloonController>().m_balloonSprite.animations = new UVAnimation[] { Frames("moveto_picture", 1), Frames("moveto_viewfinder", 1), Frames("moveto_info", 1), Frames("request_photo", 1), Frames("request_viewfinder", 1), Frames("request_info", 1) };
		DestinationCharacters(stage, prefabs, visitor);

		DestinationTypeSightSeeingRoot sightSeeingRoot = Add<DestinationTypeSightSeeingRoot>(Root("DestinationTypeRoot"));
		// The photo: the player drags the focus arrow (its grip rides on it) to the sweet spot of the
		// slider; the shutter shows once the photo is sharp. Both on the GUI layer.
		MicroGamePhotograph photograph = MicroGame<MicroGamePhotograph>(sightSeeingRoot.gameObject, particles, 1);
		photograph.m_cameraFocusArrow = Child<PackedSprite>(photograph.gameObject, "CameraFocusArrow");
		photograph.m_cameraFocusSweetSpot = Child<PackedSprite>(photograph.gameObject, "CameraFocusSweetSpot");
		photograph.m_cameraFocusArrow.transform.localPosition = photograph.m_cameraFocusSweetSpot.transform.localPosition = new Vector3(250.0f, 0.0f, 0.0f);
		photograph.m_cameraFocusButton = Child<UIButton>(photograph.m_cameraFocusArrow.gameObject, "CameraFocusButton");
		photograph.m_cameraFocusButton.gameObject.layer = photograph.m_cameraFocusSweetSpot.gameObject.layer = (int)Global.Layer.Interface2D;
		photograph.m_cameraFlashEffectPrefab = particles;
		sightSeeingRoot.m_microGamePhotograph = Fill(photograph);

		// The panorama: the player holds the mouse down on the view (the click area, under the lens
		// at its centre) and points where to look; the lens sharpens over the sight looked for.
		MicroGameSightSeeing sightSeeing = MicroGame<MicroGameSightSeeing>(sightSeeingRoot.gameObject, particles, 1);
		sightSeeing.m_clickArea = Child<BoxCollider>(sightSeeing.gameObject, "ClickArea");
		sightSeeing.m_clickArea.size = new Vector3(800.0f, 500.0f, 10.0f);
		sightSeeing.m_clickArea.gameObject.layer = (int)Global.Layer.MicroGameDragAndDrop;
		sightSeeing.m_targetSprite = Sprite(sightSeeing.gameObject, "TargetSprite", 5);
		sightSeeing.m_findLocation = Child<PackedSprite>(sightSeeing.gameObject, "FindLocation");
		sightSeeing.m_targetSprite.gameObject.layer = sightSeeing.m_findLocation.gameObject.layer = (int)Global.Layer.Interface2D;
		sightSeeingRoot.m_microGameSightSeeing = Fill(sightSeeing);
		Fill(sightSeeingRoot);

		// Five sights across the panorama (the first and the fifth are birds), each looked for from
		// its middle.
		GameModeDestinationSightSeeing gameMode = Add<GameModeDestinationSightSeeing>(DestinationInterface(particles).gameObject);
		MicroGameSightSeeingPanorama panorama = Add<MicroGameSightSeeingPanorama>(Prefab(prefabs, "Panorama"));
		panorama.m_targets = new MicroGameSightSeeingPanorama.Target[5];
		for (int i = 0; i < 5; ++i)
		{
			panorama.m_targets[i] = new MicroGameSightSeeingPanorama.Target();
			panorama.m_targets[i].m_targetPosition = new Vector3(-700.0f + 350.0f * i, i % 2 == 0 ? 100.0f : -100.0f, 0.0f);
			panorama.m_targets[i].m_startPositions = new Vector3[] { Vector3.zero };
		}
		gameMode.m_panorama = panorama;
		gameMode.m_satisfactionControllerPrefab = DestinationSatisfactionPrefab(prefabs);
		Fill(gameMode);
	}
}
