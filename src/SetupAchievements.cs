/*
 * Shows the achievement list screen. Reset writes a header with the unlocked and total counts.
 * When the screen's toogle finishes expanding, setupGui builds one item per achievement under grid
 * (only the first time) and then repositions the grid and scroll view. The menu button or an
 * incoming invite collapses the screen and raises onMenu.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetupAchievements: MonoBehaviour
{
    public event Utils.VoidDelegate onMenu;

    public UIButtonDisabler menuButton;

    public UILabel header;

    public GameObject itemPrefab;
    public UIScrollView itemsScrollView;

    public GameObject grid;

    private bool initDone = false;

    private UIEventListener menuButtonListener;
    private UIAnimatedToogle toogle;

    void Awake()
    {
        menuButtonListener = menuButton.GetComponent<UIEventListener>();
        toogle = GetComponent<UIAnimatedToogle>();
    }

    public void Reset()
    {
        header.text = string.Format(DynamicLocalization.Localize("AchievementsSubheader"), AchievementManager.Get.GetUnlockedCount(), AchievementManager.Get.achievements.Count);
    }

    public void setupGui()
    {
        // initDone keeps later expansions from adding duplicate items. Only the grid reposition
        // and scroll reset repeat each time.
        if (!initDone)
        {
            List<Achievement> achievements = AchievementManager.Get.achievements;

            for (int i = 0; i < achievements.Count; i++)
            {
                GameObject item = NGUITools.AddChild(grid, itemPrefab);
                // The index is padded to two digits; index 3 gives "Item-03".
                item.name = string.Format("Item-{0:00}", i);

                AchievementItem achievementItem = item.GetComponent<AchievementItem>();
                achievementItem.Init(achievements[i]);
            }

            initDone = true;
        }

        grid.GetComponent<UIGrid>().Reposition();
        itemsScrollView.ResetPosition();
    }

    void Hide()
    {
        toogle.colapse();
    }

    void OnEnable()
    {
        menuButtonListener.onClick += OnMenu;
        // An incoming invite leaves this screen just as the menu button does.
        OnlineGameController.Get.inviteReceived += OnMenu;
        toogle.onFinished += onFinished;
    }

    void OnDisable()
    {
        menuButtonListener.onClick -= OnMenu;
        OnlineGameController.Get.inviteReceived -= OnMenu;
        toogle.onFinished -= onFinished;
    }

    /// <summary>
    /// Building waits until the expand animation has finished. A finished collapse does nothing.
    /// </summary>
    void onFinished(bool isExpand)
    {
        if (isExpand)
        {
            setupGui();
        }
    }

    void OnMenu(GameObject go)
    {
        OnMenu();
    }

    void OnMenu()
    {
        Hide();

        if (onMenu != null)
            onMenu();
    }
}
