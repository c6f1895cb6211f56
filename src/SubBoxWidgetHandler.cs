/*
 * Overlay for a NORMAL cell. SetData sets the outline and shadow sprites and gives the glow
 * particles squareTex at a start size of 1.1. SetOutline toggles the outline object, and
 * ClearAnimation plays the glow.
 */
using UnityEngine;

public class SubBoxWidgetHandler : MonoBehaviour , IWidget
{
	public tk2dSprite outline_sprite;
	public GameObject outline;
	public tk2dSprite shadow;

	public ParticleSystem glow;

	public bool isUp;

	public Texture2D squareTex;

	public void SetData()
	{
		outline_sprite.spriteName = "square_stroke_block";
		shadow.spriteName = "square_block_shadow";

		glow.GetComponent<Renderer>().material.SetTexture("_MainTex", squareTex);

		glow.startSize = 1.1f;

		DoDataExchange();
	}

	public void DoDataExchange()
	{

	}

	public void SetOutline(bool isSet)
	{
		outline.SetActive(isSet);
	}

	public void ClearAnimation()
	{
		glow.Play();
	}
}
