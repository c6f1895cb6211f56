using UnityEngine;
using System;
using PriveLio.Diagnostics;
using PriveLio;
using Object = UnityEngine.Object;

/// <summary>
/// DoDataExchange is inherited from IHandlerBase and refreshes the popup's view or data.
/// </summary>
public interface IPopupWnd : IHandlerBase
{
	/// <summary>
	/// <para>Popup이 보여질때 호출할 함수.</para>
	/// <para>프로그램 설계에 관련된 데이터.</para>
	/// <para>핸들된 팝업윈도우는 param 타입 사용자에게 고지할것.</para>
	/// </summary>
	void OnEnterPopup(object param);
	
	/// <summary>
	/// <para>Popup이 떠날때 호출할 함수.</para>
	/// </summary>
	void OnLeavePopup();
}
