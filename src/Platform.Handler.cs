using UnityEngine;
using PriveLio.Diagnostics;
using SeltaVex;

//////////////////////////////////////////////////////////////////////////
// Handler Interface 윈도우나 위젯에 상속받아서 사용
//////////////////////////////////////////////////////////////////////////

/// <summary>
/// <para>Handler 인터페이스</para>
/// </summary>
public interface IHandlerBase
{
	/// <summary>
	/// <para>View or Data 를 갱신하라</para>
	/// </summary>
	void DoDataExchange();
}
