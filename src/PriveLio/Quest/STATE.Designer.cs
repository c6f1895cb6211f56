using PriveLio;
using SeltaVex;
using UnityEngine;
using PriveLio.MultiPlayer;
using PriveLio.Diagnostics;

namespace PriveLio.Quest
{
	public enum STATE
	{
		TRACKING = 0,
		ACHIEVED,
		REWARDED,
	}
}
