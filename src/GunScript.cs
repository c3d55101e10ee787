/*
 * Drives a bike's twin weapons and first-person camera pitch. Start picks one gun pair, muzzle
 * pair and bullet type from the selected weapon index. OnGUI decides each frame whether the
 * controls are hidden, and Update reads touch buttons on Android and iPhone or keyboard and mouse
 * elsewhere. Update then calls Fire or StopFire and writes camRot into the x angle of both fps and
 * cam. Fire is rate-limited by fireTimer against bulletTimers[selWeapon], and in multiplayer Fire
 * and StopFire act only on the locally owned bike.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GunScript : MonoBehaviour
{
    private GUITexture fireButton;
    private GUITexture upButton;
    private GUITexture downButton;
    /// <summary>
    /// Pitch step in degrees added each frame while a stationary touch holds the up or down button;
    /// Start sets it to 0.2.
    /// </summary>
    public float rot;
    public Rigidbody body;
    public float fireTime;
    private float buttonWidth;
    private float buttonHeight;
    /// <summary>
    /// Expected to hold six guns, two per weapon index; Start activates only the pair 2*selWeapon
    /// and 2*selWeapon+1, and muzzle is indexed the same way.
    /// </summary>
    public GameObject[] gun;
    public GameObject[] selGun;
    /// <summary>
    /// Each entry must carry a PlayerAttack: Fire calls it on every entry, and Start sets selBul on
    /// the first two.
    /// </summary>
    public List<Transform> bulletSpawn;
    public GameObject[] muzzle;
    public GameObject[] curMuzzle;
    private Transform getChild;
    private Touch[] touches;
    private bool fire;
    public GUISkin skin;
    public bool dontShow;
    public AudioClip gunSound;
    /// <summary>
    /// Seconds counted since the last shot; a shot needs it strictly above bulletTimers[selWeapon],
    /// and Fire resets it to 0.
    /// </summary>
    private float fireTimer;
    private BikeControl bikeCon;
    private int tCount;
    private Rect fireRect;
    private Rect fireRectN;
    private Rect nosRect;
    private Rect nosRectN;
    private bool platform;
    public Texture[] fireTex;
    public Texture[] nosTex;
    /// <summary>
    /// Kept across frames, so firing continues while a finger slides, until a touch ends or an up
    /// or down button is pressed.
    /// </summary>
    private bool fireTouch;
    public GameObject fps;
    public GameObject cam;
    /// <summary>
    /// Current pitch in degrees, written to fps and cam every Update.
    /// </summary>
    private float camRot;
    public float minRot;
    public float maxRot;
    public GameObject netAdmin;
    /// <summary>
    /// Weapon index copied from NetworkAdmin.selectedWeapon; it indexes bulletTimers and picks the
    /// gun and muzzle pairs.
    /// </summary>
    private int selWeapon;
    public float[] bulletTimers;
    public NetworkAdmin adminScript;
    private GameObject myBike;

    public virtual void OnGUI()
    {
        // dontShow is computed here and read in Update, which hides the buttons and skips all
        // input while it is true.
        if (adminScript.matchType != "Multi")
        {
            if (bikeCon.dead || bikeCon.pause)
                dontShow = true;
            else if (bikeCon)
                dontShow = false;
        }
        else if (myBike.networkView.isMine)
        {
            if (bikeCon.dead || bikeCon.pause || adminScript.gameEnd)
                dontShow = true;
            else if (bikeCon)
                dontShow = false;
        }
    }

    public virtual void StopFire()
    {
        // Only the locally owned bike turns off its muzzle objects and emission; remote copies
        // keep their current state.
        if (adminScript.matchType == "Multi")
        {
            if (body.gameObject.networkView.isMine)
            {
                for (int index = 0; index < curMuzzle.Length; ++index)
                {
                    curMuzzle[index].SetActive(false);
                    curMuzzle[index].particleEmitter.emit = false;
                }
            }
        }
        else
        {
            for (int index = 0; index < curMuzzle.Length; ++index)
            {
                curMuzzle[index].SetActive(false);
                curMuzzle[index].particleEmitter.emit = false;
            }
        }
    }

    public virtual void Fire()
    {
        if (adminScript.matchType == "Multi")
        {
            // A shot needs local ownership and a timer strictly above the weapon's interval; with
            // an interval of 0.2, a timer of 0.21 fires and 0.2 does not.
            if (!body.gameObject.networkView.isMine || fireTimer <= bulletTimers[selWeapon])
                return;
            for (int index = 0; index < curMuzzle.Length; ++index)
            {
                curMuzzle[index].SetActive(true);
                curMuzzle[index].particleEmitter.Emit();
            }
            // The clip is started only when silent, so holding fire does not restart it every
            // frame.
            if (!audio.isPlaying)
            {
                audio.pitch = 0.75f;
                audio.Play();
            }
            for (int index = 0; index < selGun.Length; ++index)
            {
                if (selGun[index].animation)
                    selGun[index].animation.Play();
            }
            // One PlayerAttack.Fire call is made per bulletSpawn entry, and the timer reset that
            // follows starts the cooldown.
            foreach (Transform current in bulletSpawn)
                ((PlayerAttack)current.gameObject.GetComponent("PlayerAttack")).Fire();
            fireTimer = 0;
        }
        else if (fireTimer > bulletTimers[selWeapon])
        {
            for (int index = 0; index < curMuzzle.Length; ++index)
            {
                curMuzzle[index].SetActive(true);
                curMuzzle[index].particleEmitter.Emit();
            }
            if (!audio.isPlaying)
            {
                audio.pitch = 0.75f;
                audio.Play();
            }
            for (int index = 0; index < selGun.Length; ++index)
            {
                if (selGun[index].animation)
                    selGun[index].animation.Play();
            }
            foreach (Transform current in bulletSpawn)
                ((PlayerAttack)current.gameObject.GetComponent("PlayerAttack")).Fire();
            fireTimer = 0;
        }
    }

    public virtual void Start()
    {
        // platform is true only on Android and iPhone, and it selects the touch branch in Update.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            platform = false;
        else
            platform = true;
        // GameObject.Find returns only active objects, so these three buttons must be active in
        // the scene when Start runs.
        downButton = GameObject.Find("DownButton").guiTexture;
        fireButton = GameObject.Find("FireButton").guiTexture;
        upButton = GameObject.Find("UpButton").guiTexture;
        // These assignments override any inspector values for rot, minRot and maxRot.
        rot = 0.2f;
        minRot = -10;
        maxRot = 10;
        // Screen.width and Screen.height are integers, so the division truncates; 800 / 6 gives
        // 133.
        buttonWidth = Screen.width / 6;
        buttonHeight = Screen.height / 10;
        fire = false;
        netAdmin = GameObject.Find("NetworkAdmin");
        adminScript = (NetworkAdmin)netAdmin.GetComponent(typeof(NetworkAdmin));
        selWeapon = ((NetworkAdmin)netAdmin.GetComponent(typeof(NetworkAdmin))).selectedWeapon;
        selGun = new GameObject[2];
        curMuzzle = new GameObject[2];
        // The bike root must sit exactly three levels above this object; its networkView is
        // checked in OnGUI.
        myBike = transform.parent.parent.parent.gameObject;
        // Index n activates gun 2n and 2n+1, muzzle 2n and 2n+1, and bullet type n; selWeapon 1
        // uses gun[2], gun[3], muzzle[2], muzzle[3] and selBul 1. Any other index leaves selGun
        // and curMuzzle holding nulls.
        if (selWeapon == 0)
        {
            selGun[0] = gun[0];
            selGun[1] = gun[1];
            // Every gun is deactivated first, so only the chosen pair stays visible.
            for (int index = 0; index < gun.Length; ++index)
                gun[index].SetActive(false);
            gun[0].SetActive(true);
            gun[1].SetActive(true);
            ((PlayerAttack)bulletSpawn[0].gameObject.GetComponent(typeof(PlayerAttack))).selBul = 0;
            ((PlayerAttack)bulletSpawn[1].gameObject.GetComponent(typeof(PlayerAttack))).selBul = 0;
            curMuzzle[0] = muzzle[0];
            curMuzzle[1] = muzzle[1];
        }
        else if (selWeapon == 1)
        {
            selGun[0] = gun[2];
            selGun[1] = gun[3];
            for (int index = 0; index < gun.Length; ++index)
                gun[index].SetActive(false);
            gun[2].SetActive(true);
            gun[3].SetActive(true);
            ((PlayerAttack)bulletSpawn[0].gameObject.GetComponent(typeof(PlayerAttack))).selBul = 1;
            ((PlayerAttack)bulletSpawn[1].gameObject.GetComponent(typeof(PlayerAttack))).selBul = 1;
            curMuzzle[0] = muzzle[2];
            curMuzzle[1] = muzzle[3];
        }
        else if (selWeapon == 2)
        {
            selGun[0] = gun[4];
            selGun[1] = gun[5];
            for (int index = 0; index < gun.Length; ++index)
                gun[index].SetActive(false);
            gun[4].SetActive(true);
            gun[5].SetActive(true);
            ((PlayerAttack)bulletSpawn[0].gameObject.GetComponent(typeof(PlayerAttack))).selBul = 2;
            ((PlayerAttack)bulletSpawn[1].gameObject.GetComponent(typeof(PlayerAttack))).selBul = 2;
            curMuzzle[0] = muzzle[4];
            curMuzzle[1] = muzzle[5];
        }
        // bikeCon comes from the Rigidbody's object and supplies the dead and pause flags read in
        // OnGUI.
        bikeCon = (BikeControl)body.gameObject.GetComponent(typeof(BikeControl));
    }

    public virtual void Update()
    {
        // Button visibility is refreshed before the early return, so the controls stay hidden
        // while dead or paused.
        fireButton.active = !dontShow;
        upButton.active = !dontShow;
        downButton.active = !dontShow;
        if (dontShow)
            return;
        if (platform)
        {
            // On touch the timer resets as soon as it reaches the interval, so a shot can only
            // happen in the frame where it crosses: with interval 0.2, 0.19 plus 0.02 gives 0.21
            // and Fire fires. If fire is not held in that frame, the next frame resets the timer
            // to 0.
            if (fireTimer < bulletTimers[selWeapon])
                fireTimer += Time.deltaTime;
            else
                fireTimer = 0;
            tCount = Input.touchCount;
            for (int index = 0; index < tCount; ++index)
            {
                Touch touch = Input.GetTouch(index);
                // Only stationary touches press buttons; a moving finger neither starts firing nor
                // changes pitch.
                if (touch.phase == TouchPhase.Stationary)
                {
                    if (fireButton.HitTest(touch.position))
                        fireTouch = true;
                    // The down button raises camRot by rot per frame up to maxRot; from 9.9 one
                    // step gives 10.1, and the next frame clamps it to 10.
                    if (downButton.HitTest(touch.position))
                    {
                        fireTouch = false;
                        if (camRot < maxRot)
                            camRot += rot;
                        else
                            camRot = maxRot;
                    }
                    // The up button lowers camRot toward minRot the same way; either pitch button
                    // cancels firing.
                    if (upButton.HitTest(touch.position))
                    {
                        fireTouch = false;
                        if (camRot > minRot)
                            camRot -= rot;
                        else
                            camRot = minRot;
                    }
                }
                // Firing stops when a touch ends, wherever it is lifted.
                if (touch.phase == TouchPhase.Ended)
                    fireTouch = false;
            }
            // Fire or StopFire runs every frame, so the muzzles follow fireTouch.
            if (fireTouch)
                Fire();
            else
                StopFire();
            // Only the x angle is replaced, which keeps the y and z angles of both transforms.
            Vector3 fpsAngles = fps.transform.localEulerAngles;
            fpsAngles.x = camRot;
            fps.transform.localEulerAngles = fpsAngles;
            Vector3 camAngles = cam.transform.localEulerAngles;
            camAngles.x = camRot;
            cam.transform.localEulerAngles = camAngles;
        }
        else
        {
            // Here the timer grows until it reaches the interval and then stops rising, and it is
            // never reset except by Fire.
            if (fireTimer < bulletTimers[selWeapon])
                fireTimer += Time.deltaTime;
            // Space takes priority over the mouse; a left mouse press outside both targets calls
            // StopFire.
            if (Input.GetKey(KeyCode.Space))
                Fire();
            else if (Input.GetMouseButton(0))
            {
                // The mouse fires over the fire button. nosRectN is never assigned in this class,
                // so the boost test uses whatever value it already holds.
                if (fireButton.HitTest(Input.mousePosition))
                    Fire();
                else if (nosRectN.Contains(Input.mousePosition))
                    body.AddForce(body.transform.forward * 2500);
                else
                    StopFire();
            }
            else
                StopFire();
            // Keys 0 and 1 hold the pitch at 6 or -6 degrees, and releasing both returns it to 0,
            // whereas the touch branch keeps its last pitch.
            if (Input.GetKey(KeyCode.Alpha0))
                camRot = 6f;
            else if (Input.GetKey(KeyCode.Alpha1))
                camRot = -6f;
            else
                camRot = 0.0f;
            Vector3 fpsAngles = fps.transform.localEulerAngles;
            fpsAngles.x = camRot;
            fps.transform.localEulerAngles = fpsAngles;
            Vector3 camAngles = cam.transform.localEulerAngles;
            camAngles.x = camRot;
            cam.transform.localEulerAngles = camAngles;
        }
    }

}
