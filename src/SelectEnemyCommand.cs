/// <summary>
/// Offers up to three follow-up commands under a choose-enemy message built from titleKey.
/// </summary>
class SelectEnemyCommand : SelectCommand
{
    public SelectEnemyCommand(Command first = null, Command secound = null, Command third = null, string titleKey = null)
        : base(NotificationSystem.MessageFactory.createMsgChooseEnemy(titleKey), first, secound, third)
    {
    }
}
