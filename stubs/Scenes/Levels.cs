// Stand-in for the game's lost Unity scenes (stubs/Scenes): builds each level's root objects by
// name, with the components and placeholder values their code needs to run. Nothing is drawn.
// Each level is a method of this class named after it, in a file of its own (Levels.<Area>.cs).
using System;
using System.Reflection;
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	/// <summary>
	/// The host registers this as the engine's level builder.
	/// </summary>
	public static void Build(string level)
	{
		MethodInfo builder = typeof(Levels).GetMethod(level, BindingFlags.Static | BindingFlags.NonPublic);
		if (builder == null)
		{
			throw new ArgumentException("No level named " + level);
		}
		builder.Invoke(null, null);
	}

	/// <summary>
	/// The persistent objects: Game with its GUI and game cameras, the screen manager with the
	/// full-screen darkness layer, and the audio manager's default click.
	/// </summary>
	private static void Boot()
	{
		GameObject game = Root("Game");
		Camera guiCamera = Child<Camera>(game, "GUICamera");
		guiCamera.orthographic = true;
		guiCamera.orthographicSize = Global.SCREEN_HEIGHT / 2;
		Add<AspectUtility>(guiCamera.gameObject);
		Camera gameCamera = Child<Camera>(game, "GameCamera");
		gameCamera.transform.localPosition = new Vector3(0, 0, -1000);
		Game gameComponent = Add<Game>(game);
		gameComponent.m_guiCamera = guiCamera;
		gameComponent.m_gameCamera = gameCamera;

		ScreenManager screenManager = Add<ScreenManager>(Root("ScreenManager"));
		screenManager.m_fullScreenDarknessLayer = Child<MeshRenderer>(screenManager.gameObject, "FullScreenDarknessLayer").gameObject;

		Fill(Add<AudioManager>(Root("AudioManager")));
	}

	private static void Splash()
	{
		GameObject root = Root("SplashRoot");
		SplashRoot splashRoot = Add<SplashRoot>(root);
		splashRoot.m_developerTexture = new Texture2D(1024, 1024);
		Fill(splashRoot);
		Add<SplashScreen>(root);
	}

	/// <summary>
	/// The roots every screen's level holds beside its own: trophies with their unlock notifier,
	/// the interface manager, the object pools and the particle systems.
	/// </summary>
	private static void ScreenRoots()
	{
		// The notifier's icon: frame 0 the locked trophy, frame N+1 trophy N.
		Fill(Add<TrophyManager>(Root("TrophyRoot"))).m_trophyUnlockNotifier.m_iconSprite.animations = new UVAnimation[] { Frames("icon", (int)TrophyManager.TrophyType.Num + 1) };
		Root("TrophyLocationRoot");
		Add<InterfaceManager>(Root("InterfaceManager"));
		Add<ObjectPoolManager>(Root("ObjectPoolManager"));
		Add<ParticleSystemManager>(Root("ParticleSystemManager"));
	}
}
