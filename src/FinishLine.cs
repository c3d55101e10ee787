using UnityEngine;

[System.Serializable]
public class FinishLine : MonoBehaviour {

    public System.Collections.Generic.List<GameObject> finishPosition;
    public int totalPlayerNumber;
    public float buttonWidth;
    public float buttonHeight;
    public float distance;
    public bool showRank;
    public bool showRankOther;

    public void OnGUI()
    {
        // Integer division: a 1080-pixel-high screen gives 5.
        distance = Screen.height / 200;     //Distance between each button

        //Display Rank List
        if (showRank && showRankOther) //Only if all the players are in the list
        {
            for (int i = 0; i < totalPlayerNumber; i++)
            {
                // The box is drawn once per entry inside the loop.
                Rect rect = new Rect(Screen.width / 4,Screen.height / 8, Screen.width / 2, Screen.height /1.25f);
                GUI.Box(rect, "Rank List ");
                // Row y is (height / 3 + buttonHeight) * (i + 1) * 0.4. For height 1000
                // (buttonHeight 100) that is 433 * 0.4 = 173.2 per row. finishPosition must hold
                // totalPlayerNumber entries.
                GUI.Label(new Rect(((Screen.width / 2.5f) - buttonWidth) * 2.25f, ((Screen.height / 3) + buttonHeight) * (i + 1) * 0.4f, buttonWidth * 0.9f, buttonHeight), (i + 1).ToString() + ": " + finishPosition[i].name); //Creating the list
                distance += buttonHeight;   //Add to distance to place button
            }

        }
    }

    //Awake
    public void Awake()
    {
        // Zeroed in Awake so the counts added in Start begin from 0.
        totalPlayerNumber = 0; //Calculting how many enemies are in session
    }

    // Use this for initialization
    public void Start () 
    {
        finishPosition = new System.Collections.Generic.List<GameObject>(); //Intializing
        // Only Player and EnemyBike objects present at Start are counted. Racers spawned later are
        // not.
        totalPlayerNumber += GameObject.FindGameObjectsWithTag("Player").Length; //Add player
        totalPlayerNumber += GameObject.FindGameObjectsWithTag("EnemyBike").Length; //Add the number of enemies

        // Both use integer division of the screen size, e.g. 1920 / 4 = 480.
        buttonWidth = Screen.width/4;               
        buttonHeight = Screen.height/10;
        showRank = false;
        showRankOther = true;

    }
	
	// Update is called once per frame
	public void Update () 
    {
        // The list shows only once the finish count exactly equals the racer count.
        if (finishPosition.Count == totalPlayerNumber) //if the list is the length of the total people in game
        {
            showRank = true;
        }

    }
}
