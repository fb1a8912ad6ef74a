/*
 * Tracks one current SetupMessage and builds message Bodies for callers. Show replaces the current
 * message unless it has the same hash, instantiating the prefab under this transform. ShowOrUpdate
 * rewrites an existing message in place, and Reset destroys it immediately. Every create method
 * fills and returns the same tmpMessageBody, so a returned Body holds its values only until the
 * next create call.
 */
using UnityEngine;
using System;

public class SetupMessageController : MonoBehaviour
{
    public GameObject setupMessagePrefab;
	public Vector3 msgSpownOffset;

    SetupMessage currentMessage;

    SetupMessage.Body tmpMessageBody = new SetupMessage.Body();



    void Show(SetupMessage.Body msg)
    {
        Debug.LogWarning("#####\tSetupPanelShow: "+msg.msgTitle+"----------------------------------");
        if(setupMessagePrefab == null)
        {
            Debug.LogError("SetupPanelController::Show failed - setupMessagePrefab can not be null !!!");
            return;
        }

        // The shown message has the same title, description and importance, so it is kept rather
        // than replaced.
        if (currentMessage != null && currentMessage.Equals(msg)) 
            return;

        // The old message is hidden with its close animation; an empty title stops here, so
        // showing an empty title just clears the panel.
        RemoveCurrentInfo();

        if (string.IsNullOrEmpty(msg.msgTitle)) 
            return;

        Debug.LogWarning("#####\tSetupPanelShow: render " +msg.msgTitle+"----------------------------------");
        // The new panel is parented here and given unit scale, this object's layer and the
        // configured offset.
        Transform menuPanelTransform = (Instantiate(setupMessagePrefab) as GameObject).transform;
        menuPanelTransform.parent = transform;
        menuPanelTransform.localScale = Vector3.one;
        menuPanelTransform.gameObject.layer = gameObject.layer;
        menuPanelTransform.localPosition = msgSpownOffset;

        currentMessage = menuPanelTransform.GetComponent<SetupMessage>();
        currentMessage.SetMessage(msg);
        currentMessage.Show();
    }

    public void ShowOrUpdate(SetupMessage.Body msg) {
        if (currentMessage == null)
        {
            Show(msg);
            return;
        }

        // An existing message is overwritten without the equality check or a new open animation,
        // and its stored hash follows the new body.
        currentMessage.SetMessage(msg);
    }

    void RemoveCurrentInfo(bool force = false)
    {
        if(currentMessage != null) currentMessage.Hide(force);
        currentMessage = null;
    }

    public SetupMessage.Body createMessage(
        string msgTitle, 
        bool isSpeener = false,
        string msgDescription = null, 
        string msgHeadline = null)
    {
        // Every call reuses this single instance, so a Body held from an earlier call now carries
        // these new values.
        tmpMessageBody.Reset();
        tmpMessageBody.msgTitle = msgTitle;
        tmpMessageBody.isSpeenr = isSpeener;
        tmpMessageBody.msgDescription = msgDescription;
        tmpMessageBody.msgHeadline = msgHeadline;
        return tmpMessageBody;
    }

    public SetupMessage.Body createImportantMessage(
        string msgTitle,
        string msgDescription = null, 
        string msgHeadline = null,
		bool isSpeener = false
	)
    {
        createMessage(msgTitle, isSpeener, msgDescription, msgHeadline);
        // Set after createMessage because its Reset clears isImportant.
        tmpMessageBody.isImportant = true;
        return tmpMessageBody;
    }

    public void ShowMessage(
        string msgTitle,
		bool isSpeener = false,
        string msgDescription = null, 
        string msgHeadline = null
	)
    { 
        Show(createMessage(msgTitle, isSpeener, msgDescription, msgHeadline));
    }


    public void ShowImportantMessage(
        string msgTitle,
        string msgDescription = null, 
        string msgHeadline = null,
		bool isSpeener = false
	)
    {
        Show(createImportantMessage(msgTitle, msgDescription, msgHeadline, isSpeener));
    }

    public void Reset()
    {
        // Force skips the close animation and destroys the message at once.
        RemoveCurrentInfo(true);
    }
}
