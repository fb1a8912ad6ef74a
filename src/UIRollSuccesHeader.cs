/*
 * Labels one success condition: the title comes from the header type, and the localized success
 * and fail texts are cached at Init so UpdateState can swap the description; it starts showing
 * fail.
 */
using UnityEngine;

public class UIRollSuccesHeader : MonoBehaviour {
    public enum Type {
        ATTACK,
        DEFENSE,
        SPECIAL,
        SUCCESS
    }

    public UILabel title;
    public UILabel description;
    
    private string success;
    private string fail;

    public void Init(Type type, string success, string fail)
    {
        title.text = DynamicLocalization.instance.Get("MsgRollHeader" + type.ToString().UppercaseFirst());
        this.success = DynamicLocalization.instance.Get(success);
        this.fail = DynamicLocalization.instance.Get(fail);
        UpdateState(false);
    }

    public void UpdateState(bool isSucces)
    {
        description.text = isSucces ? success : fail;
    }
}
