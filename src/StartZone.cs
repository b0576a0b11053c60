using UnityEngine;

/// <summary>
/// Marks where the player starts; its renderer is hidden once play begins.
/// </summary>
public class StartZone : MonoBehaviour {
}
