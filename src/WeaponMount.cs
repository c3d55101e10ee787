/*
 * Clones the weapon prefab at the third child's position with the prefab's rotation, then parents
 * the clone to that child so it moves along.
 */
using UnityEngine;

[System.Serializable]
public class WeaponMount : MonoBehaviour
{
	public Transform weapon;
	private Transform weaponPos;
	private Transform weaponClone;

	public void Start()
	{
		weaponPos = transform.GetChild(2);
		weaponClone = (Transform)Instantiate(weapon, weaponPos.position, weapon.rotation);
		weaponClone.parent = weaponPos.transform;
	}

	public void Update()
	{
	}
}
