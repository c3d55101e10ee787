using UnityEngine;

[System.Serializable]
public partial class Explosion : MonoBehaviour {

	public 		GameObject[] 		    explosionParticles;
	public 		GameObject				fire;

    private float                       health = 100;

    private bool                        once;          //Upon first entering the trigger area and the explosion is prepped, it can only be set off once. NO MORE

    public float                       force;

	
	// Use this for initialization
    public void Start() { }
	
	// Update is called once per frame
    public void Update() { }

    public void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Bullet"))
        {
            // Each Bullet trigger costs 50, so the second hit sets it off.
            health -= 50;                                           //Less Health after being shot
            // once keeps later hits from replaying the sound and explosion.
            if (health <= 0 && once == false)
            {
                once = true;
                this.audio.Play();                                  //Explosion Sound
                Explode();
            }
        }
    }
}
