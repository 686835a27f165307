using UnityEngine;

/// <summary>
/// A breakable pot. GameController remembers the last one hit.
/// </summary>
public class Pot : MonoBehaviour
{
}
