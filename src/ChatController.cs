/*
 * Runs the chat window as a single instance. A toggle button expands and collapses the window,
 * outgoing messages are shown locally and then broadcast, and incoming ones are localized,
 * formatted, coloured by sender and appended, raising an alert while the window is closed. On game
 * start the chat camera's depth drops to 0; at game end or on the menu it returns to the depth
 * captured in Awake. Awake caches the window component and that depth before calling Reset.
 */
using UnityEngine;

public class ChatController : MonoBehaviour
{
    private static ChatController instance;
    public static ChatController Get
    {
        get
        {
            return instance;
        }
    }

    public UIChat chat;
    public UIToggle chatButton;
    public UITweenable chatAlert;
    public UICamera chatCamera;

    public Color chatColorMy = Color.green;
    public Color chatColorDefault = Color.white;

    private UIAnimatedToogle chatWindow;
    private float cameraDepth;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Captured once as the depth used outside a game.
            cameraDepth = chatCamera.camera.depth;
            if (chatWindow == null)
            {
                chatWindow = chat.GetComponent<UIAnimatedToogle>();
            }
            Reset();
        }
        else
        {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }

    void OnEnable()
    {
        EventDelegate.Add(chatButton.onChange, OnChatToogle);

        // These subscriptions are mirrored in OnDisable, so a disabled controller receives no game
        // or chat events.
        GameStateController.Get.onStartGame += onInGame;
        GameStateController.Get.onEndGame += onOutGame;
        GameStateController.Get.onMenu += onOutGame;
        chat.sendChatMessage += OnSendChat;
    }

    void OnDisable()
    {
        EventDelegate.Remove(chatButton.onChange, OnChatToogle);

        GameStateController.Get.onStartGame -= onInGame;
        GameStateController.Get.onEndGame -= onOutGame;
        GameStateController.Get.onMenu -= onOutGame;
        chat.sendChatMessage -= OnSendChat;
    }

    void onInGame()
    {
        chatCamera.enabled = false;
        chatCamera.camera.depth = 0;
        chatCamera.enabled = true;
    }
    void onOutGame()
    {
        chatCamera.enabled = false;
        chatCamera.camera.depth = cameraDepth;
        chatCamera.enabled = true;
    }

    void OnChatToogle()
    {
        if (UIToggle.current.value)
        {
            chatWindow.expand(false);
            chatAlert.colapse();
        }
        else
        {
            chatWindow.colapse(false);
        }
        // While the window is open the button's tween target shrinks to zero, and it grows back to
        // one when the window closes.
        TweenScale.Begin(chatButton.GetComponent<UIButton>().tweenTarget, 0.15f, UIToggle.current.value ? Vector3.zero : Vector3.one);
    }

    public void OnSendChat(string message)
    {
        BroadcastChatMessage(OnlineGameController.Get.playerName(), message);
    }

    public void BroadcastChatMessage(string sender, string message, params object[] args)
    {
        // The sender sees their own message immediately, without waiting for it to come back over
        // the network.
        OnReceivedChat(sender, message, args);
        RemoteController.Get.BroadcastMessage(new ChatRemoteMessage(sender, message, args), true);
    }

    public void OnReceivedChat(string sender, string message, params object[] args)
    {
        Color nameColor = chatColorDefault;
        Color msgColor = chatColorDefault;

        // Senders with no matching character keep chatColorDefault for their name.
        Character senderCharacter = GameStateController.Get.GetCharacterByRemoteName(sender);
        if (senderCharacter != null)
        {
            nameColor = senderCharacter.color;
        }

        if (OnlineGameController.Get.playerName() == sender)
        {
            // Own messages are recognised by comparing player names.
            msgColor = chatColorMy;
        }

        string text = DynamicLocalization.Localize(message);
        // When Localize leaves the text unchanged it is treated as raw player text, and NGUI
        // markup is stripped so it cannot recolour the line; localized text keeps its markup.
        if (text == message)
        {
            text = NGUIText.StripSymbols(text);
        }
        try
        {
            // Text such as "use {x}" makes string.Format throw, and the message is then shown
            // unformatted.
            text = string.Format(text, args);
        }
        catch (System.FormatException)
        {
        }

        // The result looks like "[ff0000]Player:[-][ffffff] hello[-]", with the name in the sender
        // colour and the text in the message colour.
        Get.chat.Publish(string.Format("[{0}]{1}:[-][{2}] {3}[-]", NGUIText.EncodeColor(nameColor), NGUIText.StripSymbols(sender), NGUIText.EncodeColor(msgColor), text));

        if (!chatButton.value)
        {
            // The alert expands only while the chat toggle is off.
            chatAlert.expand(false);
        }
    }

    public void Reset(bool show = false)
    {
        chat.Clear();

        if (chatWindow != null)
        {
            NGUITools.SetActive(chatWindow.gameObject, false);
        }

        if (chatAlert != null)
        {
            NGUITools.SetActive(chatAlert.gameObject, false);
        }

        if (chatButton != null)
        {
            // The button scale is restored directly, without a tween.
            chatButton.GetComponent<UIButton>().tweenTarget.transform.localScale = Vector3.one;
            chatButton.value = false;
        }

        // The controller ends active exactly when show is true.
        NGUITools.SetActive(gameObject, show);
    }
}
