/*
 * Two member-less PropertyAttribute subclasses that act only as field markers.
 */
using UnityEngine;

public class EnumFlagsFieldAttribute : PropertyAttribute {
}

public class CustomAnimationCurveAttribute : PropertyAttribute {
}
