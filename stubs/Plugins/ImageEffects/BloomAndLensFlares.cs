// Stand-in for Unity's Standard Assets image effects: bloom and lens flares, which draw nothing.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
}
