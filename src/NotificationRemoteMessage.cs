/*
 * Sends a named notification to peers. On arrival the name is turned into a NotificationSystem
 * message and published through a NotificationCommand; only two names are recognised.
 */
using UnityEngine;

[SerializeAll]
public class NotificationRemoteMessage : BasicRemoteMessage {
    public string name;
    public object[] msqArgs;

    public NotificationRemoteMessage() { }

    /// <summary>
    /// params lets callers list arguments inline; they are stored with the name and travel in the
    /// message.
    /// </summary>
    public NotificationRemoteMessage(string name, params object[] msqArgs) {
        this.name = name;
        this.msqArgs = msqArgs;
    }

    public override void Execute() {
        Debug.Log("NotificationRemoteMessage.Execute: "+name);
        NotificationRemoteMessageFactory.PublisMessage(this);
    } 
}

public static class NotificationRemoteMessageFactory {
    public static void PublisMessage(NotificationRemoteMessage message) {
        Debug.Log("PublisMessage: " + message.name);
        CommandDispatcher.Get.SubmitCommand(
             new NotificationCommand(create(message))
         );
    }

    private static NotificationSystem.Message create(NotificationRemoteMessage message) {
        // Names are matched exactly and case-sensitively; any other name logs an error and yields
        // null, which is still wrapped in the NotificationCommand.
        if (message.name == "createMsgGameGoleAchived") {
            return NotificationSystem.MessageFactory.createMsgGameGoleAchived();
        } else if (message.name == "createMsgMainQuestComplet") {
            return NotificationSystem.MessageFactory.createMsgMainQuestComplet();
        } else {
            Debug.LogError("Unknown metod: " + message.name);
            return null;
        }
    }
}
