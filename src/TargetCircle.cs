using UnityEngine;

/// <summary>
/// Marks the target-circle prefab; Deck instantiates it and only switches its renderer.
/// </summary>
public class TargetCircle : MonoBehaviour
{
}
