using System;
using System.Collections;
using UnityEngine;
using PriveLio;

/// <summary>
/// The coin counter of the top overlay: the wallet's coins, the plus button that opens the store,
/// and the coins that fly into the counter.
/// </summary>
public class CoinWidget : MonoBehaviour, IWidget
{
	public tk2dTextMesh count;
	public Transform icon;
	public GameObject plusButton;

	private int shown;
	private bool animating;

	void OnEnable()
	{
		Wallet.itemChangedCallback += OnChangedItem;
		UpdateCoin(false);
	}

	void OnDisable()
	{
		Wallet.itemChangedCallback -= OnChangedItem;
	}

	public void DoDataExchange()
	{
		UpdateCoin(false);
	}

	/// <summary>
	/// Shows the wallet's coins; animated, the number counts up (or down) to it over half a second.
	/// </summary>
	public void UpdateCoin(bool animate)
	{
		int target = Wallet.GetItemCount("coin");
		if (animate && target != shown)
		{
			StartCoroutine(CoCount(shown, target));
			return;
		}
		SetCount(target);
	}

	public void DisablePlusButton()
	{
		plusButton.SetActive(false);
	}

	public void EnablePlusButton()
	{
		plusButton.SetActive(true);
	}

	/// <summary>
	/// Flies coins from a screen point to the coin icon, then counts the number up and calls done.
	/// scale is the coins' starting scale.
	/// </summary>
	public void GainAnimation(Vector3 screenPos, float scale, bool isText, Action done)
	{
		StartCoroutine(CoGainAnimation(screenPos, scale, isText, done));
	}

	IEnumerator CoGainAnimation(Vector3 screenPos, float scale, bool isText, Action done)
	{
		animating = true;

		Camera camera = Scene.PopupCamera != null ? Scene.PopupCamera : Camera.main;
		Vector3 start = camera.ScreenToWorldPoint(screenPos);

		// Five coins leave one after another from around the start point.
		for (int i = 0; i < 5; i++)
		{
			MoveCoin coin = BMPool.GetItem<MoveCoin>("MoveCoin", transform);
			coin.Init();
			Vector3 from = start + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f), 0);
			coin.StartCoroutine(coin.MoveAndFadeOut(from, icon.position, isText, scale));
			yield return new WaitForSeconds(0.08f);
		}

		// The last coin lands 1.2 seconds after it leaves.
		yield return new WaitForSeconds(1.2f);

		animating = false;
		UpdateCoin(true);

		if (done != null)
			done();
	}

	IEnumerator CoCount(int from, int to)
	{
		for (int i = 1; i <= 10; i++)
		{
			SetCount(from + (to - from) * i / 10);
			yield return new WaitForSeconds(0.05f);
		}
	}

	void SetCount(int value)
	{
		shown = value;
		count.text = string.Format("{0:n0}", value);
	}

	/// <summary>
	/// While coins are flying the counter waits for them to land.
	/// </summary>
	void OnChangedItem(InventoryItem item, int itemCount)
	{
		if (!animating)
			UpdateCoin(false);
	}

	void OnClickPlus()
	{
		BMSoundHelper.Play("se_btnclick");

		// No second store over an open one.
		if (Scene.IsPopupOpen() && Scene.CurrentPopup().name.Equals("StorePopup"))
			return;

		Scene.ShowPopup("StorePopup", null, null);
	}
}
