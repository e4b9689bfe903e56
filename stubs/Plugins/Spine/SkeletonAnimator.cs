// Stands in for Spine's SkeletonAnimator (spine-unity 2.x): a component on an object with a
// MeshRenderer, reached through Component.renderer; no skeleton is animated or drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimator : MonoBehaviour
{
}
