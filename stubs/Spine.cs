// Stand-in for the Spine skeletal animation runtime (Spine.Unity). Nothing is drawn: the component
// holds the animation name and loop flag that src/ sets. Written from what src/ calls.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        public string AnimationName;
    }

    /// <summary>Marks a string field as a Spine animation name; an editor hint only.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
    }
}
