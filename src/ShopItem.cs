/*
 * Turns one item placement into the models shown for it, based on the player's service rank at the
 * current location and their purchase record. CreateShopVersions builds the shop models and
 * registers them with the Shop: the owned version plus the next upgrade, or a preview plus version
 * 0. CreateInGameVersion replaces the placement with the owned version's prefab. Both start at
 * version 0 if any rank up to the current one gives the item, and raise it to the purchased
 * version when that is higher.
 */
using UnityEngine;
using System;

public class ShopItem : Base
{
    #region Update & LateUpdate
    #endregion
    #region Other Functions

    #region Miscellaneous Unity Functions

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_uniqueItemName = null;
        m_itemRankData = null;
        m_previewVersion = null;
        m_version = null;
    }

    #endregion
    #region Shop Functions

    /// <summary>
    /// The placement is destroyed whether or not a model is created, so an unowned item disappears
    /// from play.
    /// </summary>
    public void CreateInGameVersion()
    {
        GameObject gameObject = GetInGameVersionToCreate();

        if ( gameObject != null )
        {
            GameObject createdGameObject = (GameObject)Instantiate( gameObject );
            createdGameObject.transform.parent = transform.parent;
            createdGameObject.transform.localPosition = transform.localPosition;
            // Copying the prefab's name stops the instance from carrying the clone suffix that
            // Instantiate adds.
            createdGameObject.name = gameObject.name;
        }

        Destroy( base.gameObject );
    }

    /// <summary>
    /// Example: at rank 2, with rank 1 giving the item, the version starts at 0, and a purchase
    /// record of 3 raises it to 3. In the career tutorial purchase data is skipped. Returns null
    /// while the version stays -1.
    /// </summary>
    private GameObject GetInGameVersionToCreate()
    {
        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;

        // Find the current version of the object
        RankManager.ServiceRank currentServiceRank = currentPlayerProfile.GetServiceRank(Game.CurrentLocation);

        int versionNumber = -1;

        // m_itemRankData needs an entry for every rank from 0 through the current one.
        for (int i = 0; i <= (int)currentServiceRank; ++i)
        {
            if (m_itemRankData[i].m_isGiven)
            {
                versionNumber = 0;
                break;
            }
        }

        if ( Game.GameModeType != Global.GameModeType.CareerTutorial )
        {
            ProfileManager.PlayerProfile.PurchaseData purchaseData = currentPlayerProfile.GetPurchaseData(Game.CurrentLocation, m_uniqueItemName);

            if (purchaseData != null)
            {
                if (purchaseData.m_version > versionNumber)
                {
                    versionNumber = purchaseData.m_version;
                }
            }
        }
        
        if (versionNumber > -1)
        {
            return m_version[versionNumber].m_versionPrefab;
        }

        return null;
    }


    /// <summary>
    /// Every model is placed at the placement's parent and local position. The placement is then
    /// hidden and serves only as the template.
    /// </summary>
    public void CreateShopVersions(Shop shop)
    {
        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;

        // Find the current version of the object
        RankManager.ServiceRank currentServiceRank = currentPlayerProfile.GetServiceRank(Game.CurrentLocation);

        int versionNumber = -1;

        for (int i = 0; i <= (int)currentServiceRank; ++i)
        {
            if (m_itemRankData[i].m_isGiven)
            {
                versionNumber = 0;
                break;
            }
        }

        ProfileManager.PlayerProfile.PurchaseData purchaseData = currentPlayerProfile.GetPurchaseData(Game.CurrentLocation, m_uniqueItemName);

        if (purchaseData != null)
        {
            if (purchaseData.m_version > versionNumber)
            {
                versionNumber = purchaseData.m_version;
            }
        }
        
        if (versionNumber > -1)
        {
            GameObject gameObject = (GameObject)Instantiate(m_version[versionNumber].m_versionPrefab);
            gameObject.transform.parent = transform.parent;
            gameObject.transform.localPosition = transform.localPosition;
            gameObject.name = name + " (Current)";

            shop.AddItem
            (
                this,
                gameObject,
                Shop.VersionType.CurrentVersion,
                versionNumber
            );

            // An upgrade is offered only while next is below the current rank's maxVersion. Full
            // upgrade compares next with the last rank's maxVersion instead. Example: version 2,
            // current rank max 3, last rank max 5: no upgrade is shown, but the item is not fully
            // upgraded.
            int next = versionNumber + 1;

            if ( next < m_itemRankData[ (int)currentServiceRank ].m_maxVersion )
            {
                gameObject = (GameObject)Instantiate(m_version[next].m_versionPrefab);
                gameObject.transform.parent = transform.parent;
                gameObject.transform.localPosition = transform.localPosition;
                gameObject.name = name + " (Upgrade)";

                shop.AddItem
                (
                    this,
                    gameObject,
                    Shop.VersionType.NextVersion,
                    next
                );
            }

            // The flag is only ever set here, never cleared.
            if ( next >= m_itemRankData[ m_itemRankData.Length - 1 ].m_maxVersion )
            {
                m_isFullUpgraded = true;
            }
        }
        else if ( m_itemRankData[(int)currentServiceRank].m_isAvailableToBuy )
        {
            GameObject gameObject = (GameObject)Instantiate(m_previewVersion);
            gameObject.transform.parent = transform.parent;
            gameObject.transform.localPosition = transform.localPosition;
            gameObject.name = name + " (Current Preview)";

            shop.AddItem
            (
                this,
                gameObject,
                Shop.VersionType.CurrentVersion,
                -1
            );

            gameObject = (GameObject)Instantiate(m_version[0].m_versionPrefab);
            gameObject.transform.parent = transform.parent;
            gameObject.transform.localPosition = transform.localPosition;
            gameObject.name = name + " (Next)";

            shop.AddItem
            (
                this,
                gameObject,
                Shop.VersionType.NextVersion,
                0
            );
        }

        base.gameObject.SetActiveRecursively(false);
    }

    #endregion
    #endregion
    #region Public Properties

    public bool IsFullyUpgraded
    {
        get { return m_isFullUpgraded; }
    }

    #endregion

    #region Public Classes

    [Serializable]
    public class ItemRankData
    {
        #region Constructors

        public ItemRankData() { }

        #endregion
        #region Public Fields

        public bool m_isGiven;
        public bool m_isAvailableToBuy;
        /// <summary>
        /// Exclusive upper bound on the version numbers offered while the player holds this rank.
        /// </summary>
        public int m_maxVersion;

        #endregion
    }

    [Serializable]
    public class Version
    {
        #region Constructors

        public Version() { }

        ~Version()
        {
            m_versionPrefab = null;
            m_headerString = null;
            m_bodyString = null;
        }

        #endregion
        #region Public Fields

        public int m_price;
        public GameObject m_versionPrefab;
        public string m_headerString;
        public string m_bodyString;

        #endregion
    }

    #endregion

    #region Public Fields

    public string m_uniqueItemName = string.Empty;

    public string m_crystalGiftId = string.Empty;

    public ItemRankData[] m_itemRankData;

    public GameObject m_previewVersion;

    public Version[] m_version;

    public bool m_isCrystalGift;

    #endregion

    #region Private Fields

    private bool m_isFullUpgraded;

    #endregion
}
