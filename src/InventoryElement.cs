/*
 * Draws one stacked inventory card whose state sets its depth, scale and horizontal offset, and
 * redraws only when state changes; the counter label never shows a value below zero.
 */
using UnityEngine;

public class InventoryElement : MonoBehaviour
{
	public UILabel	counterLabel;
	public UISprite	background;
	public int	state;
    public UITweenable highlite;
    public Card.Type type;

    int			lastState;
	Vector3		initPos;
	int			counter;

    public int Counter
    {
        get { return counter; }
        set
        {
            counter = Mathf.Max(0, value);
            counterLabel.text = string.Format("{0}", counter);
        }
    }
	void OnEnable()
    {
        initPos = transform.localPosition;
        Render();
    }

    void OnDisable()
    {
    }

	void LateUpdate()
	{
		if (lastState != state)
		{
			lastState = state;
			Render();
		}
	}
	 
	private void Render()
	{
		background.depth = -state;

		float scaleX =  1.0f - state * 0.05f;
		float scaleY = 1.0f - state * 0.024f;
		// For state 2, scaleX is 0.9, scaleY 0.952 and moveX -70.448; the x position replaces
		// initPos.x while y and z keep initPos, and only scaleX is applied, to all three axes.
		float moveX = -37 * state * scaleY;

		transform.localPosition = new Vector3(moveX, initPos.y, initPos.z);
		transform.localScale = Vector3.one * scaleX;
	}
}
