using System.Collections.Generic;
using SeltaVex;
using UnityEngine;
using PriveLio;

/// <summary>
/// The coin store: one StoreItem row a product. buyItem tells the callers, once it has closed,
/// whether anything was bought while it was open.
/// </summary>
public class StorePopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private tk2dCamera cam;
    [SerializeField] private GameObject curtain;
    public GameObject contents;
    public TopOverlayHandler coinInfo;

    public static bool buyItem = false;

    private List<StoreItem> items = new List<StoreItem>();

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("pop_up");

        buyItem = false;
        StoreItem.OnCompleteBuy += OnCompleteBuy;
        this.coinInfo.coin.DisablePlusButton();

        List<ShopItem> products = PriveLio.Store.UncleBill.Products;
        for (int i = 0; i < products.Count; i++)
        {
            StoreItem item = BMPool.GetItem<StoreItem>("StoreItem", this.contents.transform);
            item.transform.localPosition = new Vector3(0, 4.0f - i * 1.6f, 0);
            item.SetData(products[i]);
            this.items.Add(item);
        }
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("pop_down");
    }

    public void OnLeavePopup()
    {
        StoreItem.OnCompleteBuy -= OnCompleteBuy;
        this.coinInfo.coin.EnablePlusButton();

        for (int i = 0; i < this.items.Count; i++)
        {
            BMPool.Abandon(this.items[i].gameObject);
        }
        this.items.Clear();
    }

    /// <summary>
    /// A paid purchase: the coins it gave fly from the row's icon to the counter.
    /// </summary>
    void OnCompleteBuy(string id, Vector3 iconPos)
    {
        buyItem = true;

        if (id.StartsWith("coin"))
            this.coinInfo.coin.GainAnimation(Scene.PopupCamera.WorldToScreenPoint(iconPos), 1f, true, null);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("se_btnclick");
        Scene.ClosePopup("StorePopup", buyItem);
    }

    void OnEscape()
    {
        Scene.ClosePopup("StorePopup", buyItem);
    }
}
