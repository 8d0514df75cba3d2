/*
 * Drives the furniture shop and the agency it furnishes. Profile creates a new profile that may
 * shop, has seen the world map tutorials, and has the test's setup applied to the current
 * location's data; Shop then switches to the shop screen and waits. The tests click or hover
 * furniture under StageRoot/Furniture, whose child objects are named for their state (Current,
 * Next, Upgrade, Current Preview). They read the purchase window and top bar from the text of
 * run.Show() and read what was bought through Bought. Hover drives the mouse and a single host
 * frame directly, outside the scripted commands.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Runs;

/// <summary>
/// The shop: the furniture of Location1 is a plant to buy (500, then 1000 from Rank2 on)
/// and a sofa given at Rank1 with one upgrade (800).
/// </summary>
public class ShopTests
{
	private const string Furniture = "StageRoot/Furniture/";
	private const string TopBar = "ShopRoot/ShopTopInterfaceBar/";
	private const string Purchase = "ShopRoot/ShopPurchaseWindow/";

	/// <summary>
	/// Boots, makes a profile that may shop and has seen the world map's tutorials, sets it up and
	/// opens the shop; waits for the start notifier to slide away unless asked not to.
	/// </summary>
	private static GameRun Shop(Action<ProfileManager.PlayerProfile, ProfileManager.PlayerProfile.LocationData> setup, float wait = 3.0f)
	{
		// The default 3-second wait lets the start notifier slide away. Until it has gone, the
		// shop ignores hovering and clicks on the furniture.
		GameRun run = Profile(setup);
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Shop);
		return run.Do("wait " + wait);
	}

	/// <summary>
	/// Used on its own by the tests that reach the shop through the world map or go straight to the
	/// agency screens.
	/// </summary>
	private static GameRun Profile(Action<ProfileManager.PlayerProfile, ProfileManager.PlayerProfile.LocationData> setup)
	{
		return NewProfile(profile =>
		{
			profile.ShoppingUnlocked = true;
			// Marks every tutorial from WorldMapExplainBars through WorldMapPlaneFull as seen, so
			// the range depends on the enum's order.
			for (Global.TutorialType tutorial = Global.TutorialType.WorldMapExplainBars; tutorial <= Global.TutorialType.WorldMapPlaneFull; ++tutorial)
			{
				profile.SetHasSeenTutorial(tutorial, true);
			}
			// Setup runs last, so it can override the flags set above; it receives the data of
			// Game.CurrentLocation.
			setup(profile, profile.GetLocationData(Game.CurrentLocation));
		});
	}

	private static ProfileManager.PlayerProfile.PurchaseData Bought(string item)
	{
		// Null when nothing has been bought for the item, which the tests check with Assert.Null.
		return ProfileManager.Instance.CurrentPlayerProfile.GetPurchaseData(Game.CurrentLocation, item);
	}

	private static bool Active(GameRun run, string path)
	{
		GameObject found = run.Find(path);
		// An object that was never created or has been destroyed counts as inactive rather than
		// failing the lookup.
		return found != null && found.active;
	}

	/// <summary>
	/// Moves the mouse over the object, as seen through the game camera, for a frame.
	/// </summary>
	private static void Hover(GameRun run, string path)
	{
		// The object's world position is projected through the game camera and its depth dropped.
		// One host frame is then run so the shop reacts to the hover.
		Vector3 screen = Game.Instance.GameCamera.WorldToScreenPoint(run.Find(path).transform.position);
		Engine.SetMousePosition(new Vector3(screen.x, screen.y, 0.0f));
		run.Host.Frame();
	}

	/// <summary>
	/// Clicks the item, checks that the purchase window offers it and buys it.
	/// </summary>
	private static void Buy(GameRun run, string item)
	{
		// A missing purchase button fails with the item's name in the message.
		run.Do("click " + Furniture + item + "\nwait 1");
		Assert.True(Active(run, Purchase + "PurchaseButton"), item + " is not offered");
		run.Do("tap " + Purchase + "PurchaseButton\nwait 1");
	}

	[Fact]
	public void BuyingFromTheWorldMapsShoppingSpendsTheMoneyRaisesTheAppealAndTheItemStandsInTheAgency()
	{
		GameRun run = Profile((profile, data) =>
		{
			// 1000 money, so buying the 500 plant leaves 500.
			data.m_moneyEarned = 1000;
			// Location1 at Rank1 needs 2600 appeal: 800 + 500 fills half the bar.
			data.m_appealEarned = 800;
			profile.SetHasSeenTutorial(Global.TutorialType.Career, true);
			profile.SetHasSeenTutorial(Global.TutorialType.MicroGameFlight, true);
		});
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap);
		string shopping = "WorldMapRoot/WorldMapLogBook/Shopping/ShoppingButton";
		run.Do("wait 2");
		// The shopping button is tapped as ShoppingButton when that object is active, otherwise as
		// ShoppingButtonActive.
		run.Do("tap " + shopping + (Active(run, shopping) ? "" : "Active") + "\nwait 3");
		Assert.Equal(ScreenManager.ScreenType.Shop, GameRun.CurrentScreen);
		Assert.Contains("text " + Furniture + "Plant (Current Preview)/ItemPriceTag(Clone)/PriceVariable: $500", run.Show());

		// Hovering the plant swaps its current preview for the next version.
		Hover(run, Furniture + "Plant");
		Assert.True(Active(run, Furniture + "Plant (Next)"));
		Assert.False(Active(run, Furniture + "Plant (Current Preview)"));

		run.Do("click " + Furniture + "Plant\nwait 1");
		string show = run.Show();
		Assert.Contains("text " + Purchase + "HeaderLabel: Potted plant", show);
		Assert.Contains("text " + Purchase + "PriceLabel: $500", show);
		Assert.DoesNotContain(Purchase + "CantAffordButton", show);

		run.Do("tap " + Purchase + "PurchaseButton\nwait 3");
		Assert.Contains("text " + TopBar + "MoneyAvailableLabel: $500", run.Show());
		// Appeal rises by the plant's 500 to 1300, and the bar's fill width is then 100.
		Assert.Equal(1300, ProfileManager.Instance.CurrentPlayerProfile.GetLocationData(Game.CurrentLocation).m_appealEarned);
		Assert.Equal(100.0f, run.Find(TopBar + "AppealProgressBar/FillLayer").GetComponent<ProgressBarLayer>().Width, 0);
		// Stored version 0 stands in the agency as Plant_Version1, and the preview object is gone.
		Assert.Equal(0, Bought("Plant").m_version);
		Assert.True(Active(run, Furniture + "Plant (Current)"));
		Assert.Null(run.Find(Furniture + "Plant (Current Preview)"));

		// Play leads back to the world map, whose own play button then starts the working day.
		run.Do("tap " + TopBar + "PlayButton\nwait 3\ntap WorldMapRoot/WorldMapLogBook/Play/PlayButtonActive\nwait 3");
		Assert.Equal(ScreenManager.ScreenType.InGame, GameRun.CurrentScreen);
		Assert.True(Active(run, Furniture + "Plant_Version1"));
	}

	[Fact]
	public void TheShopMenuPausesTheShopAndPlayGoesBackToTheWorldMap()
	{
		GameRun run = Shop((profile, data) => data.m_moneyEarned = 1000);
		run.Do("tap " + TopBar + "MenuButton\nwait 1");
		Assert.Contains("control ShopRoot/ShopMainMenu/ResumeButton", run.Show());
		// A time scale near zero means the shop is paused while the menu is open.
		Assert.True(Time.timeScale < 0.001f);
		// The menu holds the focus: the furniture takes no click.
		run.Do("click " + Furniture + "Plant\nwait 1");
		Assert.False(Active(run, Purchase + "PurchaseButton"));

		run.Do("tap ShopRoot/ShopMainMenu/ResumeButton\nwait 1");
		Assert.DoesNotContain("ShopMainMenu", run.Show());
		Assert.Equal(1.0f, Time.timeScale);

		run.Do("tap " + TopBar + "PlayButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
	}

	[Fact]
	public void TheShopMenuClosesOnEscapeAndItsPromptsGoBackToItOrToTheWorldMap()
	{
		GameRun run = Shop((profile, data) => { });
		// Escape closes the menu and restores time to normal speed.
		run.Do("tap " + TopBar + "MenuButton\nwait 1\nkey Escape\nwait 1");
		Assert.DoesNotContain("ShopMainMenu", run.Show());
		Assert.Equal(1.0f, Time.timeScale);

		run.Do("tap " + TopBar + "MenuButton\nwait 1\ntap ShopRoot/ShopMainMenu/MainMenuButton\nwait 1");
		Assert.Contains("control ShopRoot/MainMenuYesNoPrompt/YesButton", run.Show());
		// No on the main menu prompt returns to the shop menu. On this platform the options dialog
		// is the PC one, never the iOS one.
		run.Do("tap ShopRoot/MainMenuYesNoPrompt/NoButton\nwait 1");
		Assert.Contains("control ShopRoot/ShopMainMenu/ResumeButton", run.Show());
		Assert.DoesNotContain("OptionsDialogIOS", run.Show());
		run.Do("tap ShopRoot/ShopMainMenu/OptionsButton\nwait 1");
		Assert.Contains("control ShopRoot/OptionsDialogPC/ApplyButton", run.Show());
		// Apply closes the options; the world map prompt's Yes then leaves the shop with time back
		// at normal speed.
		run.Do("tap ShopRoot/OptionsDialogPC/ApplyButton\nwait 1\ntap ShopRoot/ShopMainMenu/WorldMapButton\nwait 1\ntap ShopRoot/WorldMapYesNoPrompt/YesButton\nwait 2");
		Assert.Equal(ScreenManager.ScreenType.WorldMap, GameRun.CurrentScreen);
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void TheShopOpensToTheMouseOnlyOnceTheStartNotifierHasSlidAway()
	{
		// A 1-second wait leaves the notifier still on screen, so the hover and the first click
		// are ignored. The click's 2-second wait outlasts the notifier, after which a click opens
		// the window.
		GameRun run = Shop((profile, data) => data.m_moneyEarned = 1000, 1.0f);
		Assert.Contains("text ShopRoot/ShopStartNotifierWindow/Label: Welcome to the shop!", run.Show());
		Hover(run, Furniture + "Plant");
		Assert.False(Active(run, Furniture + "Plant (Next)"));
		run.Do("click " + Furniture + "Plant\nwait 2");
		Assert.False(Active(run, Purchase + "PurchaseButton"));

		Assert.False(Active(run, "ShopRoot/ShopStartNotifierWindow"));
		run.Do("click " + Furniture + "Plant\nwait 1");
		Assert.True(Active(run, Purchase + "PurchaseButton"));
	}

	[Fact]
	public void HoverPreviewsOnlyAnOfferedUpgradeAndIsUndoneWhenTheMouseLeavesOrAWindowOpens()
	{
		// At Rank1 the plant goes no further than its first version; the given sofa has an upgrade.
		GameRun run = Shop((profile, data) => profile.AddPurchaseData(Game.CurrentLocation, "Plant", new ProfileManager.PlayerProfile.PurchaseData { m_version = 0 }));
		// The owned plant has nothing more on offer at Rank1, so no upgrade object is made and
		// clicking opens no window.
		Hover(run, Furniture + "Plant");
		Assert.True(Active(run, Furniture + "Plant (Current)"));
		Assert.Null(run.Find(Furniture + "Plant (Upgrade)"));
		run.Do("click " + Furniture + "Plant\nwait 1");
		Assert.DoesNotContain(Purchase, run.Show());

		Hover(run, Furniture + "Sofa");
		Assert.True(Active(run, Furniture + "Sofa (Upgrade)"));
		Assert.False(Active(run, Furniture + "Sofa (Current)"));
		// Moving the mouse to the screen origin takes it off the sofa, and one frame undoes the
		// preview.
		Engine.SetMousePosition(Vector3.zero);
		run.Host.Frame();
		Assert.True(Active(run, Furniture + "Sofa (Current)"));
		Assert.False(Active(run, Furniture + "Sofa (Upgrade)"));

		Hover(run, Furniture + "Sofa");
		// Opening the menu also undoes a preview that is showing.
		run.Do("tap " + TopBar + "MenuButton\nwait 1");
		Assert.True(Active(run, Furniture + "Sofa (Current)"));
		Assert.False(Active(run, Furniture + "Sofa (Upgrade)"));
	}

	[Fact]
	public void WithTooLittleMoneyOnlyTheCantAffordButtonShowsAndNothingIsSpent()
	{
		// 600 is short of the sofa upgrade's 800 but enough for the 500 plant.
		GameRun run = Shop((profile, data) => data.m_moneyEarned = 600);
		run.Do("click " + Furniture + "Sofa\nwait 1");
		string show = run.Show();
		Assert.Contains("control " + Purchase + "CantAffordButton", show);
		Assert.Contains("text " + Purchase + "CantAffordLabel: You can't afford this yet.", show);
		Assert.DoesNotContain(Purchase + "PurchaseButton", show);
		Assert.DoesNotContain(Purchase + "CancelButton", show);
		run.Do("tap " + Purchase + "CantAffordButton\nwait 1");
		Assert.DoesNotContain(Purchase, run.Show());
		Assert.Null(Bought("Sofa"));

		// The next item the money is enough for offers buy and cancel again.
		run.Do("click " + Furniture + "Plant\nwait 1");
		show = run.Show();
		Assert.Contains("control " + Purchase + "PurchaseButton", show);
		Assert.DoesNotContain(Purchase + "CantAfford", show);
		// Cancel buys nothing, and the money stays at 600.
		run.Do("tap " + Purchase + "CancelButton\nwait 1");
		Assert.Null(Bought("Plant"));
		Assert.Contains("text " + TopBar + "MoneyAvailableLabel: $600", run.Show());
	}

	[Fact]
	public void AnUpgradeIsOfferedFromTheStoredVersionAndRaisesIt()
	{
		GameRun run = Shop((profile, data) =>
		{
			// At Rank2 the plant's next version is offered at 1000, which spends all 1000 and
			// leaves $0.
			data.m_serviceRank = RankManager.ServiceRank.Rank2;
			data.m_moneyEarned = 1000;
			profile.AddPurchaseData(Game.CurrentLocation, "Plant", new ProfileManager.PlayerProfile.PurchaseData { m_version = 0 });
		});
		// Prices are shown with a thousands separator.
		Assert.Contains("text " + Furniture + "Plant (Current)/ItemPriceTag(Clone)/PriceVariable: $1,000", run.Show());
		run.Do("click " + Furniture + "Plant\nwait 1");
		Assert.Contains("text " + Purchase + "HeaderLabel: Palm tree", run.Show());
		run.Do("tap " + Purchase + "PurchaseButton\nwait 1");
		Assert.Equal(1, Bought("Plant").m_version);
		Assert.Contains("text " + TopBar + "MoneyAvailableLabel: $0", run.Show());
		// With version 1 owned, the plant has no price tag left.
		Assert.DoesNotContain("Plant (Current)/ItemPriceTag", run.Show());
	}

	/// <summary>
	/// Buys what the shop offers until no price tag is left; a sell-out counts only the versions of
	/// the last rank.
	/// </summary>
	[Theory]
	[InlineData(RankManager.ServiceRank.Rank1, 2, false)]
	[InlineData(RankManager.ServiceRank.Rank2, 3, true)]
	public void BuyingEveryOfferedVersionSellsOutOnlyWhenNoRankOffersMore(RankManager.ServiceRank rank, int purchases, bool soldOut)
	{
		GameRun run = Shop((profile, data) =>
		{
			data.m_serviceRank = rank;
			// 5000 covers every version on offer.
			data.m_moneyEarned = 5000;
		});
		int bought = 0;
		// The regex takes the item name in front of the first tagged state object, and each pass
		// buys it. At Rank1 that means the plant and the sofa upgrade; Rank2 also offers the
		// plant's second version, giving three purchases and the sell-out trophy.
		for (Match tag; (tag = Regex.Match(run.Show(), "Furniture/(\\w+) \\([^)]*\\)/ItemPriceTag")).Success; ++bought)
		{
			// Guard against an endless loop: no more than five purchases.
			Assert.True(bought < 5);
			Buy(run, tag.Groups[1].Value);
		}
		Assert.Equal(purchases, bought);
		Assert.Equal(soldOut, TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy04_Location01_SellOut));
	}

	[Fact]
	public void TheAgencyStandsTheHighestOwnedVersionsButTheTutorialOnlyTheGivenOnes()
	{
		GameRun run = Profile((profile, data) =>
		{
			data.m_serviceRank = RankManager.ServiceRank.Rank2;
			// Stored version 1 stands as _Version2, one above the stored number, and the bare base
			// object is absent in the working day.
			profile.AddPurchaseData(Game.CurrentLocation, "Plant", new ProfileManager.PlayerProfile.PurchaseData { m_version = 1 });
			profile.AddPurchaseData(Game.CurrentLocation, "Sofa", new ProfileManager.PlayerProfile.PurchaseData { m_version = 1 });
		});
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.InGame);
		run.Do("wait 2");
		Assert.True(Active(run, Furniture + "Plant_Version2"));
		Assert.True(Active(run, Furniture + "Sofa_Version2"));
		Assert.Null(run.Find(Furniture + "Plant"));

		// The tutorial agency shows only the given sofa's first version, whatever the profile
		// owns.
		ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.InGameTutorial);
		run.Do("wait 2");
		Assert.True(Active(run, Furniture + "Sofa_Version1"));
		Assert.Null(run.Find(Furniture + "Sofa_Version2"));
		Assert.Null(run.Find(Furniture + "Plant_Version2"));
	}
}
