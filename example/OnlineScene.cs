using UnityEngine;

/// <summary>
/// The online part of the game's scene, joined as the scene joins it: the Galaxy backend, the game's
/// online controllers, the chat window and the achievements. Build it after the board (the chat
/// follows GameStateController) and before the menu panels (they use OnlineGameController).
/// </summary>
public static class OnlineScene
{
    public static GameObject Build()
    {
        GameObject online = new GameObject("OnlineControllers");
        Child(online, "GalaxyRemoteController").AddComponent<Galaxy.RemoteController>();
        Child(online, "OnlineGameController").AddComponent<OnlineGameController>();
        Child(online, "RemoteController").AddComponent<RemoteController>();
        Child(online, "AchievementManager").AddComponent<AchievementManager>();

        // ChatController reads its chat window and camera in Awake, so they are joined first.
        GameObject chatObject = Child(online, "ChatController");
        chatObject.SetActive(false);
        ChatController chat = chatObject.AddComponent<ChatController>();
        chat.chatButton.name = "ChatButton";
        chat.chatButton.gameObject.AddComponent<UIButton>().tweenTarget = chat.chatButton.gameObject;
        GameObject window = Tweened(chatObject, "ChatWindow");
        window.AddComponent<UIAnimatedToogle>();
        chat.chat = window.AddComponent<UIChat>();
        chat.chat.input.name = "ChatInput";
        chat.chat.textList.name = "ChatLines";
        chat.chatAlert = Tweened(chatObject, "chatAlert").AddComponent<UITweenable>();
        chat.chatCamera.gameObject.AddComponent<Camera>();
        chatObject.SetActive(true);
        return online;
    }

    // UITweenable finds its tween when it wakes; showing and hiding take the tween's time.
    static GameObject Tweened(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<TweenAlpha>().duration = 0.25f;
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
