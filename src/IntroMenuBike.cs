/*
 * Plays this object's animation once at start. After the animation stops, every frame sets
 * blurEnable on the IntroMenuGUINew component found on cam.
 */
using System;
using UnityEngine;

[Serializable]
public class IntroMenuBike : MonoBehaviour
{
    public GameObject cam;

    public virtual void Start()
    {
        animation.Play();
    }

    public virtual void Update()
    {
        if (!animation.isPlaying)
            ((IntroMenuGUINew)cam.GetComponent(typeof(IntroMenuGUINew))).blurEnable = true;
    }

}
