using UnityEngine;

/// <summary>
/// The bar over the screens that holds the coin counter. Director.TopOverlayEnable shows and
/// hides it; popups that show coins carry their own.
/// </summary>
public class TopOverlayHandler : MonoBehaviour, IUIOverlay
{
	public CoinWidget coin;

	public void DoDataExchange()
	{
		coin.UpdateCoin(false);
	}

	public void OnEnterUIOveray(object param)
	{
		coin.UpdateCoin(false);
	}

	public void OnLeaveUIOveray()
	{
	}
}
