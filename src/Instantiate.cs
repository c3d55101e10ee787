/*
 * Spawns this peer's networked player prefab when the scene starts during a network session, using
 * a separate prefab on Android and iPhone. It also clears a disconnected player's buffered RPCs
 * and objects.
 */
using System;
using UnityEngine;

[Serializable]
public class Instantiate : MonoBehaviour
{
    public Transform playerSpawn;
    public Transform playerSpawnAndroid;
    public Vector3 lastPosition;
    public float minimumMovement;
    public bool levelLoaded;

    public Instantiate()
    {
        minimumMovement = 0.05f;
    }

    public virtual void OnNetworkLoadedLevel()
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // levelLoaded becomes true only when Network.Instantiate returns an object; the spawn
            // uses network group 0 at this object's pose.
            if (Network.Instantiate(playerSpawn, transform.position, transform.rotation, 0))
                levelLoaded = true;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Network.Instantiate(playerSpawnAndroid, transform.position, transform.rotation, 0))
                levelLoaded = true;
        }
    }

    public virtual bool getLevelLoaded()
    {
        return levelLoaded;
    }

    public virtual void OnPlayerDisconnected(NetworkPlayer player)
    {
        // Buffered RPCs are removed before the player's objects are destroyed, so players who join
        // later do not receive that player's buffered calls.
        Network.RemoveRPCs(player, 0);
        Network.DestroyPlayerObjects(player);
    }

    public virtual void Start()
    {
        // Spawning happens only when already connected as server or client; offline, Start
        // instantiates nothing.
        if (Network.isServer || Network.isClient)
            OnNetworkLoadedLevel();
    }

    public virtual void Update()
    {
    }
}
