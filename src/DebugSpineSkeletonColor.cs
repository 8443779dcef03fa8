/*
 * Copies the public r, g, b and a values onto the Spine skeleton's colour every frame, so
 * inspector edits show live; it does nothing if the object has no SkeletonAnimation.
 */
using UnityEngine;

public class DebugSpineSkeletonColor : MonoBehaviour
{
	private SkeletonAnimation skeleton;

	public float r = 1f, g = 1f, b = 1f, a = 1f;

	private void Start()
	{
		this.skeleton = base.GetComponent<SkeletonAnimation>();
	}

	private void Update()
	{
		if (this.skeleton != null)
		{
			this.skeleton.skeleton.R = this.r;
			this.skeleton.skeleton.G = this.g;
			this.skeleton.skeleton.B = this.b;
			this.skeleton.skeleton.A = this.a;
		}
	}
}
