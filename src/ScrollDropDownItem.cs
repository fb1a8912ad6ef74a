/*
 * Sets up one drop-down entry. Awake caches the transform, the child label and the sprite, and
 * Init relies on those references, so it must run after Awake. Init reparents the item, stores its
 * text and value, and sizes the sprite and box collider to the given width and height.
 */
using UnityEngine;

public class ScrollDropDownItem : MonoBehaviour {
	
	private UISprite sprite;
	private UILabel label;
    private Transform trans;
    public string labelText = string.Empty;
    public string value = string.Empty;

	void Awake () {
        trans = transform;
	    label = GetComponentInChildren<UILabel>();
	    sprite = GetComponent<UISprite>();
	}

    public void Init(Transform parent, int width, int height, string labelText, string value)
	{
		this.labelText = labelText;
        this.value = value;
        this.trans.parent = parent;
        this.label.text = labelText;
		// The label resizes to fit its text and does not follow the width and height given to the
		// sprite.
		this.label.overflowMethod = UILabel.Overflow.ResizeFreely;
		this.label.MakePixelPerfect();
        this.sprite.width = width;
        this.sprite.height = height;
		// The collider matches the sprite size so the whole entry receives clicks; this requires a
		// BoxCollider on the same object.
		this.GetComponent<BoxCollider>().size = new Vector3	(width, height, 0);
        this.trans.localPosition = Vector2.zero;
        this.trans.localScale = Vector3.one;
	}
	
	public UISprite GetSprite(){
		return sprite;
	}
}
