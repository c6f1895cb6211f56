using UnityEngine;

/// <summary>
/// Base of the pooled items; LanvoTec keeps the state.
/// </summary>
public class BMRecycler : MonoBehaviour
{
	[HideInInspector]
	public RECYCLE_STATE recycleState;
}
