/*
 * One board cell: its grid point, the root index of the block that claims it (-1 when free, which
 * is what placement checks), and a number that starts at -1.
 */
using UnityEngine;

public class BoardInfo
{
	public Point point = default(Point);
	public int index = -1;
	public int number = -1;
}
