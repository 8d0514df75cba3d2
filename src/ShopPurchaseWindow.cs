/*
 * A popup that offers the next version of a shop item. Setup stores the group and version, fills
 * the header, body and price, and shows a pooled model of that version. ShowWindow then compares
 * the player's money with the price to choose which buttons appear. Purchase hands the stored pair
 * to the Shop on the current ShopRoot, while cancel and the can't-afford button only close. Setup
 * must run before ShowWindow, because ShowWindow reads the stored pair.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopPurchaseWindow : Window
{
    #region Update & LateUpdate

    #endregion
    #region Other Functions

    #region Miscellaneous Unity Functions

    public override void Awake()
    {
        // Cleared first, so the first Setup has no pooled model to return.
        m_shopObject = null;
        base.Awake();

        m_purchaseButton.SetInputDelegate(ButtonInputDelegate);
        m_cancelButton.SetInputDelegate(ButtonInputDelegate);
        m_cantAffordButton.SetInputDelegate(ButtonInputDelegate);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_purchaseAudioClip = null;

        m_purchaseButton = null;
        m_cancelButton = null;
        m_cantAffordButton = null;
       
        m_headerLabel = null;
        m_bodyLabel = null;
        m_priceLabel = null;
        m_cantAffordLabel = null;

        m_groupToPurchaseFrom = null;
        m_versionToPurchase = null;

        m_shopObject = null;
    }

    #endregion
    #region UI Callbacks

    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_purchaseButton)
            {
                // The purchase clip plays at the parent's transform.
                AudioManager.Instance.Play(m_purchaseAudioClip, transform.parent.transform);

                ShopRoot shopRoot = (ScreenManager.Instance.CurrentScreen as ShopScreen).ShopRoot;
                // PurchaseItem checks the money again and destroys the group's models, so a fresh
                // Setup is needed before this window opens again.
                shopRoot.m_shop.PurchaseItem(m_groupToPurchaseFrom, m_versionToPurchase);

                CloseWindow();
            }

            else if (pointerInfo.targetObj == m_cantAffordButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
            }

            else if (pointerInfo.targetObj == m_cancelButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                CloseWindow();
            }
        }
    }

    #endregion
    #region Window Callbacks

    /// <summary>
    /// Equal money counts as enough. Example: with 500 available and a price of 750, purchase and
    /// cancel are hidden, leaving the can't-afford button and label. With 750 or more, the
    /// can't-afford pair is hidden instead.
    /// </summary>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        // Can the player afford this version?
        ShopItem shopItem = m_groupToPurchaseFrom.m_shopItem;
        ProfileManager.PlayerProfile currentPlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        int moneyAvailable = currentPlayerProfile.GetMoneyAvailable(Game.CurrentLocation);
        int moneyRequired = shopItem.m_version[m_versionToPurchase.m_versionNumber].m_price;

        if (moneyAvailable >= moneyRequired)
        {
            m_cantAffordButton.gameObject.SetActiveRecursively(false);
            m_cantAffordLabel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            m_purchaseButton.gameObject.SetActiveRecursively(false);
            m_cancelButton.gameObject.SetActiveRecursively(false);
        }

        // The window grows from zero to its default scale over half a second, ignoring time scale
        // so it also animates while paused.
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("x", m_defaultLocalScale.x,
                                                "y", m_defaultLocalScale.y,
                                                "z", m_defaultLocalScale.z,
                                                "time", .5f,
                                                "easetype", iTween.EaseType.easeOutQuint,
                                                "ignoretimescale", true));
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        // When the shrink ends, iTween calls WindowClosed on this GameObject.
        iTween.ScaleTo(gameObject, iTween.Hash("x", 0f,
                                                "y", 0f,
                                                "z", 0f,
                                                "time", .5f,
                                                "easetype", iTween.EaseType.easeOutQuint,
                                                "oncomplete", "WindowClosed",
                                                "ignoretimescale", true));
    }

    #endregion
    #region Setup

    /// <summary>
    /// The version number indexes the ShopItem's version table for texts, price and prefab. Shop
    /// passes the group's next version, which is 0 or more.
    /// </summary>
    public void Setup(Shop.ItemVersionGroup groupToPurchaseFrom, Shop.ItemVersion versionToPurchase)
    {
        ShopItem shopItem           = groupToPurchaseFrom.m_shopItem;
        int versionNumber           = versionToPurchase.m_versionNumber;
        
        m_groupToPurchaseFrom       = groupToPurchaseFrom;
        m_versionToPurchase         = versionToPurchase;

        m_headerLabel.Text          = TextManager.Instance.GetText( shopItem.m_version[versionNumber].m_headerString );
        m_bodyLabel.Text            = TextManager.Instance.GetText( shopItem.m_version[versionNumber].m_bodyString );
                                      
        m_priceLabel.Text           = Global.ToMoneyString(shopItem.m_version[versionNumber].m_price);

        // Returning the previous model first means repeated Setup calls hold at most one pooled
        // model.
        if (m_shopObject != null)
        {
            ObjectPoolManager.Instance.DestroyPooled(m_shopObject);
            m_shopObject = null;
        }

        // The preview model comes from the pool. A miss leaves m_shopObject null, and then no
        // model is shown.
        m_shopObject = ObjectPoolManager.Instance.CreatePooled(shopItem.m_version[versionNumber].m_versionPrefab);

        if ( m_shopObject != null )
        {
            m_shopObject.transform.parent = transform;
            m_shopObject.transform.rotation = Quaternion.Euler( 0, 180, 0 );

            GameObject currentObject = m_shopObject;
            // For a Character, render settings and layer go on its FrontObject instead of the
            // root.
            Character characterComponent = m_shopObject.GetComponent<Character>();
            if (characterComponent != null)
            {
                currentObject = characterComponent.FrontObject;
            }

            RenderQueue renderQueue = currentObject.GetComponent<RenderQueue>();
            if (renderQueue == null)
            {
                renderQueue = currentObject.gameObject.AddComponent(typeof(RenderQueue)) as RenderQueue;
            }

            currentObject.gameObject.layer = m_shopObject.transform.parent.gameObject.layer;
            renderQueue.m_renderType = RenderQueue.RenderType.InterfaceWindow;
            renderQueue.m_renderOffset = 3;
            // This applies the render type and offset assigned just above, so they must be set
            // first.
            renderQueue.SetMaterialRenderQueueOrder();
            m_shopObject.transform.localPosition = Vector3.zero;
            // Local position and scale are set after parenting, so the model sits at the window's
            // origin at the window's scale.
            m_shopObject.transform.localScale = Vector3.one;
        }
    }

    #endregion
    #endregion
    #region Public Properties
    #endregion

    #region Public Fields

    public AudioClip m_purchaseAudioClip;

    public UIButton m_purchaseButton;
    public UIButton m_cancelButton;
    public UIButton m_cantAffordButton;

    public BMTextMesh m_headerLabel;
    public BMTextMesh m_bodyLabel;
    public BMTextMesh m_priceLabel;
    public BMTextMesh m_cantAffordLabel;

    #endregion
    #region Private Fields

    private Shop.ItemVersionGroup m_groupToPurchaseFrom;
    private Shop.ItemVersion m_versionToPurchase;

    private GameObject m_shopObject;

    #endregion
}
