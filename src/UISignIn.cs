/*
 * Sign-in form. On enable it restores a stored user name, and a password if one is stored,
 * validates once and selects the submit button. Validation strips symbols from both inputs and
 * saves. Submit is enabled only when both inputs are non-empty, and submitting clears the
 * selection, disables the button and saves again.
 */
using Assets.Model;
using UnityEngine;

public class UISignIn : MonoBehaviour
{
	public UIInput UserNameInput;

	public UIInput PasswordInput;

	public UIButton SubmitButton;

	private bool skipValidation = true;

	private const string usernameKey = "username";

	private const string passwordKey = "password";

    public string username;

    public string password;

	private void OnEnable()
	{
		// skipValidation stops OnValidate from running while the inputs are filled; it is cleared
		// before the one explicit validation.
		skipValidation = true;
		UserNameInput.label.maxLineCount = 1;
		PasswordInput.label.maxLineCount = 1;

		if (PlayerPrefs.HasKey(usernameKey))
		{
			UserNameInput.value = PlayerPrefs.GetString(usernameKey);
		}

		if (PlayerPrefs.HasKey(passwordKey))
		{
			PasswordInput.value = PlayerPrefs.GetString(passwordKey);
		}
		skipValidation = false;
		OnValidate();
		OnSubmit();
	}

    public void OnValidate()
    {
		if (skipValidation)
		{
			return;
		}

		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		username = NGUIText.StripSymbols(UserNameInput.value);
		password = NGUIText.StripSymbols(PasswordInput.value);
		Save();

        // Save has already run at this point, so an empty user name is still stored.
        if (string.IsNullOrEmpty(username))
        {
            SubmitButton.isEnabled = false;
            return;
        }

        if (string.IsNullOrEmpty(password))
        {
            SubmitButton.isEnabled = false;
            return;
        }

        SubmitButton.isEnabled = true;
    }

	public void OnSubmit()
	{
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = SubmitButton.gameObject;
	}

	private void Save()
	{
		PlayerPrefs.SetString(usernameKey, username);
		// The password is not kept on the device; an entry an earlier version saved is removed.
		PlayerPrefs.DeleteKey(passwordKey);
		PlayerPrefs.Save();
	}

	public void OnSubmitButton()
	{
		UICamera.selectedObject = null;
		SubmitButton.isEnabled = false;
		Save();
	}
}
