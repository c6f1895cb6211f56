using UnityEngine;

// 페이지가 스크롤 가능함
public interface IScrollPage
{
	/// <summary>
	/// <para>페이지가 변경될때마다 호출할 이벤트 함수.</para>
	/// <para>UpdatePage 함수 실행전 호출됨</para>
	/// </summary>
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	
	/// <summary>
	/// <para>페이지가 갱신될때마다 호출할 이벤트 함수.</para>
	/// <para>OnChangedPage 함수 실행후 호출됨 </para>
	/// </summary>
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

// 페이지 레벨이 스크롤 가능함
public interface IScrollLevel : IScrollPage
{
	/// <summary>
	/// <para>페이지내의 레벨이 갱신될때 마다 호출할 이벤트 함수</para>
	/// <para>UpdatePage 아래의 함수임, 팝업은 페이지만 없고 level 있음</para>
	/// </summary>
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}
