using System;
using UnityEngine;
using PriveLio;
using Object = UnityEngine.Object;


/// <summary>
/// Enter receives the caller's param, while Leave takes none.
/// </summary>
public interface IUIOverlay : IHandlerBase
{
	/// <summary>
	/// <para>UIOverlay가 보여질때 호출할 함수.</para>
	/// </summary>
	void OnEnterUIOveray(object param);
	
	/// <summary>
	/// <para>UIOverlay가 떠날때 호출할 함수.</para>
	/// </summary>
	void OnLeaveUIOveray();
}
