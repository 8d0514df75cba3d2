/*
 * A popup that shows one version of a shop item, with its texts, price and a pooled 3D model, and
 * scales itself open and shut. Setup stores the group and version, fills the labels and swaps the
 * model, while ShowWindow and CloseWindow only animate. Both buttons play a click and close the
 * window.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopGiftWindow : Window
{
    #region Update & LateUpdate

    #endregion
    #region Other Functions

    #region Miscellaneous Unity Functions

    /// <summary>
    /// The model field is cleared first, so the first Setup finds nothing to return to the pool.
    /// </summary>
    public override void Awake()
    {
        m_shopObject = null;
        base.Awake();

        m_giftButton.SetInputDelegate(ButtonInputDelegate);
        m_cancelButton.SetInputDelegate(ButtonInputDelegate);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_purchaseAudioClip = null;

        m_giftButton = null;
        m_cancelButton = null;

        m_headerLabel = null;
        m_bodyLabel = null;
        m_priceLabel = null;

        m_groupToPurchaseFrom = null;
        m_versionToPurchase = null;

        m_shopObject = null;
    }

    #endregion
    #region UI Callbacks

    /// <summary>
    /// Only taps are handled; other events and taps on other targets do nothing.
    /// </summary>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_giftButton)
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
    /// The window starts at zero scale and grows to its default over half a second. Ignoretimescale
    /// keeps the animation running while game time is paused.
    /// </summary>
    public override void ShowWindow(bool modal)
    {
        base.ShowWindow(modal);

        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("x", m_defaultLocalScale.x,
                                                "y", m_defaultLocalScale.y,
                                                "z", m_defaultLocalScale.z,
                                                "time", .5f,
                                                "easetype", iTween.EaseType.easeOutQuint,
                                                "ignoretimescale", true));
    }

    /// <summary>
    /// When the shrink ends, iTween calls WindowClosed on this GameObject.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();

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
    /// The version number indexes the ShopItem's version table for the text keys, price and prefab,
    /// so it must be a valid index.
    /// </summary>
    public void Setup(Shop.ItemVersionGroup groupToPurchaseFrom, Shop.ItemVersion versionToPurchase)
    {
        ShopItem shopItem           = groupToPurchaseFrom.m_shopItem;
        int versionNumber           = versionToPurchase.m_versionNumber;

        m_groupToPurchaseFrom       = groupToPurchaseFrom;
        m_versionToPurchase         = versionToPurchase;

        m_headerLabel.Text          = TextManager.Instance.GetText(shopItem.m_version[versionNumber].m_headerString);
        m_bodyLabel.Text            = TextManager.Instance.GetText(shopItem.m_version[versionNumber].m_bodyString);

        m_priceLabel.Text           = Global.ToMoneyString(shopItem.m_version[versionNumber].m_price);

        // The previous model goes back to the pool before a new one is taken, so the window holds
        // at most one.
        if (m_shopObject != null)
        {
            ObjectPoolManager.Instance.DestroyPooled(m_shopObject);
            m_shopObject = null;
        }

        // If the pool returns null, no model is shown and the setup below is skipped.
        m_shopObject = ObjectPoolManager.Instance.CreatePooled(shopItem.m_version[versionNumber].m_versionPrefab);

        if (m_shopObject != null)
        {
            m_shopObject.transform.parent = transform;
            m_shopObject.transform.rotation = Quaternion.Euler(0, 180, 0);

            GameObject currentObject = m_shopObject;
            // For a Character, the render settings and layer go on its FrontObject instead of the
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
            // This applies the render type and offset set just above, so those must be assigned
            // first.
            renderQueue.SetMaterialRenderQueueOrder();
            // Local position and scale are set after parenting, so the model sits at the window's
            // origin at the window's scale.
            m_shopObject.transform.localPosition = Vector3.zero;
            m_shopObject.transform.localScale = Vector3.one;
        }
    }

    #endregion
    #endregion
    #region Public Properties
    #endregion

    #region Public Fields

    public AudioClip m_purchaseAudioClip;

    public UIButton m_giftButton;
    public UIButton m_cancelButton;

    public BMTextMesh m_headerLabel;
    public BMTextMesh m_bodyLabel;
    public BMTextMesh m_priceLabel;

    #endregion
    #region Private Fields

    private Shop.ItemVersionGroup m_groupToPurchaseFrom;
    private Shop.ItemVersion m_versionToPurchase;

    private GameObject m_shopObject;

    #endregion
}
