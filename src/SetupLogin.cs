/*
 * Runs the sign-in step. Authenticate sends the UISignIn username and password to
 * OnlineGameController. The controller's success event reaches OnNext, which collapses the panel
 * and raises onNext. The failure handler is attached per attempt and removed in OnDisable. A
 * failure expands the loginFailed message.
 */
using UnityEngine;

[RequireComponent(typeof(UIAnimatedToogle))]
[RequireComponent(typeof(UISignIn))]
public class SetupLogin : MonoBehaviour 
{
    private UISignIn signInPanel;
    
    public UITweenable loginFailed;

    private UIAnimatedToogle toogle;

    public event System.Action onNext;

    void Awake() 
    {
        toogle = GetComponent<UIAnimatedToogle>();
        signInPanel = GetComponent<UISignIn>();
    }

    public void Reset() 
    {
        SetStartEnabled(true);
    }

    private void Hide() 
    {
        SetStartEnabled(false);

        toogle.colapse(false);
    }

    void OnEnable() 
    {
        // Only success is hooked here; failure is hooked in Authenticate.
        OnlineGameController.Get.authenticationSucessful += OnNext;
    }
    void OnDisable() 
    {
        OnlineGameController.Get.authenticationSucessful -= OnNext;
        OnlineGameController.Get.authenticationFailed -= OnAuthenticationFailed;
    }

    /// <summary>
    /// Matches the success event's signature and ignores the GameObject.
    /// </summary>
    void OnNext(GameObject go) 
    {
        OnNext();
    }
    
    void OnNext() 
    {
        Hide();

        if (onNext != null) 
        {
            onNext();
        }
    }

    /// <summary>
    /// Empty body, so Reset has no visible effect.
    /// </summary>
    private void SetStartEnabled(bool isEnabled) 
    {
    }

    void OnAuthenticationFailed(string error) 
    {
        Util.Debug.Log("SetupLogin: OnAuthenticationFailed");

        Reset();

        loginFailed.expand(false);
    }

    public void Authenticate() 
    {
        Util.Debug.Log("SetupLogin: about to Atuhenticate", signInPanel.username);

        // Hides any earlier failure message before the new attempt.
        loginFailed.colapse();

        // Removing before adding keeps one failure handler across repeated attempts, so
        // loginFailed expands once per failure.
        OnlineGameController.Get.authenticationFailed -= OnAuthenticationFailed;
        OnlineGameController.Get.authenticationFailed += OnAuthenticationFailed;

        OnlineGameController.Get.Authenticate(signInPanel.username, signInPanel.password);
    }
}
