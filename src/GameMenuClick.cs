using UnityEngine;

[System.Serializable]
public class GameMenuClick : MonoBehaviour {

	private GUITexture              button;
	private MenuGUI                 mainMenu;
    public Texture2D                mouseExit;
    public Texture2D                mouseClick;


    // Initializations
    public void Start()
    {
        button = this.GetComponent(typeof(GUITexture)) as GUITexture;                           //Gets the texture component of the menu button
        // The menu is found by object name and component name string. A missing MainGUI object
        // throws here.
        mainMenu = GameObject.Find("MainGUI").GetComponent("MenuGUI") as MenuGUI;   //Tie its inputs to the main menu so the lobby doesn't overlap it
    }
	
	// Update is called once per frame
	public void Update () {
	
	}

	public void OnMouseDown()
	{
        this.button.texture = this.mouseClick;  //Click the texture when mouse is clicked

        FinishLine finish = GameObject.FindGameObjectWithTag("Finish").GetComponent(typeof(FinishLine)) as FinishLine;
        // Clearing this flag hides the finish line's rank list.
        finish.showRankOther = false;
        Debug.Log("Click Hoise");
	}

    public void OnMouseExit()
    {
        this.button.texture = this.mouseExit;   //Go back to original texture
        Debug.Log("Mouse Exit");
    }

	public void OnMouseUp()
	{
        // OnMouseUp fires on release even if the pointer has left the button, so the menu returns
        // either way.
        mainMenu.showGUI = true; //Bring back the main menu
	}

}
