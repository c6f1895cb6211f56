using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The maker's paged scroller (no stock 2D Toolkit class): pages side by side, each a 4 x 5 grid of
/// LevelItem slots from the pool. A page change moves the shown page into view and asks the
/// handler (the IScrollPage script on this object or a parent, e.g. LevelSceneHandler) to fill
/// it: OnChangedPage, OnUpdatePage, then OnUpdateLevel for each slot; a slot it answers false for
/// is disabled.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour
{
	private const int columns = LevelSceneHandler.width;
	private const int rows = LevelSceneHandler.height;
	private const float pageWidth = 14.0f;
	private const float slotGap = 2.8f;

	private int pageCount;
	private int currentPage;
	private Transform content;
	private List<GameObject> pages = new List<GameObject>();
	private List<List<LevelItem>> slots = new List<List<LevelItem>>();

	public int PageCount
	{
		get { return pageCount; }
		set { pageCount = value; }
	}

	/// <summary>
	/// Shows page (clamped to the pages there are), sliding over time seconds when animate is set.
	/// </summary>
	public void ChangePage(int page, bool animate, float time)
	{
		if (pageCount <= 0)
			return;

		currentPage = Mathf.Max(0, Mathf.Min(page, pageCount - 1));

		GameObject pageObj = GetPage(currentPage);
		pageObj.SetActive(true);
		UpdatePage(currentPage);

		Vector3 pos = new Vector3(-currentPage * pageWidth, 0, 0);
		if (animate)
		{
			HOTween.To(content, time, "localPosition", pos);
			StartCoroutine(CoHideOtherPages(time));
		}
		else
		{
			content.localPosition = pos;
			HideOtherPages();
		}
	}

	void OnClickNext()
	{
		BMSoundHelper.Play("se_btnclick");
		ChangePage(currentPage + 1, true, 0.3f);
	}

	void OnClickPrev()
	{
		BMSoundHelper.Play("se_btnclick");
		ChangePage(currentPage - 1, true, 0.3f);
	}

	void UpdatePage(int pageIndex)
	{
		IScrollPage handler = FindHandler();
		if (handler == null)
			return;

		GameObject pageObj = pages[pageIndex];
		handler.OnChangedPage(this, pageObj, pageIndex);
		handler.OnUpdatePage(this, pageObj, pageIndex);

		IScrollLevel levelHandler = handler as IScrollLevel;
		if (levelHandler == null)
			return;

		for (int i = 0; i < slots[pageIndex].Count; i++)
		{
			GameObject slot = slots[pageIndex][i].gameObject;
			slot.SetActive(true);
			bool enable;
			levelHandler.OnUpdateLevel(this, slot, pageIndex, pageIndex * columns * rows + i, out enable);
			slot.SetActive(enable);
		}
	}

	GameObject GetPage(int pageIndex)
	{
		if (content == null)
		{
			GameObject contentObj = new GameObject();
			contentObj.name = "pages";
			content = contentObj.transform;
			content.parent = transform;
			content.localPosition = Vector3.zero;
		}

		while (pages.Count <= pageIndex)
		{
			int index = pages.Count;
			GameObject pageObj = new GameObject();
			pageObj.name = "page" + index;
			pageObj.transform.parent = content;
			pageObj.transform.localPosition = new Vector3(index * pageWidth, 0, 0);

			// Slot 0 is top left; the row fills left to right.
			List<LevelItem> pageSlots = new List<LevelItem>();
			for (int i = 0; i < columns * rows; i++)
			{
				LevelItem item = BMPool.GetItem<LevelItem>("LevelItem", pageObj.transform);
				item.transform.localPosition = new Vector3((i % columns - (columns - 1) / 2.0f) * slotGap, ((rows - 1) / 2.0f - i / columns) * slotGap, 0);
				pageSlots.Add(item);
			}

			pages.Add(pageObj);
			slots.Add(pageSlots);
		}

		return pages[pageIndex];
	}

	IEnumerator CoHideOtherPages(float time)
	{
		yield return new WaitForSeconds(time);
		HideOtherPages();
	}

	void HideOtherPages()
	{
		for (int i = 0; i < pages.Count; i++)
		{
			if (i != currentPage)
				pages[i].SetActive(false);
		}
	}

	IScrollPage FindHandler()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			IScrollPage handler = t.GetComponent<IScrollPage>();
			if (handler != null)
				return handler;
		}
		return null;
	}
}
