using System;
using UnityEngine;


namespace PriveLio
{
    public enum ItemType
	{
		Cash2Item = 0,
		Action2Item,
	};

	/// <summary>
	/// <para>언클빌에서 사용하는 재화타입</para>
	/// </summary>
	public enum PriceType
	{
		/// <summary>
		/// Cash is zero, the default price type.
		/// </summary>
		Cash = 0,
		Action,
	};
}
