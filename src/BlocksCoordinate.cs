/*
 * Defines the square grids used by the block puzzle: the play board (9x6), the initial layout grid
 * (18x8), a default grid (13x13), and three candidate layout grids. BlocksCoordinate holds a
 * single global instance created in its static constructor, which CheckVaildInitPosition reads as
 * BlocksCoordinate.coordinate.coordinate and .initCoordinate.
 */
using UnityEngine;

//===============================
// Block Coordinate 
//===============================

public class BlockSquareCoordinate : Coordinate
{
	private SquareCoordinate _coordinate;
	private SquareCoordinate _initCoordinate;
	private SquareCoordinate _defaultCoordinate;
	private SquareCoordinate[] _vaildInitCoordinates;
	
	public BlockSquareCoordinate()
	{
		_coordinate = new SquareCoordinate();
		_coordinate.width = 9;
		_coordinate.height = 6;
		// Reads DefaultScale through the coordinate property, which returns the _coordinate
		// assigned just above. SquareCoordinate.DefaultScale is 1, so the board's cell size is 1.
		_coordinate.size = coordinate.DefaultScale;
		
		//===============================
		// 초기화 될 좌표계 
		//===============================
		_initCoordinate = new SquareCoordinate();
		_initCoordinate.width = 18;
		_initCoordinate.height = 8;
		_initCoordinate.size = 0.6f;
		
		//===============================
		// 기본계산 좌표계 ( 보통 가장 큰 크기 사용 )
		//===============================
		_defaultCoordinate = new SquareCoordinate();
		_defaultCoordinate.width = 13;
		_defaultCoordinate.height = 13;
		_defaultCoordinate.size = 0.6f;
		
		
		
		//===============================
		// 초기화 가능한 좌표계 
		//===============================
		_vaildInitCoordinates = new SquareCoordinate[3];
		// The candidates gain cells as their cell size shrinks. Their widths stay close in world
		// units (18×0.6 = 10.8, 21×0.5 = 10.5, 25×0.4 = 10), while their heights grow (4.8, 5,
		// 5.6).
		_vaildInitCoordinates[0] = new SquareCoordinate();
		_vaildInitCoordinates[0].width = 18;
		_vaildInitCoordinates[0].height = 8;
		_vaildInitCoordinates[0].size = 0.6f;
		
		_vaildInitCoordinates[1] = new SquareCoordinate();
		_vaildInitCoordinates[1].width = 21;
		_vaildInitCoordinates[1].height = 10;
		_vaildInitCoordinates[1].size = 0.5f;
		
		_vaildInitCoordinates[2] = new SquareCoordinate();
		_vaildInitCoordinates[2].width = 25;
		_vaildInitCoordinates[2].height = 14;
		_vaildInitCoordinates[2].size = 0.4f;
	}
	
	//=============================================
	// 좌표계 
	//=============================================
	public BlockCoordinate coordinate
	{
		get
		{
			return _coordinate;
		}
	}
	
	public BlockCoordinate initCoordinate
	{
		get
		{
			return _initCoordinate;
		}
	}
	
	public BlockCoordinate defaultCoordinate
	{
		get
		{
			return _defaultCoordinate;
		}
	}
	
	/// <summary>
	/// Returns the internal array itself, so any change to an element alters the shared global
	/// grid.
	/// </summary>
	public BlockCoordinate[] vaildInitCoordinates
	{
		get
		{
			return _vaildInitCoordinates;
		}
	}
}

public static class BlocksCoordinate
{
	/// <summary>
	/// A public static field: assigning to it replaces the grid for every user.
	/// </summary>
	public static Coordinate coordinate;
	static BlocksCoordinate()
	{
		// square
		coordinate = new BlockSquareCoordinate();
	}
	
}
