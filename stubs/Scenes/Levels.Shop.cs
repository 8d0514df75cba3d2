// Stand-in for the lost Shop scene (stubs/Scenes): the agency's furniture as shop items (each with its
// preview, versions, prices and text keys), ShopRoot with the shop, the top bar (money, appeal bar,
// menu and play buttons), the shop menu with its prompts and options, the purchase window, the gift
// window and the start notifier. The same furniture stands in the agency stage (ShopFurniture).
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	private static void Shop()
	{
		ScreenRoots();
		LocationBackground();
		GameObject stage = Root("StageRoot");
		Add<StageRoot>(stage).m_musicTracks = new AudioClip[] { new AudioClip() };
		ShopFurniture(stage);

		GameObject root = Root("ShopRoot");
		ShopRoot shopRoot = Add<ShopRoot>(root);
		shopRoot.m_musicTracks = new AudioClip[] { new AudioClip() };
		GameObject prefabs = Child(root, "Prefabs");
		GameObject particles = Prefab(prefabs, "ParticleSystem");

		Shop shop = Child<Shop>(root, "Shop");
		shop.m_upgradeEffectPrefab = Prefab(prefabs, "UpgradeEffect");
		shop.m_purchaseEffectPrefab = Prefab(prefabs, "PurchaseEffect");
		shop.m_itemPriceTagPrefab = Prefab(prefabs, "ItemPriceTag");
		Child<BMTextMesh>(shop.m_itemPriceTagPrefab, "PriceVariable");
		shopRoot.m_shop = shop;

		ShopMainMenu menu = Child<ShopMainMenu>(root, "ShopMainMenu");
		menu.m_optionsDialogPC = MenuDialogs(root, menu, out menu.m_mainMenuYesNoPrompt, out menu.m_worldMapYesNoPrompt);
		menu.m_optionsDialogIOS = Child<InGameOptionsDialogIOS>(root, "OptionsDialogIOS");

		// The bar is made before the top bar (TopBar).
		ProgressBarAdvanced appealBar = ProgressBar(root, "AppealProgressBar");
		ShopTopInterfaceBar topBar = TopBar<ShopTopInterfaceBar>(root, appealBar);
		topBar.m_appealProgressBar = appealBar;
		topBar.m_shopMainMenu = menu;
		topBar.m_addAppealTrailPrefab = topBar.m_progressBarGlintPrefab = particles;
		topBar.m_appealProgressBarBadge = Child<PackedSprite>(topBar.gameObject, "AppealProgressBarBadge");
		Add<RenderQueue>(topBar.m_appealProgressBarBadge.gameObject).m_renderType = RenderQueue.RenderType.InterfaceTopBar;
		shopRoot.m_shopTopInterfaceBar = topBar;

		ShopPurchaseWindow purchase = Child<ShopPurchaseWindow>(root, "ShopPurchaseWindow");
		purchase.m_cantAffordLabel = Child<BMTextMesh>(purchase.gameObject, "CantAffordLabel");
		purchase.m_cantAffordLabel.m_text = "STR_SHOP_CANT_AFFORD";
		shopRoot.m_shopPurchaseWindow = purchase;

		NotifierWindow notifier = Child<NotifierWindow>(root, "ShopStartNotifierWindow");
		Child<BMTextMesh>(notifier.gameObject, "Label").m_text = "STR_SHOP_START";
		shopRoot.m_shopStartNotifierWindow = notifier;

		Fill(shopRoot);
		Add<ShopScreen>(root);
		Add<GameModeShop>(root);
	}

	/// <summary>
	/// The furniture that can be bought for the agency, over the desks: a plant to buy (its second
	/// version offered from Rank2 on) and a sofa given at Rank1 that can be upgraded once.
	/// </summary>
	private static void ShopFurniture(GameObject stage)
	{
		GameObject furniture = Child(stage, "Furniture");
		GameObject prefabs = Child(furniture, "Prefabs");
		FurnitureItem(furniture, prefabs, "Plant", -300.0f, false, new[] { 1, 2, 2, 2, 2 }, 500, 1000);
		FurnitureItem(furniture, prefabs, "Sofa", 300.0f, true, new[] { 2, 2, 2, 2, 2 }, 0, 800);
	}

	/// <summary>
	/// A shop item at x over the desks; maxVersions holds its cap per service rank. Its versions (and
	/// its preview) take clicks on the MouseOver layer, which the shop picks.
	/// </summary>
	private static void FurnitureItem(GameObject furniture, GameObject prefabs, string name, float x, bool givenAtRank1, int[] maxVersions, params int[] prices)
	{
		ShopItem item = Child<ShopItem>(furniture, name);
		item.transform.localPosition = new Vector3(x, 350.0f, 0.0f);
		item.m_uniqueItemName = name;
		item.m_previewVersion = FurniturePrefab(prefabs, name + "_Preview");
		item.m_itemRankData = new ShopItem.ItemRankData[maxVersions.Length];
		for (int rank = 0; rank < maxVersions.Length; ++rank)
		{
			item.m_itemRankData[rank] = new ShopItem.ItemRankData { m_isGiven = givenAtRank1 && rank == 0, m_isAvailableToBuy = true, m_maxVersion = maxVersions[rank] };
		}
		item.m_version = new ShopItem.Version[prices.Length];
		for (int i = 0; i < prices.Length; ++i)
		{
			string key = "STR_SHOP_" + name.ToUpperInvariant() + "_0" + (i + 1);
			item.m_version[i] = new ShopItem.Version { m_price = prices[i], m_versionPrefab = FurniturePrefab(prefabs, name + "_Version" + (i + 1)), m_headerString = key + "_HEADER", m_bodyString = key + "_BODY" };
		}
	}

	private static GameObject FurniturePrefab(GameObject prefabs, string name)
	{
		GameObject go = Prefab(prefabs, name);
		go.layer = (int)Global.Layer.MouseOver;
		Add<MeshRenderer>(go);
		Add<BoxCollider>(go).size = new Vector3(150.0f, 100.0f, 10.0f);
		return go;
	}
}
