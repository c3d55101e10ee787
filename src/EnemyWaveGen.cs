using UnityEngine;

[System.Serializable]
public class EnemyWaveGen : MonoBehaviour {

    #region UTILITY
    /**
     * Current idea of implementation is to have a gameobject trigger that when it determines that someone has hit it, to 
     * generate an amount of enemies within a specified region based on the sum difference of goal amount - current enemies in scene
     * 
     * I feel that this kind of method would be best funtional if you used it on Points of Interest for when players go near it
     * Can also be used for more controlable events through scripting.
     * 
    */
    #endregion


    //Enemies to generate upon trigger, will choose from this list based on goal number and current number of enemies
    public GameObject[] enemies;

    //Private variables
    private int spawnNo; //Spawn number
    /// <summary>
    /// Spawning happens only on the first Player entry. Later entries do nothing.
    /// </summary>
    private bool once; //Controls one time generation
    private BikeControl bc; //Reference to the player

	// Use this for initialization
	public void Start () 
    {
	
	}
	
	// Update is called once per frame
	public void Update () 
    {
	
	}

    public void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))         //Only activates if it's the player
        {

            if (once == false) //If the spawn method hasn't run once
            {

                bc = (c.gameObject.GetComponent(typeof(BikeControl)) as BikeControl); //Reference to Player
                // Sets a UI flag on the player and clears the current dialogue before spawning.
                bc.UIBoolsLevel1[1] = true;
                bc.curDialogue = string.Empty;

                //Spawning Number
                spawnNo = 5; //Start at 5
                // The target is 5 bikes in total. With 2 EnemyBike objects present, enemies[0] to
                // enemies[2] are activated; 5 or more present activates none. enemies needs at
                // least spawnNo entries.
                spawnNo -= GameObject.FindGameObjectsWithTag("EnemyBike").Length;

                //Enables the gameobjects attached
                for (int i = 0; i < spawnNo; i++)
                {
                    enemies[i].SetActive(true);
                }

                once = true; //Only once active
            }
        }
    }
}
