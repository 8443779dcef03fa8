// Stand-in for the Spine runtime: a skeleton keeps its colour, skin and animation; nothing is drawn.
using UnityEngine;

public class Skeleton
{
	public float R = 1f, G = 1f, B = 1f, A = 1f;
}

public class SkeletonAnimation : MonoBehaviour
{
	public Skeleton skeleton = new Skeleton();
	public string initialSkinName = string.Empty;
	public string AnimationName;
}
