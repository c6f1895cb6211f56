/*
 * Coordinate system exposing the active, init, default and valid-init block coordinates.
 */
using UnityEngine;

//좌표계
public interface Coordinate
{
    //특정 좌표계
    BlockCoordinate coordinate { get; }
    BlockCoordinate initCoordinate { get; }

    BlockCoordinate defaultCoordinate { get;}

    BlockCoordinate[] vaildInitCoordinates{ get; }
}
