/*
 * Abstracts a block grid's geometry: its size in cells and cell scale, conversions between cell
 * index, puzzle point and world position, and checking whether a point is inside.
 */
using UnityEngine;

public interface BlockCoordinate
{
    int width { get; set; }
    int height { get; set; }
    float size { get; set; }

    float SizeX { get; }
    float SizeY { get; }

    float MirrorValue { get; set; }
    float DefaultScale { get; }

    bool Contains(Point point);

    Point IndexToPuzzle(int index);
    int PuzzleToIndex(int x, int y);
    int PuzzleToIndex(Point point);

    Point WorldToPuzzle(Vector3 position);
    Vector3 PuzzleToWorld(Point point);
    Vector3 PuzzleToWorld(float x, float y);
}
