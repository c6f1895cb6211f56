/*
 * Defines ad kinds (banner, interstitial, video) as separate bit flags, so they can be combined
 * with bitwise OR.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using SeltaVex;


///////////////////////////////////////////////////////////////////////////////////////////////////////////


/// <summary>
/// <para>Ad Manager</para>
/// </summary>
public static class AdManagerMode
{
    public const int Banner         = 0x1;
	public const int Interstitial	= 0x10;
	public const int Video			= 0x100;
}
