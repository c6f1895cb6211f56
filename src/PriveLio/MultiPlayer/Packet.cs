/*
 * Multiplayer packet kinds, numbered from 1.
 */
namespace PriveLio.MultiPlayer
{
	public enum PACKET
	{
		READY = 1,
		PLAY,
		FIN,
		REQFIN,
		REMATCH,
	}
}
