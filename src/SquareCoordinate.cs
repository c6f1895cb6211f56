/*
 * Maps a square grid between cell indices, grid points and world positions. Indices run row by
 * row: index = x + y × width. World positions centre the grid on the origin with cells of size
 * units and shift x by MirrorValue.
 */
using UnityEngine;

public class SquareCoordinate : BlockCoordinate
{
	public int _width = 5;
	
	public int _height = 5;
	
	public float _size = 2f;
	
	//---------------------------------------------
	// BlockCoordinate함수의 Override.
	//---------------------------------------------
	public int width
	{
		get
		{
			return _width;
		}
		set
		{
			_width = value;
		}
	}
	
	public int height
	{
		get
		{
			return _height;
		}
		set
		{
			_height = value;
		}
	}
	
	public float size
	{
		get
		{
			return _size;
		}
		set
		{
			_size = value;
		}
	}
	
	public float SizeX
	{
		get
		{
			return size;
		}
	}
	
	public float SizeY
	{
		get
		{
			return size;
		}
	}
	
	public float MirrorValue
	{
		get; set;
	}
		
	/// <summary>
	/// A fixed 1, which BlockSquareCoordinate uses as the play board's cell size.
	/// </summary>
	public float DefaultScale
	{
		get
		{
			return 1;
		}
	}
		
	public bool Contains(Point point)
	{
		if (point.x < 0)
			return false;

		if (point.x >= width)
			return false;
		
		if (point.y < 0)
			return false;
		
		if (point.y >= height)
			return false;
		
		return true;
	}

	/// <summary>
	/// With width 9, index 20 gives (2,2), and PuzzleToIndex gives back 2 + 2×9 = 20.
	/// </summary>
	public Point IndexToPuzzle(int index)
	{
		Point p;
		p.x = index % width;
		p.y = index / width;
		return p;
	}

	public int PuzzleToIndex(int x, int y)
	{
		return x + y * width;
	}

	public int PuzzleToIndex(Point point)
	{
		return PuzzleToIndex(point.x, point.y);
	}

	public Point WorldToPuzzle(Vector3 position)
	{
		Point point;
        // The inverse of PuzzleToWorld, rounded to the nearest cell. With width 9, size 1 and
        // MirrorValue 0, x = 0 gives 0 + 4.5 - 0.5 = 4, the middle column. With height 6, y = 0
        // gives 2.5, which Mathf.Round sends to the even value 2.
        point.x = (int)Mathf.Round((position.x + MirrorValue) / SizeX + width / 2f - 0.5f);
        point.y = (int)Mathf.Round(position.y / SizeY + height / 2f - 0.5f);
		return point;
	}
	
	public Vector3 PuzzleToWorld(Point point)
	{
		return PuzzleToWorld(point.x, point.y);
	}

	public Vector3 PuzzleToWorld(float x, float y)
	{
		Vector3 vector = Vector3.zero;
		// Cell centres: with width 9 and size 1, x = 4 gives (4 - 4.5 + 0.5) × 1 = 0.
		vector.x = (x - width / 2f + 0.5f) * SizeX - MirrorValue;
		vector.y = (y - height / 2f + 0.5f) * SizeY;
		vector.z = 0;
		return vector;
	}

}
