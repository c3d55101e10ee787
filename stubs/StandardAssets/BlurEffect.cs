// Stand-in for the engine's standard-asset blur image effect: only `enabled` is used; rendering is not
// rebuilt.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
