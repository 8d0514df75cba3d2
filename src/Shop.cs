/*
 * Tracks each shop item's models on screen, turns clicks on them into purchase offers, and applies
 * purchases to the player profile. In Awake each ShopItem builds its models and registers them
 * through AddItem. AddItem files each model in an ItemVersionGroup keyed by its ShopItem, and in a
 * reverse map keyed by the model's GameObject. A click resolves its group through that map and
 * opens ShopRoot's purchase window for the next version. That window calls PurchaseItem, which
 * records the purchase, destroys the group's models and has the ShopItem rebuild them.
 * CreateEffectsForGroup then decorates the new models.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop : Base
{
    #region Update & LateUpdate
    #endregion
    #region Other Functions

    #region Miscellaneous Unity Functions

    /// <summary>
    /// Both maps must exist before the ShopItem loop, because CreateShopVersions calls back into
    /// AddItem. The flag starts true and any item not yet fully upgraded clears it. IsFullyUpgraded
    /// is read after CreateShopVersions, since that call is what sets it. Effects are added only
    /// once all groups are filled.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Set up dictionaries
        m_items = new Dictionary<ShopItem, ItemVersionGroup>();
        m_gameObjectItemGroupMap = new Dictionary<GameObject, ItemVersionGroup>();

        m_purchasedAllItems = true;

        // Find all the shop items
        ShopItem[] shopItems = FindObjectsOfType(typeof(ShopItem)) as ShopItem[];
        
        foreach (ShopItem shopItem in shopItems)
        {
            shopItem.CreateShopVersions(this);

            if (!shopItem.IsFullyUpgraded)
            {
                m_purchasedAllItems = false;
            }
        }

        foreach (KeyValuePair<ShopItem, ItemVersionGroup> kvp in m_items)
        {
            CreateEffectsForGroup(kvp.Value);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_upgradeEffectPrefab = null;
        m_purchaseEffectPrefab = null;
        m_itemPriceTagPrefab = null;
        m_stationSelectAudioClip = null;
        m_cashEffectGroup = null;
        m_plusArrowEffectGroup = null;

        m_items = null;
        m_gameObjectItemGroupMap = null;
    }

    #endregion
    #region Item Version Functions

    /// <summary>
    /// A group is created the first time its ShopItem registers a model and is reused afterwards,
    /// so a rebuild after a purchase refills the same group that PurchaseItem cleared. Only the
    /// CurrentVersion model is left active. The next-version model stays hidden and serves only as
    /// lookup data.
    /// </summary>
    public void AddItem(ShopItem shopItem, GameObject gameObject, VersionType versionType, int versionNumber)
    {
        ItemVersionGroup itemGroup = null;
        if (!m_items.TryGetValue(shopItem, out itemGroup))
        {
            itemGroup = new ItemVersionGroup();
            itemGroup.m_shopItem = shopItem;

            m_items.Add(shopItem, itemGroup);
        }

        ItemVersion itemVersion = new ItemVersion();
        itemVersion.m_versionType = versionType;
        itemVersion.m_versionNumber = versionNumber;
        itemVersion.m_gameObject = gameObject;

        itemGroup.m_itemVersions.Add(itemVersion);

        // Dictionary.Add throws on a duplicate key, so each GameObject can be registered once.
        // PurchaseItem removes the old keys before a rebuild adds new ones.
        m_gameObjectItemGroupMap.Add(gameObject, itemGroup);

        if (versionType == VersionType.CurrentVersion)
        {
            gameObject.SetActiveRecursively(true);
        }
        else
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Looks up the group through the GameObject map, then scans its versions for the entry holding
    /// that exact object. Returns false, with both outputs null, for any object that is not a
    /// registered model.
    /// </summary>
    public bool GetShopItemData(GameObject gameObject, out ItemVersionGroup retItemGroup, out ItemVersion retVersion)
    {
        ItemVersionGroup itemGroup = null;

        retItemGroup = null;
        retVersion = null;

        if (m_gameObjectItemGroupMap.TryGetValue(gameObject, out itemGroup))
        {
            foreach (ItemVersion itemVersion in itemGroup.m_itemVersions)
            {
                if (itemVersion.m_gameObject == gameObject)
                {
                    retItemGroup = itemGroup;
                    retVersion = itemVersion;

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clicks on unregistered objects, or on items with no next version at this rank, do nothing.
    /// ShopRoot is reached through the current screen, so this must run only while that screen is a
    /// ShopScreen. Otherwise the as cast yields null and the property access throws.
    /// </summary>
    public void MousePressedOnGameObject(GameObject gameObject)
    {
        ItemVersionGroup itemGroup = null;
        ItemVersion itemVersion = null;
        
        if (!GetShopItemData(gameObject, out itemGroup, out itemVersion))
        {
            return;
        }

        ItemVersion nextItemVersion = itemGroup.GetNextVersion();

        if (nextItemVersion == null)
        {
            return;
        }

        ShopRoot shopRoot = (ScreenManager.Instance.CurrentScreen as ShopScreen).ShopRoot;
        // Setup must come first, because ShowWindow reads the stored group and version to decide
        // affordability.
        shopRoot.m_shopPurchaseWindow.Setup(itemGroup, nextItemVersion);
        shopRoot.m_shopPurchaseWindow.ShowWindow(true);

        AudioManager.Instance.Play(m_stationSelectAudioClip, transform);
    }

    /// <summary>
    /// The price is taken from the ShopItem's version table at the purchased version number. If the
    /// player has too little money at this location, nothing changes.
    /// </summary>
    public void PurchaseItem(ItemVersionGroup itemVersionGroup, ItemVersion itemVersion)
    {
        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        int price = itemVersionGroup.m_shopItem.m_version[itemVersion.m_versionNumber].m_price;

        // Make sure that the player has enough money
        if (price > currentPlayerProfile.GetMoneyAvailable(Game.CurrentLocation))
        {
            // Try to exploit, waste of time
            return;
        }

        // Apply changes in money spent at the shop
        ProfileManager.PlayerProfile.LocationData locationData = currentPlayerProfile.GetLocationData(Game.CurrentLocation);
        // Available money is read again after the spend is recorded, so the bar shows the new
        // balance. The current model is used for appeal and for the effect position before it is
        // destroyed below. Example: a model at z 5 gets its effects at z 25.
        if (locationData != null)
        {
            locationData.m_moneySpent += price;

            ShopRoot shopRoot = (ScreenManager.Instance.CurrentScreen as ShopScreen).ShopRoot;
            shopRoot.m_shopTopInterfaceBar.SetMoneyAvailableLabel(currentPlayerProfile.GetMoneyAvailable(Game.CurrentLocation));
            shopRoot.m_shopTopInterfaceBar.AddToAppeal(price, itemVersionGroup.GetCurrentVersion().m_gameObject);

            GameObject gameObject = itemVersionGroup.GetCurrentVersion().m_gameObject;
            Vector3 position = gameObject.transform.position + new Vector3(0, 0, 20);
            
            ParticleSystemManager.Instance.Play(m_cashEffectGroup, position, Quaternion.identity, transform);
            ParticleSystemManager.Instance.Play(m_plusArrowEffectGroup, position, Quaternion.identity, transform);
        }

        // The record keeps the highest version owned. Example: a stored 1 and a purchase of 2
        // gives 2, while a purchase of 1 against a stored 2 leaves 2.
        ProfileManager.PlayerProfile.PurchaseData purchaseData = currentPlayerProfile.GetPurchaseData(Game.CurrentLocation, itemVersionGroup.m_shopItem.m_uniqueItemName);
        if (purchaseData == null)
	    {
            purchaseData = new ProfileManager.PlayerProfile.PurchaseData();
            purchaseData.m_version = itemVersion.m_versionNumber;

            currentPlayerProfile.AddPurchaseData(Game.CurrentLocation, itemVersionGroup.m_shopItem.m_uniqueItemName, purchaseData);

        }
        else if (purchaseData.m_version < itemVersion.m_versionNumber)
        {
            purchaseData.m_version = itemVersion.m_versionNumber;
        }

        // Remove the need for that shop object
        foreach (ItemVersion removeItemVersion in itemVersionGroup.m_itemVersions)
        {
            m_gameObjectItemGroupMap.Remove(removeItemVersion.m_gameObject);
            Destroy(removeItemVersion.m_gameObject);
        }
        itemVersionGroup.m_itemVersions.Clear();

        // Create the new shop versions
        itemVersionGroup.m_shopItem.CreateShopVersions(this);

        // Create the new effects
        CreateEffectsForGroup(itemVersionGroup);
        
        // Once true the flag stays true. Otherwise all items are rechecked, because the rebuild
        // may have marked this one fully upgraded.
        if (!m_purchasedAllItems)
        {
            m_purchasedAllItems = true;
            foreach (KeyValuePair<ShopItem, ItemVersionGroup> kvp in m_items)
            {
                if (!kvp.Value.m_shopItem.IsFullyUpgraded)
                {
                    m_purchasedAllItems = false;
                }
            }
        }

        TrophyManager.Instance.UnlockTrophies( TrophyManager.UnlockType.ShopPurchase );
    }

    /// <summary>
    /// A negative version number marks the preview model of an unowned item, which gets the
    /// purchase marker plus a price tag when a next version exists. An owned model gets the upgrade
    /// marker and tag only when a next version exists. Example: a preview group with current -1 and
    /// next 0 shows the price of version 0.
    /// </summary>
    public void CreateEffectsForGroup(ItemVersionGroup itemVersionGroup)
    {
        ItemVersion currentItemVersion = itemVersionGroup.GetCurrentVersion();
        ItemVersion nextItemVersion = itemVersionGroup.GetNextVersion();
        if (currentItemVersion != null)
        {
            if (currentItemVersion.m_versionNumber < 0)
            {
                // The preview version
                GameObject gameObject = new GameObject();
                gameObject.name = "Effect root";
                gameObject.transform.parent = currentItemVersion.m_gameObject.transform;

                GameObject effectGameObject = (GameObject)Instantiate(m_purchaseEffectPrefab);
                effectGameObject.transform.parent = gameObject.transform;
                // The marker is parented before the root is moved, so the root's offset of 90 up
                // and 20 along z carries the marker with it.
                gameObject.transform.localPosition = new Vector3(0, 90, 20);

                // Having that preview version means that we are ready to purchase the next version
                if (nextItemVersion != null)
                {
                    effectGameObject = (GameObject)Instantiate(m_itemPriceTagPrefab);
                    effectGameObject.transform.parent = currentItemVersion.m_gameObject.transform;
                    effectGameObject.transform.localPosition = new Vector3(0, 50, 20);
                    effectGameObject.transform.localRotation = Quaternion.Euler(0, 0, -20);
                    effectGameObject.transform.localScale = new Vector3(-1, 1, 1);

                    int price = itemVersionGroup.m_shopItem.m_version[nextItemVersion.m_versionNumber].m_price;
                    // The tag prefab needs a child named PriceVariable with a BMTextMesh;
                    // otherwise FindChild returns null and this chain throws.
                    effectGameObject.transform.FindChild("PriceVariable").GetComponent<BMTextMesh>().Text = Global.ToMoneyString(price);
                }
            }
            // Otherwise we have bought the current version and we have another version to buy
            else if (nextItemVersion != null)
            {
                GameObject gameObject = new GameObject();
                gameObject.name = "Effect root";
                gameObject.transform.parent = currentItemVersion.m_gameObject.transform;

                GameObject effectGameObject = (GameObject)Instantiate(m_upgradeEffectPrefab);
                effectGameObject.transform.parent = gameObject.transform;
                gameObject.transform.localPosition = new Vector3(0, 90, 20);

                effectGameObject = (GameObject)Instantiate(m_itemPriceTagPrefab);
                effectGameObject.transform.parent = currentItemVersion.m_gameObject.transform;
                effectGameObject.transform.localPosition = new Vector3(0, 50, 20);
                effectGameObject.transform.localRotation = Quaternion.Euler(0, 0, -20);
                effectGameObject.transform.localScale = new Vector3(-1, 1, 1);
                
                int price = itemVersionGroup.m_shopItem.m_version[nextItemVersion.m_versionNumber].m_price;
                effectGameObject.transform.FindChild("PriceVariable").GetComponent<BMTextMesh>().Text = Global.ToMoneyString(price);
            }
        }
    }

    #endregion
    #endregion
    #region Public Properties

    public bool PurchasedAllItems
    {
        get { return m_purchasedAllItems; }
    }

    #endregion

    #region Public Classes

    /// <summary>
    /// Holds the models built for one ShopItem. CreateShopVersions adds one CurrentVersion entry
    /// and at most one NextVersion entry, and they are replaced after each purchase.
    /// </summary>
    public class ItemVersionGroup
    {
        #region Constructors

        public ItemVersionGroup()
        {
            m_itemVersions = new List<ItemVersion>();
        }

        ~ItemVersionGroup()
        {
            m_itemVersions = null;
        }

        #endregion
        #region Public Get Functions

        /// <summary>
        /// Returns the first CurrentVersion entry in list order, or null when there is none.
        /// </summary>
        public ItemVersion GetCurrentVersion()
        {
            foreach (ItemVersion itemVersion in m_itemVersions)
            {
                if (itemVersion.m_versionType == VersionType.CurrentVersion)
                {
                    return itemVersion;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches only a NextVersion entry numbered exactly one above the current entry. Example:
        /// current 2 pairs with next 3, and a preview's -1 pairs with 0. Callers read null as
        /// nothing left to buy.
        /// </summary>
        public ItemVersion GetNextVersion()
        {
            ItemVersion currentItemVersion = null;

            // Find the current version
            foreach (ItemVersion itemVersion in m_itemVersions)
            {
                if (itemVersion.m_versionType == VersionType.CurrentVersion)
                {
                    currentItemVersion = itemVersion;
                    break;
                }
            }

            if (currentItemVersion == null)
            {
                return null;
            }

            // Find the next version
            foreach (ItemVersion itemVersion in m_itemVersions)
            {
                if (itemVersion.m_versionType == VersionType.NextVersion && 
                    itemVersion.m_versionNumber == (currentItemVersion.m_versionNumber + 1))
                {
                    return itemVersion;
                }
            }

            return null;
        }

        #endregion
        #region Public Fields

        public ShopItem m_shopItem;
        public List<ItemVersion> m_itemVersions;

        #endregion
    }

    /// <summary>
    /// The constructor's None and -1 mark an entry that AddItem has not yet filled in.
    /// </summary>
    public class ItemVersion
    {
        #region Constructors
    
        public ItemVersion() 
        {
            m_versionType = VersionType.None;
            m_versionNumber = -1;
            m_gameObject = null;
        }

        ~ItemVersion()
        {
            m_gameObject = null;
        }

        #endregion
        #region Public Fields

        public VersionType m_versionType;
        public int m_versionNumber;
        public GameObject m_gameObject;

        #endregion
    }

    #endregion

    #region Public Enums

    public enum VersionType
    {
        None,
        CurrentVersion,
        NextVersion,
    }

    #endregion

    #region Public Fields

    public GameObject m_upgradeEffectPrefab;
    public GameObject m_purchaseEffectPrefab;
    public GameObject m_itemPriceTagPrefab;
    public AudioClip m_stationSelectAudioClip;
    
    public EffectGroup m_cashEffectGroup;
    public EffectGroup m_plusArrowEffectGroup;

    #endregion

    #region Private Fields

    private bool m_purchasedAllItems;

    private Dictionary<ShopItem, ItemVersionGroup> m_items = null;
    /// <summary>
    /// Resolves clicked models to their groups. PurchaseItem removes entries when it destroys the
    /// models.
    /// </summary>
    private Dictionary<GameObject, ItemVersionGroup> m_gameObjectItemGroupMap = null;

    #endregion
}
