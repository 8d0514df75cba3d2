/*
 * Runs a tabbed, paged help screen: each tab owns a list of pages, and one page is shown at a
 * time, sliding in from the right while the previous one slides out to the left. Awake hooks every
 * button to one tap handler, hides all pages and both arrow buttons, registers with the interface
 * manager, and opens the first tab at its first page. Tab taps go through SetCurrentTabGroup and
 * then ShowPage(0), and arrow taps step the page number. ShowPage keeps the arrows' visibility in
 * step with the page. The tap handler and ShowPage read and update the current tab, page object
 * and page number together.
 */
using UnityEngine;
using System;

/// <summary>
/// Implements the HowToPlay Interface's Screen
/// </summary>
public class HowToPlayInterfaceScreen : Base
{
    [Serializable]
    public class TabGroup
    {
        /// <summary>
        /// Button that selects this group; the tap handler finds the group by comparing the tapped
        /// object against it.
        /// </summary>
        public UIButton m_tabButton;
        /// <summary>
        /// Pages shown one at a time in array order; the arrows step through them by index.
        /// </summary>
        public GameObject[] m_pages;

        ~TabGroup()
        {
            m_pages = null;
        }
    }

    public AudioClip m_pageFlipAudioClip;

    public UIButton m_backButton;
    public UIButton m_leftArrowButton;
    public UIButton m_rightArrowButton;
    public UIButton m_tutorialButton;

    public TabGroup[] m_tabGroups;

    private TabGroup m_currentTabGroup;

    private GameObject m_currentPage;
    private int m_currentPageNumber;

    /// <summary>
    /// See MonoBehaviour.Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Init
        m_currentTabGroup = null;
        m_currentPage = null;
        // -1 means no page is shown yet; ShowPage sets a real index moments later.
        m_currentPageNumber = -1;

        // Hook up widgets
        m_backButton.SetInputDelegate(ButtonInputDelegate);
        m_leftArrowButton.SetInputDelegate(ButtonInputDelegate);
        m_rightArrowButton.SetInputDelegate(ButtonInputDelegate);
        m_tutorialButton.SetInputDelegate(ButtonInputDelegate);

        foreach (TabGroup tabGroup in m_tabGroups)
        {
            tabGroup.m_tabButton.SetInputDelegate(ButtonInputDelegate);

            // Every page starts inactive, so the only visible page is the one ShowPage activates.
            foreach (GameObject page in tabGroup.m_pages)
            {
                page.SetActiveRecursively(false);
            }
        }

        // Add to the interface manager
        InterfaceManager.Instance.AddGameObject(this.gameObject);
        InterfaceManager.Instance.PushFocus(this.gameObject);
        
        // The arrows start disabled, fully transparent and inactive, which EnableButton treats as
        // off. Because controlIsEnabled is already false, a later request to disable them returns
        // early instead of fading them again.
        m_leftArrowButton.controlIsEnabled = false;
        m_leftArrowButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
        m_leftArrowButton.gameObject.SetActiveRecursively(false);

        m_rightArrowButton.controlIsEnabled = false;
        m_rightArrowButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
        m_rightArrowButton.gameObject.SetActiveRecursively(false);

