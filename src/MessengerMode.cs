/// <summary>
/// Whether a message must have a listener.
/// </summary>
public enum MessengerMode
{
	DONT_REQUIRE_LISTENER = 0,
	REQUIRE_LISTENER,
}
