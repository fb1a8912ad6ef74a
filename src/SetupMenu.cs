/*
 * Main menu panel whose buttons each hide the menu and raise one event so the owner can open the
 * matching screen. Every handler calls Hide(true) before its event fires. That call cancels a
 * pending sync command on RemoteController when one exists, deactivates the particle effects and
 * collapses the panel. The online button branches on OnlineGameController authentication, raising
 * onMatchmaking when signed in and onAuthenticate otherwise.
 */
using UnityEngine;
using static Utils;
using System;
using System.Collections.Generic;

public class SetupMenu : MonoBehaviour
{
    public List<DeactivableParticleSystem> deactivableFx;
    public GameObject defaultLayout;
    public GameObject iOSLayout;
    public GameObject androidLayout;

    public event Action onAuthenticate;
    public event Action onMatchmaking;
    public event Action onLocalGame;
    public event Action onOptions;
    public event Action onMore;
    public event Action onCredits;
    public event Action onRuleBook;
    public event Action onAchievements;
    public event Action onVideoTutorial;
    public event Action onInbox;
    public event Action onLeaderboards;

    private UIAnimatedToogle toogle;

    void Awake()
    {
        toogle = GetComponent<UIAnimatedToogle>();
    }

    private void Show()
    {
        toogle.expand(false);
    }

    public void Hide(bool cancelSync = false)
    {
        // Each link of the chain is null-checked, so hiding works without a RemoteController or a
        // sync command.
        if(cancelSync && RemoteController.Get != null && RemoteController.Get.syncStateComand != null) RemoteController.Get.syncStateComand.OnCancel();
        foreach(var fx in deactivableFx) fx.Deactivate();
        toogle.colapse(false);
    }

    private void OnEnable()
    {
        foreach(var fx in deactivableFx) fx.Activate();
        // Layouts are reset on every enable, after the effects start.
        SetupLayouts();
    }

    private void OnDisable()
    {

    }
    #region Layout

    private void SetupLayouts() 
    {
            
        // Whatever the platform, the iOS and Android layouts are turned off and the default layout
        // is turned on.
        NGUITools.SetActive(iOSLayout, false);
        NGUITools.SetActive(androidLayout, false);
        NGUITools.SetActive(defaultLayout, true);
    }
    #endregion

    public void OnCredits()
    {
        Hide(true);
        if (onCredits != null) onCredits();
    }

    public void OnRuleBook()
    {
        Hide(true);
        if(onRuleBook != null) onRuleBook();
    }

    public void OnAchievements()
    {
        Hide(true);
        if(onAchievements != null) onAchievements();
    }

    public void OnLeaderboards()
    {
        Hide(true);
        if(onLeaderboards != null) onLeaderboards();
    }
    public void OnVideoTutorial()
    {
        Hide(true);
        if(onVideoTutorial != null) onVideoTutorial();
    }
    public void OnInbox()
    {
        Hide(true);
        if(onInbox != null) onInbox();
    }
    public void OnOptions()
    {
        Hide(true);
        if(onOptions != null) onOptions();
    }
    public void OnMore()
    {
        Hide(true);
        if(onMore != null) onMore();
    }

    public void OnOffline()
    {
        Hide(true);
        if(onLocalGame != null) onLocalGame();
    }

    public void OnOnline()
    {
        // Hide runs before the branch, so the menu closes on both paths.
        Hide(true);
        if(OnlineGameController.Get.IsAuthenticated()) {
            if(onMatchmaking != null) onMatchmaking();
        } else {
            if(onAuthenticate != null) onAuthenticate();
        }
    }





}