        // Select default tab group
        SetCurrentTabGroup(m_tabGroups[0]);
        // Needs at least one tab group, and the first group needs at least one page, since both
        // are indexed directly here.
        ShowPage(0);
    }

    /// <summary>
    /// See MonoBehaviour.OnDestroy()
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        
        // Clean up
        m_pageFlipAudioClip = null;

        m_backButton = null;
        m_leftArrowButton = null;
        m_rightArrowButton = null;
        m_tutorialButton = null;

        m_tabGroups = null;

        m_currentTabGroup = null;
        m_currentPage = null;
    }

    /// <summary>
    /// See MonoBehaviour.Start()
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// See MonoBehaviour.Update()
    /// </summary>
    public void Update()
    {
        // Every frame, the selected tab is forced back to disabled and ACTIVE, so it keeps its
        // selected look whatever the button does with its own state.
        if(m_currentTabGroup != null)
        {
            m_currentTabGroup.m_tabButton.controlIsEnabled = false;
            m_currentTabGroup.m_tabButton.SetState((int)UIButton.CONTROL_STATE.ACTIVE);
        }
    }

    /// <summary>
    /// Delegate method that's invoked when one of this screen's widgets has input
    /// </summary>
    /// <param name="pointerInfo"></param>
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        // Only taps are handled; every other pointer event is ignored.
        if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (pointerInfo.targetObj == m_backButton)
            {
                // Change screens
                AudioManager.Instance.PlayDefaultButtonClick();
                ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Frontend);
            }
            else if (pointerInfo.targetObj == m_tutorialButton)
            {
                AudioManager.Instance.PlayDefaultButtonClick();
                Game.LoadedTutorialFromHowToPlay = true;
				Game.CurrentLocation = Global.LocationType.Location1;

                // The cast needs the screen manager's current screen to be a HowToPlayScreen,
                // whose HowToPlayRoot property finds the root by searching the scene on first use.
                // The tutorial prompt opens as a modal window; no screen change is requested here.
                HowToPlayScreen howToPlayScreen = (HowToPlayScreen)ScreenManager.Instance.CurrentScreen;
                howToPlayScreen.HowToPlayRoot.m_playTutorialYesNoDialog.ShowWindow(true);
            }
            else if (pointerInfo.targetObj == m_leftArrowButton)
            {
                // The flip sound plays on every arrow tap, even when the bounds check below leaves
                // the page unchanged.
                AudioManager.Instance.Play(m_pageFlipAudioClip, this.transform);

                if (m_currentPageNumber > 0)
                {
                    ShowPage(m_currentPageNumber - 1);
                }
            }
            else if (pointerInfo.targetObj == m_rightArrowButton)
            {
                AudioManager.Instance.Play(m_pageFlipAudioClip, this.transform);

                // The upper bound is the last index of the current tab's pages, so with 3 pages
                // the right arrow stops at page 2.
                if (m_currentPageNumber < m_currentTabGroup.m_pages.Length - 1)
                {
                    ShowPage(m_currentPageNumber + 1);
                }
            }
            else
            {
                // One of our tabs was pressed
                foreach (TabGroup tabGroup in m_tabGroups)
                {
                    // Tab buttons are matched by reference; the first match wins and the loop
                    // stops there.
                    if (pointerInfo.targetObj == tabGroup.m_tabButton)
                    {
                        AudioManager.Instance.Play(m_pageFlipAudioClip, this.transform);

                        // Select new tab group
                        SetCurrentTabGroup(tabGroup);
                        ShowPage(0);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Enables the specified button
    /// </summary>
    /// <param name="button"></param>
    /// <param name="value"></param>
    /// <param name="snap"></param>
    private void EnableButton(UIButton button, bool value, bool snap)
    {
        // Returns when the button already matches the request. controlIsEnabled flips at once, so
        // a repeat call made while a fade is still running does not restart it.
        if (value == button.controlIsEnabled)
        {
            return;
        }

        if (value)
        {
            button.controlIsEnabled = true;
            // Enabling activates the object first and then fades the alpha from its current value
            // up to 1 over 0.25 seconds, so the fade can be seen.
            button.gameObject.SetActiveRecursively(true);

            if (snap)
            {
                button.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            else
            {
                iTween.ColorTo(button.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 1.0f, "time", 0.25f));
            }
        }
        else
        {
            button.controlIsEnabled = false;

            if (snap)
            {
                button.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
            }
            else
            {
                // Disabling turns input off at once. The object stays active through the 0.25
                // second fade to alpha 0; when the fade ends, iTween calls HideGameObject on this
                // object with the button's GameObject.
                iTween.ColorTo(button.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", 0.0f, "time", 0.25f, "oncomplete", "HideGameObject", "oncompletetarget", this.gameObject, "oncompleteparams", button.gameObject));
            }
        }
    }

    /// <summary>
    /// Sets the new current tab group
    /// </summary>
    /// <param name="tabGroup"></param>
    private void SetCurrentTabGroup(TabGroup tabGroup)
    {
        // The old tab is re-enabled and returned to NORMAL before the new one is disabled and set
        // ACTIVE, so only the new tab looks selected.
        if (m_currentTabGroup != null)
        {
            m_currentTabGroup.m_tabButton.controlIsEnabled = true;
            m_currentTabGroup.m_tabButton.SetState((int)UIButton.CONTROL_STATE.NORMAL);
        }

        m_currentTabGroup = tabGroup;

        if (m_currentTabGroup != null)
        {
            m_currentTabGroup.m_tabButton.controlIsEnabled = false;
            m_currentTabGroup.m_tabButton.SetState((int)UIButton.CONTROL_STATE.ACTIVE);
        }
    }

    /// <summary>
    /// Shows the specified page
    /// </summary>
    /// <param name="pageNumber"></param>
    private void ShowPage(int pageNumber)
    {
        // Slide out current page
        if(m_currentPage != null)
        {
            // The outgoing page moves one screen width to the left in local space over 0.5 seconds
            // and is hidden through HideGameObject when it arrives. The field is cleared because
            // the new page replaces it below.
            Vector3 pos = new Vector3(-UnityEngine.Screen.width, 0, 0);

            iTween.MoveTo(m_currentPage.gameObject, iTween.Hash("x", pos.x, "y", pos.y, "z", pos.z, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "HideGameObject", "oncompletetarget", this.gameObject, "oncompleteparams", m_currentPage.gameObject));
            m_currentPage = null;
        }

        // Slide in new current page
        m_currentPageNumber = pageNumber;
        m_currentPage = m_currentTabGroup.m_pages[m_currentPageNumber];
        // The incoming page is activated, placed one screen width to the right and eased to the
        // local origin. On a 1024 pixel wide screen it travels from x 1024 to 0, while the old
        // page goes to -1024.
        Vector3 position = new Vector3(UnityEngine.Screen.width, 0, 0);

        m_currentPage.SetActiveRecursively(true);
        m_currentPage.transform.localPosition = position;

        // Stops any tween still running on the incoming page, such as its own slide-out after
        // quick back-and-forth taps. Without this, that move and its pending hide would fight the
        // slide-in.
        iTween.Stop(m_currentPage);
        iTween.MoveTo(m_currentPage.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "z", 0.0f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic));

        // Update the left and right arrow buttons
        EnableButton(m_leftArrowButton, (m_currentPageNumber > 0), false);
        // The left arrow shows when the page is above 0, and the right arrow when the page is
        // below the last index. For 3 pages, page 0 shows only the right arrow, page 1 shows both
        // and page 2 shows only the left.
        EnableButton(m_rightArrowButton, (m_currentPageNumber < m_currentTabGroup.m_pages.Length - 1), false);
    }
}
