using UnityEngine;

/// <summary>
/// Accelerated flight of a spore or needle; the pools switch it off (enabled) when they reuse the object.
/// </summary>
public class TrackAcceleratePlayer : MonoBehaviour
{
}
