/*
 * Adds buttons from a prefab under a grid parent and asks the grid to lay them out again.
 */
using UnityEngine;

public class UIButtonCreator : MonoBehaviour {

    public GameObject ButtonPrefab;
    public GameObject ParentPrefab;

    float position;
    int optionId;


	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Each button is labelled with a fixed prefix and the running optionId, sized 180 by 42 and
    /// placed at the origin with unit scale. The grid is then flagged to reposition, and optionId
    /// increments, so the labels run 0, 1, 2 and so on.
    /// </summary>
    public void createButton(){

        GameObject newItem = (GameObject)Instantiate(ButtonPrefab);

        newItem.transform.parent = ParentPrefab.transform;
        newItem.GetComponentInChildren<UILabel>().text = "Przycisk " + optionId.ToString();
        newItem.GetComponent<UISprite>().width = 180;
        newItem.GetComponent<UISprite>().height = 42;
        newItem.GetComponent<UISprite>().transform.position = new Vector2(0,0);
        newItem.GetComponent<UISprite>().transform.localScale = new Vector3(1, 1, 1);
        ParentPrefab.GetComponent<UIGrid>().repositionNow = true;
        optionId++;
    }

    public void AllignButtons(){
        ParentPrefab.GetComponent<UIGrid>().repositionNow = true;
    }
}
