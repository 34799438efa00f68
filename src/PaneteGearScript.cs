/*
 * Declares a serializable script component with no fields or methods of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class PaneteGearScript : MonoBehaviour
{
}
