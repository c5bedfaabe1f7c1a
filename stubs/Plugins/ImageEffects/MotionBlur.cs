// Stands in for the standard image effects' MotionBlur: a camera component that is only switched on and off.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}
