/*
 * Drives the online menu screen. It fills the public and private customization lists with default
 * choices, and it enables the private-game button only when a game name has been typed. On a
 * public or private click it copies the chosen player count, quest goal and time limit into
 * Galaxy.RemoteController's gameParams, hides itself, and raises onMatchmakingPublic or
 * onMatchmakingPrivate (the latter with the name). OnEnable wires the button and invite handlers
 * and OnDisable unwires them and calls Reset, so the inputs start from their defaults each time
 * the screen is shown. Awake must run before OnEnable, which uses the listener Awake caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuOnline : MonoBehaviour
{
    public event Action onMenu;
    public event Action onMatchmakingPublic;
    /// <summary>
    /// Receives the name saved by the last OnValidate run, after symbol stripping. Reset sets it
    /// back to an empty string.
    /// </summary>
    public event Action<string> onMatchmakingPrivate;

    public UIEventListener publicButtonListener;
    public UIEventListener privateButtonListener;
    public UIButtonDisabler menuButton;

    public UIButtonDisabler privateButton;
    public UIInput GameNameInput;

    public List<DeactivableParticleSystem> deactivableFx;

    public UIAnimatedToogle customizePanelPublicToogle;
    public GameObject customizePanelPublic;
    public UIVariantList playersPublicVariant;
    public UIVariantList questGoalPublicVariant;
    public UIVariantList timeLimitPublicVariant;

    public UIAnimatedToogle customizePanelPrivateToogle;
    public GameObject customizePanelPrivate;
    public UIVariantList playersPrivateVariant;
    public UIVariantList questGoalPrivateVariant;
    public UIVariantList timeLimitPrivateVariant;

    private UIEventListener menuButtonListener;
    private UIAnimatedToogle toogle;

    private string gamename;
    /// <summary>
    /// Reset sets this before writing an empty value into GameNameInput and clears it afterwards.
    /// While it is set, OnValidate returns at once instead of recomputing the button state.
    /// </summary>
    private bool skipValidate = false;

    public void OnValidate()
    {
        if (skipValidate)
            return;

        UICamera.currentScheme = UICamera.ControlScheme.Controller;

        // A name that is empty after NGUIText.StripSymbols leaves the private button disabled. Any
        // other result enables it.
        gamename = NGUIText.StripSymbols(GameNameInput.value);
        if (string.IsNullOrEmpty(gamename))
        {
            privateButton.isEnabled = false;
        }
        else
        {
            privateButton.isEnabled = true;
        }


    }

    public void OnSubmit()
    {
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        // Moves the controller selection onto the private button after the name is submitted.
        UICamera.selectedObject = privateButton.gameObject;
    }

    void Awake()
    {
        menuButtonListener = menuButton.GetComponent<UIEventListener>();
        toogle = GetComponent<UIAnimatedToogle>();
    }

    public void Reset()
    {
        // The input is limited to a single line.
        GameNameInput.label.maxLineCount = 1;
        skipValidate = true;
        UICamera.selectedObject = null;

        privateButton.isEnabled = false;

        gamename = string.Empty;
        GameNameInput.value = string.Empty;

        skipValidate = false;

        // Each list is rebuilt from scratch, with Clear followed by its items. The first item
        // carries the value 0, and SetSelected(0) makes it the default, so OnPublic and OnPrivate
        // send 0 unless the player picks another entry.
        playersPublicVariant.Clear();
        playersPublicVariant.AddItem(DynamicLocalization.Localize("MenuOnlineNumberOfPlayersAny"), 0);
        playersPublicVariant.AddItem("2", 2);
        playersPublicVariant.AddItem("3", 3);
        playersPublicVariant.AddItem("4", 4);
        playersPublicVariant.SetSelected(0);

        questGoalPublicVariant.Clear();
        questGoalPublicVariant.AddItem(DynamicLocalization.Localize("MenuOnlineQuestGoalAny"), 0);
        questGoalPublicVariant.AddItem("1", 1);
        questGoalPublicVariant.AddItem("3", 3);
        questGoalPublicVariant.AddItem("5", 5);
        questGoalPublicVariant.SetSelected(0);

        timeLimitPublicVariant.Clear();
        timeLimitPublicVariant.AddItem(DynamicLocalization.Localize("MenuOnlineTimeLimitAny"), 0f);
        // The time-limit items store -1, 180 and 60, which differ from their labels. The stored
        // values, not the labels, are what OnPublic and OnPrivate copy into gameParams.timeLimit.
        timeLimitPublicVariant.AddItem("[infinity]", -1f);
        timeLimitPublicVariant.AddItem("3", 180f);
        timeLimitPublicVariant.AddItem("1", 60f);
        timeLimitPublicVariant.SetSelected(0);

        // The private lists repeat the public ones item for item, so both panels offer the same
        // choices.
        playersPrivateVariant.Clear();
        playersPrivateVariant.AddItem(DynamicLocalization.Localize("MenuOnlineNumberOfPlayersAny"), 0);
        playersPrivateVariant.AddItem("2", 2);
        playersPrivateVariant.AddItem("3", 3);
        playersPrivateVariant.AddItem("4", 4);
        playersPrivateVariant.SetSelected(0);

        questGoalPrivateVariant.Clear();
        questGoalPrivateVariant.AddItem(DynamicLocalization.Localize("MenuOnlineQuestGoalAny"), 0);
        questGoalPrivateVariant.AddItem("1", 1);
        questGoalPrivateVariant.AddItem("3", 3);
        questGoalPrivateVariant.AddItem("5", 5);
        questGoalPrivateVariant.SetSelected(0);

        timeLimitPrivateVariant.Clear();
        timeLimitPrivateVariant.AddItem(DynamicLocalization.Localize("MenuOnlineTimeLimitAny"), 0f);
        timeLimitPrivateVariant.AddItem("[infinity]", -1f);
        timeLimitPrivateVariant.AddItem("3", 180f);
        timeLimitPrivateVariant.AddItem("1", 60f);
        timeLimitPrivateVariant.SetSelected(0);
    }

    /// <summary>
    /// Turns off every listed effect, collapses both customization panels (passing false), then
    /// collapses the screen's own toogle.
    /// </summary>
    void Hide()
    {
        foreach(var fx in deactivableFx)
        {
            fx.Deactivate();
        }

        customizePanelPublicToogle.colapse(false);
        customizePanelPrivateToogle.colapse(false);

        toogle.colapse();
    }

    void OnEnable()
    {
        menuButtonListener.onClick += OnMenu;
        publicButtonListener.onClick += OnPublic;
        privateButtonListener.onClick += OnPrivate;
        // An incoming invite is handled exactly like pressing the menu button.
        OnlineGameController.Get.inviteReceived += OnMenu;

        // Every effect is activated except the private button's own effect, which stays off while
        // that button is disabled.
        foreach (var fx in deactivableFx)
        {
            if (!privateButton.isEnabled && privateButton.fx == fx)
            {

            }
            else
            {
                fx.Activate();
            }
        }
    }

    void OnDisable()
    {
        menuButtonListener.onClick -= OnMenu;
        publicButtonListener.onClick -= OnPublic;
        privateButtonListener.onClick -= OnPrivate;
        OnlineGameController.Get.inviteReceived -= OnMenu;
        // Calling Reset on disable clears the name, disables the private button and restores every
        // list to its first item.
        Reset();
    }

    void OnMenu(GameObject go)
    {
        OnMenu();
    }

    void OnMenu()
    {
        Hide();

        if (onMenu!=null)
            onMenu();
    }

    void OnPublic(GameObject go)
    {
        // A null data falls back to 0, the same value as the first item. The casts unbox the
        // values that Reset added: int for players and quest goal, float for time limit.
        Galaxy.RemoteController.Get.gameParams.numberOfPlayers = playersPublicVariant.data != null ? (int)playersPublicVariant.data : 0;
        Galaxy.RemoteController.Get.gameParams.questGoal = questGoalPublicVariant.data != null ? (int)questGoalPublicVariant.data : 0;
        Galaxy.RemoteController.Get.gameParams.timeLimit = timeLimitPublicVariant.data != null ? (float)timeLimitPublicVariant.data : 0f;
        Debug.Log(Galaxy.RemoteController.Get.gameParamsToString());

        Hide();

        if (onMatchmakingPublic != null)
            onMatchmakingPublic();
    }

    void OnPrivate(GameObject go)
    {
        Galaxy.RemoteController.Get.gameParams.numberOfPlayers = playersPrivateVariant.data != null ? (int)playersPrivateVariant.data : 0;
        Galaxy.RemoteController.Get.gameParams.questGoal = questGoalPrivateVariant.data != null ? (int)questGoalPrivateVariant.data : 0;
        Galaxy.RemoteController.Get.gameParams.timeLimit = timeLimitPrivateVariant.data != null ? (float)timeLimitPrivateVariant.data : 0f;
        Debug.Log(Galaxy.RemoteController.Get.gameParamsToString());

        Hide();

        if (onMatchmakingPrivate != null)
            onMatchmakingPrivate(gamename);
    }

    public void OnCustomizePublic()
    {
        customizePanelPublicToogle.expand();
        // Invoke looks the method up by name, so renaming ShowCustomizePanelPublic stops the
        // delayed fade without a compile error. The panel fades to full alpha over 0.25 s,
        // starting 0.15 s after the expand begins.
        Invoke("ShowCustomizePanelPublic", 0.15f);
    }

    void ShowCustomizePanelPublic()
    {
        TweenAlpha.Begin(customizePanelPublic, 0.25f, 1f);
    }

    public void OnCustomizePrivate()
    {
        customizePanelPrivateToogle.expand();
        // Same sequence as OnCustomizePublic for the private panel. The string must match
        // ShowCustomizePanelPrivate.
        Invoke("ShowCustomizePanelPrivate", 0.15f);
    }

    void ShowCustomizePanelPrivate()
    {
        TweenAlpha.Begin(customizePanelPrivate, 0.25f, 1f);
    }
}
