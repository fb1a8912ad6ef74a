/*
 * Holds up to four dialog branches and completes once the user picks one. Each On method sets next
 * to its branch and collapses the notification. If no Bind method was called, the command is done
 * at once. After any Bind call it waits for OnHide, so the chosen branch starts only once the
 * dialog has been hidden.
 */
using UnityEngine;

public class DialogCallbackCommand : CallbackCommand
{
    Command submit;
    Command cancel;
    Command other;
    Command escape;

    bool waitForHide = false;


    public DialogCallbackCommand(Command submit, Command cancel = null, Command other = null, Command escape = null)
    {
        this.submit = submit;
        this.cancel = cancel;
        this.other = other;
        this.escape = escape;

        waitForHide = false;
    }

    /// <summary>
    /// Signals completion when the dialog hides. It leaves next as whatever the last On method set.
    /// </summary>
    public void OnHide(GameObject go = null)
    {
        isDone = true;
    }

    private void Contiune()
    {
        HUDController.Get.notificationSystem.ManualColapse();
        if (!waitForHide) isDone = true;
    }

    public void OnCancel(GameObject go = null)
    {
        next = cancel;
        Contiune();
    }

    public void OnSubmit(GameObject go = null)
    {
        next = submit;
        Contiune();
    }

    public void OnOther(GameObject go = null)
    {
        next = other;
        Contiune();
    }

    public void OnEscape(GameObject go = null)
    {
        next = escape;
        Contiune();
    }

    /// <summary>
    /// A null branch clears the click handler instead of binding it, so that button does nothing.
    /// Either way, waitForHide is switched on.
    /// </summary>
    public void BindOnSubmit(UIEventListener listener)
    {
        if (submit != null) listener.onClick = OnSubmit;
        else listener.onClick = null;
        waitForHide = true;
    }

    public void BindOnCancel(UIEventListener listener)
    {
        if (cancel != null) listener.onClick = OnCancel;
        else listener.onClick = null;
        waitForHide = true;
    }

    public void BindOnOther(UIEventListener listener)
    {
        if (other != null) listener.onClick = OnOther;
        else listener.onClick = null;
        waitForHide = true;
    }

    public void BindOnEscape(UIEventListener listener)
    {
        if (escape != null) listener.onClick = OnEscape;
        else listener.onClick = null;
        waitForHide = true;
    }
}
