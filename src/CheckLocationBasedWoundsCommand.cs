/// <summary>
/// For a location that is not a heal location, places one wound for each location-based wound
/// stored there for the character's type, counts each as used, and drops wounds that are no longer
/// active. An interactive current character first sees a notification with the count.
/// </summary>
internal class CheckLocationBasedWoundsCommand : Command
{
    private Character character;
    private Location location;

    public CheckLocationBasedWoundsCommand(Character character, Location location, Command next = null)
    {
        this.character = character;
        this.location = location;

        this.next = next;
    }

    public override Command execute()
    {
        var woundsList = location.getLocationBasedWoundsFor(character.characterType);

        if (location.isHeal == false && woundsList != null && woundsList.Count > 0)
        {
            // Each PlaceWoundCommand wraps the previous chain, so the last wound in the list is
            // placed first.
            foreach (var wound in woundsList)
            {
                next = new PlaceWoundCommand(wound.WoundState, 1, next);
                wound.inceraseWoundUsed();
            }

            if (GameStateController.Get.currentCharacter.isInteractiveMode())
            {
                next = new NotificationCommand(NotificationSystem.MessageFactory.createMsgLocationBasedWound(woundsList.Count), next);
            }


            // Removal runs after the use counts were raised, so wounds made inactive by this use
            // are discarded now.
            woundsList.RemoveAll(w => w.woundsActive == false);

        }

        return next;
    }
}
