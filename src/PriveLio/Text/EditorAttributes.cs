using System;

namespace PriveLio.Text
{
	/// <summary>
	/// Editor marks on the scene handlers' cam and curtain fields; nothing reads them at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SelectableObject : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class IgnoreMecanim : Attribute
	{
	}
}
