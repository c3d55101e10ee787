/*
 * Runs a weapon-choosing screen, plus bike choosing in multiplayer. Start hides the object named
 * "NetworkAdmin" and plays the parent's animation. OnGUI draws the header, the selected weapon's
 * image and stats, and arrows that step selWeapon. It shows only that weapon object. Back or
 * Escape reactivates admin and loads backLevel. Start writes selWeapon and the chosen bike into
 * NetworkAdmin, then loads its loadedLevel. Once any load begins, only the loading texture is
 * drawn.
 */
using UnityEngine;

public class WeaponSelection : MonoBehaviour {

    public int backLevel;
    private GameObject admin;
    public GameObject[] weapons, bikes;
    public GUISkin skin;
    public Texture[] weaponTex, weaponStat;
    public Texture loading, weaponSel;
    private AsyncOperation async;
    /// <summary>
    /// Starts at 0 and indexes weapons, weaponTex and weaponStat alike, so the three arrays must
    /// line up.
    /// </summary>
    private int selWeapon;
    /// <summary>
    /// Unlike selWeapon, this can start at any inspector value; it indexes both bikes and
    /// NetworkAdmin's bikes list.
    /// </summary>
    public int selectedBike;
	private bool escape;
    
    void OnGUI()
    {
        if (async != null)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loading); 
        } else
        {
            GUI.skin = skin;

            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height * 0.1f), weaponSel);

            GUI.DrawTexture(new Rect(0, Screen.height * 0.1f, Screen.width * 0.33f, Screen.height * 0.35f), weaponTex[selWeapon]);
            // This horizontal group wraps only fixed-Rect GUI.Button calls, which ignore layout.
            GUILayout.BeginHorizontal();
            // The four arrow buttons use customStyles 0 to 3, so the skin needs at least four
            // custom styles.
            if (GUI.Button(new Rect(0, Screen.height * 0.4f, Screen.width * 0.1f, Screen.height * 0.15f), string.Empty, GUI.skin.customStyles[0]))
            {
                if (selWeapon > 0) selWeapon--;
                foreach (GameObject go in weapons) go.SetActive(false);
                weapons[selWeapon].SetActive(true);
            }

            if (GUI.Button(new Rect(Screen.width * 0.2f, Screen.height * 0.4f, Screen.width * 0.1f, Screen.height * 0.15f), string.Empty, GUI.skin.customStyles[1]))
            {
                if (selWeapon < weapons.Length - 1) selWeapon++;
                foreach (GameObject go in weapons) go.SetActive(false);
                weapons[selWeapon].SetActive(true);
            }
            GUILayout.EndHorizontal();

            GUI.DrawTexture(new Rect(Screen.width * 0.7f, Screen.height * 0.5f, Screen.width * 0.3f, Screen.height * 0.35f), weaponStat[selWeapon]);

            if (GUI.Button(new Rect(0, Screen.height * 0.9f, Screen.width * 0.15f, Screen.height * 0.1f), "Back"))
            {
                admin.SetActive(true);
                async = Application.LoadLevelAsync(backLevel);
            }

            // GetKey is true on every frame the key is held. The escape latch, never reset, keeps
            // the load from being requested more than once.
            if (Input.GetKey(KeyCode.Escape) && !escape)
            {
                admin.SetActive(true);
                async = Application.LoadLevelAsync(backLevel);
                escape = true;
            }

            if (GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.9f, Screen.width * 0.15f, Screen.height * 0.1f), "Start"))
            {
                // Needs admin to have been found in Start; the same holds for the matchType check
                // below, which runs on every OnGUI call.
                admin.active = true;
                ((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).selectedWeapon = selWeapon;
                ((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).avatar0 = ((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).bikes[selectedBike];
                async = Application.LoadLevelAsync(((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).loadedLevel);
            }
			// The bike arrows are drawn only when matchType is exactly "Multi"; otherwise
			// selectedBike keeps its starting value.
			if (((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).matchType == "Multi"){
				GUILayout.BeginHorizontal();
	            if (GUI.Button(new Rect(Screen.width * 0.2f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.1f), string.Empty, GUI.skin.customStyles[2]))
	            {
	                // Same clamping as the weapon arrows: the index stays between 0 and
	                // bikes.Length - 1.
	                if (selectedBike > 0) selectedBike--;
	                for (int a = 0; a < bikes.Length; a++) bikes[a].active = false;
	                bikes[selectedBike].active = true;
	            }

	            if (GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.1f), string.Empty, GUI.skin.customStyles[3]))
	            {
	                if (selectedBike < bikes.Length - 1) selectedBike++;
	                for (int b = 0; b < bikes.Length; b++) bikes[b].active = false;
	                bikes[selectedBike].active = true;
	            }
				GUILayout.EndHorizontal();
        	}
		}
    }

    public void Start()
    {
        admin = GameObject.Find("NetworkAdmin");

        if (admin)
        {
            admin.active = false;
        }

        // Requires the parent object to carry an Animation component.
        transform.parent.gameObject.animation.Play();
    }

    public void Update()
    {
      
    }
}
