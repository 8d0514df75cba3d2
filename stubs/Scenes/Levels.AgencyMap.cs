// Stand-in for the lost AgencyMap scene (stubs/Scenes): a log book per location side by side in a
// container that scrolls, each with a locked cover over it, and the agency map's game mode.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void AgencyMap()
	{
		GameObject root = Root("AgencyMapRoot");
		AgencyMapRoot agencyMapRoot = Add<AgencyMapRoot>(root);
		agencyMapRoot.m_musicTracks = new AudioClip[] { new AudioClip() };
		Add<GameModeAgencyMap>(root);

		AgencyMapInterfaceScreen map = Child<AgencyMapInterfaceScreen>(root, "AgencyMapInterfaceScreen");
		map.m_logBookContainer = Child(map.gameObject, "LogBookContainer");
		map.m_logBooks = new AgencyMapInterfaceScreen.AgencyLogBook[(int)Global.LocationType.Num];
		for (int i = 0; i < map.m_logBooks.Length; ++i)
		{
			AgencyMapInterfaceScreen.AgencyLogBook book = new AgencyMapInterfaceScreen.AgencyLogBook();
			book.m_locationType = (Global.LocationType)i;
			book.m_logBook = Child<PackedSprite>(map.m_logBookContainer, "LogBook" + (i + 1));
			book.m_logBook.transform.localPosition = new Vector3(i * Global.SCREEN_WIDTH, 0, 0);
			book.m_lockedLogBook = Child<PackedSprite>(map.m_logBookContainer, "LockedLogBook" + (i + 1));
			book.m_lockedLogBook.transform.localPosition = book.m_logBook.transform.localPosition;
			book.m_headerLabel = Child<BMTextMesh>(book.m_logBook.gameObject, "HeaderLabel");
			// One frame per location, and an unlit and a lit frame per star.
			book.m_agencyImageSprite = Child<PackedSprite>(book.m_logBook.gameObject, "AgencyImageSprite");
			book.m_agencyImageSprite.animations = new[] { LogBookAnimation((int)Global.LocationType.Num) };
			book.m_serviceRankStar = Children<PackedSprite>(book.m_logBook.gameObject, "ServiceRankStar", (int)RankManager.ServiceRank.Num);
			foreach (PackedSprite star in book.m_serviceRankStar)
			{
				star.animations = new[] { LogBookAnimation(2) };
			}
			book.m_playButton = Child<UIButton>(book.m_logBook.gameObject, "PlayButton");
			map.m_logBooks[i] = book;
		}

		Fill(map);
		Add<AgencyMapScreen>(root);
		ScreenRoots();
	}

	private static UVAnimation LogBookAnimation(int frames)
	{
		UVAnimation animation = new UVAnimation();
		animation.frames = new CSpriteFrame[frames];
		for (int i = 0; i < frames; ++i)
		{
			animation.frames[i] = new CSpriteFrame();
		}
		return animation;
	}
}
