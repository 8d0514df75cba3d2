/*
 * Holds the shop scene's references: the Shop, the top bar, the purchase, gift and notifier
 * windows, and the music tracks. Shop and ShopPurchaseWindow reach these through the current
 * ShopScreen.
 */
using UnityEngine;

public class ShopRoot : Base
{
    #region Update & LateUpdate
    #endregion
    #region Other Functions

    #region Miscellaneous Unity Functions

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_musicTracks = null;

        m_shop = null;
        m_shopTopInterfaceBar = null;

        m_shopPurchaseWindow = null;
        m_shopGiftWindow = null;

        m_shopStartNotifierWindow = null;
    }

    #endregion
    #endregion
    #region Public Fields

    public AudioClip[] m_musicTracks;

    public Shop m_shop;
    public ShopTopInterfaceBar m_shopTopInterfaceBar;

    public ShopPurchaseWindow m_shopPurchaseWindow;
    public ShopGiftWindow m_shopGiftWindow;

    public NotifierWindow m_shopStartNotifierWindow;

    #endregion
}
