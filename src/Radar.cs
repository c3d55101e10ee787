/*
 * Draws a square radar in the top-right corner with OnGUI and plots nearby bikes relative to this
 * object's position and heading. Start sizes the panel from the screen width and finds
 * NetworkAdmin, whose matchType decides which tagged objects are plotted. This object is drawn
 * with blipMine and all others with blip.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Radar : MonoBehaviour
{
	public Texture blip;
	public Texture blipMine;
	public Texture radarBG;
	public Transform centerObject;
	public float mapScale = 0.3f;
	public Vector2 mapCenter = new Vector2(50, 50);
	private float bX;
	private float bY;
	private float blipSizeX;
	private float mapSize;
	private GameObject admin;

	public void OnGUI()
	{
		bX = centerObject.transform.position.x * mapScale;
		bY = centerObject.transform.position.z * mapScale;

		GUI.Box(new Rect(mapCenter.x - mapSize / 2, mapCenter.y - mapSize / 2, mapSize, mapSize), string.Empty);
		DrawBlipsForEnemies();
	}

	public void Start()
	{
		centerObject = this.gameObject.transform;
		// Integer division happens before assignment, so a 1280-pixel screen gives 6-pixel blips
		// and a 256-pixel panel centred at (1152, 128).
		blipSizeX = Screen.width / 200;
		mapSize = Screen.width / 5;
		mapCenter.x = Screen.width - mapSize / 2;
		mapCenter.y = mapSize / 2;

		admin = GameObject.Find("NetworkAdmin");
	}

	public void drawBlip(GameObject go, object aTexture)
	{
		Vector3 centerPosition = centerObject.position;
		Vector3 blipPosition = go.transform.position;

		float dist = Vector3.Distance(centerPosition, blipPosition);
		// Objects farther than 200 world units are skipped, and with mapScale 0.3 a plotted offset
		// stays within 60 pixels of the centre.
		if (dist <= 200)
		{
			float dx = centerPosition.x - blipPosition.x;
			float dz = centerPosition.z - blipPosition.z;

			// Bearing from the blip to the centre, shifted by 90 degrees and by the owner's yaw so
			// the radar turns with the player.
			float angle = Mathf.Atan2(dx, dz) * Mathf.Rad2Deg - 90 - transform.eulerAngles.y;

			bX = dist * Mathf.Cos(angle * Mathf.Deg2Rad);
			bY = dist * Mathf.Sin(angle * Mathf.Deg2Rad);

			bX *= mapScale;
			bY *= mapScale;
			// The blip's top-left corner, not its centre, sits at the computed point.
			Rect r = new Rect(mapCenter.x - bX, mapCenter.y - bY, blipSizeX, blipSizeX);
			GUI.DrawTexture(r, (Texture)aTexture);
		}
	}

	public void DrawBlipsForEnemies()
	{
		List<GameObject> blips;
		if (((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).matchType == "Multi")
		{
			blips = new List<GameObject>(GameObject.FindGameObjectsWithTag("Player"));
		}
		else
		{
			blips = new List<GameObject>(GameObject.FindGameObjectsWithTag("EnemyBike"));
			// In single play the one Player-tagged object is added alongside the enemy bikes.
			blips.Add(GameObject.FindGameObjectWithTag("Player"));
		}

		foreach (GameObject enemy in blips)
		{
			if (((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).matchType == "Multi")
			{
				// In multiplayer only the local player's radar draws.
				if (networkView.isMine)
				{
					if (enemy == this.gameObject)
					{
						drawBlip(enemy, blipMine);
					}
					else
					{
						drawBlip(enemy, blip);
					}
				}
			}
			else
			{
				if (enemy == this.gameObject)
				{
					drawBlip(enemy, blipMine);
				}
				else
				{
					drawBlip(enemy, blip);
				}
			}
		}
	}
}
