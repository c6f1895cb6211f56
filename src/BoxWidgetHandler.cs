/*
 * Renders one square cell of a block and plays its falling clear effect. SetData resets motion,
 * picks the sprite from SquareBlockName by color or palette index, and sets alpha by BlockType.
 * For NORMAL cells only, it also creates or refreshes a child SubBoxWidgetHandler, which
 * SetOutline and ClearAnimation forward to. Once isClear is set, Update flings the cell with a
 * random velocity until it drops below local y -20.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;
using SeltaVex;

public class BoxWidgetHandler : MonoBehaviour, IWidget
{
	public tk2dSprite sprite;
	public BoxCollider boxCollider;

   public static string[] SquareBlockName = new string [] {
        "square_block_pink",
        "square_block_sky",
        "square_block_yellow",
        "square_block_mint",
        "square_block_orange",
        "square_block_lime",
        "square_block_purple",
        "square_block_navy",
        "square_block_white",
        "square_block_purple2",
        "square_block_gray",
        "square_block_coral",
        "square_block_blue",
        "square_block_black",
        "square_block_apricot",
        "square_block_babypink",
        "square_block_beige",
        "square_block_darkgreen",
        "square_block_green",
        "square_block_lemon",
        "square_block_lightpurple",
        "square_block_pink2",
        "square_block_white2",
        "square_block_yellow2"
    };

	private SubBoxWidgetHandler subBoxWidget;
	private float time = 0f;
	/// <summary>
	/// Gravity added to velocity.y each frame, scaled by the accumulated time.
	/// </summary>
	private float g = -0.1f;
	private Vector3 velocity = Vector3.one;

	public bool isClear;

	private bool isRotating;

	private BlockType blockType;

	void Update()
	{
		if(!isClear)
		{
			return;
		}

		if(gameObject.transform.localPosition.y < -20)
		{
			return;
		}

		if(!isRotating)
		{
			// The spin is started only once per clear, in a random direction.
			gameObject.Rotate(UnityEngine.Random.Range(0, 2) == 0 ? -960f : 960f , 2f);
			isRotating = true;
		}

		// Time grows every frame and scales both the velocity change and the step. With dt 0.02,
		// frame one lowers velocity.y by 0.002 and moves by velocity*0.02; frame two lowers it by
		// 0.004 and moves by velocity*0.04.
		time+=Time.deltaTime;
		velocity.y += g * time;

		gameObject.transform.localPosition += velocity * time;
	}

	public void SetData(int index, int _color, BlockType _blockType)
	{
		Debugger.Assert(index >= 0, "BoxWidgetHandler index >= 0");
		HOTween.Complete(gameObject.transform);
		transform.eulerAngles = Vector3.zero;

		time = 0f;
		velocity = Vector3.one;
		isRotating = false;
		isClear = false;

		blockType = _blockType;

		// Both -1 and 255 mean no per-cell color, so the palette index is used instead; the chosen
		// value must index one of the 24 names.
		if (_color == -1 || _color == 255) {
			sprite.spriteName = SquareBlockName[index];
		}
		else {
			sprite.spriteName = SquareBlockName[_color];
		}

		if(blockType == BlockType.NORMAL)
		{
			if(subBoxWidget != null)
			{
				subBoxWidget.SetData();
			}
			else
			{
				subBoxWidget = Widget.Create<SubBoxWidgetHandler>();
				subBoxWidget.transform.parent = transform;
				subBoxWidget.transform.localScale = Vector3.one;
				subBoxWidget.transform.localPosition = Vector3.zero;
				subBoxWidget.SetData();
			}
		}		

		// Shadow and hint cells are 40% opaque, INIT cells are invisible and get the blank sprite,
		// and NORMAL cells are fully opaque.
		if(blockType == BlockType.SHADOW || blockType == BlockType.HINT )
		{
			Color color = sprite.color;
			color.a = 0.4f;
			sprite.color = color;
		}
		else if(blockType == BlockType.INIT)
		{
			Color color = sprite.color;
			color.a = 0f;
			sprite.color = color;
		}
		else
		{
			Color color = sprite.color;
			color.a = 1f;
			sprite.color = color;
		}

		if(blockType == BlockType.INIT)
		{
			sprite.spriteName = "square_block_blank";
		}


		DoDataExchange();
	}

	public void DoDataExchange()
	{
		// Cells not tagged _box get a zero-size collider, so the tag must be set before SetData
		// runs.
		if(!gameObject.CompareTag("_box"))
		{
			boxCollider.size = Vector3.zero;
		}

		// Random launch velocity used once the cell is cleared: x in [-0.4, 0.4] and y in [0.5,
		// 1].
		velocity = new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(0.5f, 1), 0);
	}

	public void SetOutline(bool isSet)
	{
		// Only NORMAL cells have a SubBoxWidgetHandler, so every other type returns here.
		if(blockType != BlockType.NORMAL)
		{
			return;
		}

		subBoxWidget.SetOutline(isSet);
	}

	public void ClearAnimation()
	{
		if(blockType != BlockType.NORMAL)
		{
			return;
		}
		subBoxWidget.ClearAnimation();
	}
}
