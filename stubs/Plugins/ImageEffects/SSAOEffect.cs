// Stand-in for Unity's Standard Assets image effects: screen-space ambient occlusion, which draws nothing.
using UnityEngine;

public class SSAOEffect : MonoBehaviour
{
}
