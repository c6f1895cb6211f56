using SeltaVex;
using UnityEngine.SceneManagement;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// <para>게임시작시 엔진에서 가장먼저 호출하는 Scene.</para>
/// </summary>
public interface IGameScene : IHandlerBase
{
	/// <summary>
	/// <para>Scene진입시 호출 Param은 LoadLevel할때 param1값.</para>
	/// </summary>
	void OnEnterScene(object param);

	/// <summary>
	/// <para>Scene 퇴장시.</para>
	/// </summary>
	void OnLeaveScene();
}
