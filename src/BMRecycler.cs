using UnityEngine;

/// <summary>
/// Base of the pooled items.
/// </summary>
public class BMRecycler : MonoBehaviour
{
}
