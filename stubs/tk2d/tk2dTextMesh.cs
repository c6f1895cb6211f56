// Stands in for 2D Toolkit's tk2dTextMesh: the text and how it is drawn (colour, scale, anchor,
// spacing). Commit() is where 2D Toolkit rebuilds the mesh; there is no mesh here.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour
{
	string _text = "";
	Color _color = new Color(1f, 1f, 1f, 1f);
	Vector3 _scale = new Vector3(1f, 1f, 1f);
	TextAnchor _anchor = TextAnchor.MiddleCenter;
	float _spacing;

	public string text { get { return _text; } set { _text = value ?? ""; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public TextAnchor anchor { get { return _anchor; } set { _anchor = value; } }
	public float Spacing { get { return _spacing; } set { _spacing = value; } }

	public void Commit() { }
}
