using System;
using UnityEngine;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
[Serializable]
public class Initialize : MonoBehaviour
{
    public new virtual void Start()
    {
    }

    public new virtual void Update()
    {
    }

}
