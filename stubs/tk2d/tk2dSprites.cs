// Stands in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dTiledSprite).
// No sprite atlases exist here: a sprite is its sprite name, colour and scale, which the game sets and
// HOTween tweens by name ("color", "scale", "dimensions"); each brings a Renderer, as in 2D Toolkit.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	string _spriteName = "";
	Color _color = new Color(1f, 1f, 1f, 1f);
	Vector3 _scale = new Vector3(1f, 1f, 1f);

	public string spriteName { get { return _spriteName; } set { _spriteName = value; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}
}

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : tk2dBaseSprite { }

[RequireComponent(typeof(Renderer))]
public class tk2dSlicedSprite : tk2dBaseSprite { }

[RequireComponent(typeof(Renderer))]
public class tk2dTiledSprite : tk2dBaseSprite
{
	Vector2 _dimensions = new Vector2(50f, 50f);

	/// <summary>Size in pixels of the tiled area.</summary>
	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}
