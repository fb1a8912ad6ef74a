using UnityEngine;

/// <summary>
/// Where a card view is sent and what it reports: the destination point set in the scene (an
/// AlwaysCenterPoint keeps cards in the middle of the screen), the end of its show, and each
/// action it plays.
/// </summary>
public abstract partial class UICardBase
{
    public Component destinationPoint;
    public System.Action onShow;
    public System.Action<UICardBase.Action> onCardAction;
}
