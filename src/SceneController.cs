/*
 * Holds totalLaps, which PlayerMove reads, and its lifecycle methods are empty.
 */
using UnityEngine;

[System.Serializable]
public class SceneController : MonoBehaviour
{
	public int totalLaps;

	public void Awake()
	{
	}

	public void Start()
	{
	}

	public void Update()
	{
	}
}
