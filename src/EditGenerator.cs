/*
 * Builds puzzle levels by cutting a grid into connected pieces of random sizes, and writes them
 * into a JSON package file. It also edits existing packages: it swaps, deletes and reshuffles
 * levels, splits a package into per-level files and merges them back, copies levels across
 * packages and reports duplicates. A generation run first fills the shared fields (sizes, flags,
 * board). Init, CostomInit or InitMaxBoard then build board, InitBlockCountGroup or a random draw
 * fills blockCountGroup, SetRandomLevel grows the pieces into board, and ConvertData turns board
 * into a Data.Level. Save merges the collected levels into the package and renumbers them, and
 * most helpers read width, height, board and copyBoard from fields, so those must describe the
 * current board.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using System;

public class EditGenerator
{
    /// <summary>
    /// Grid steps used by MakeFakeBlock: U is y+1, D is y-1, L is x-1 and R is x+1.
    /// </summary>
    enum Direction : int { U, D, L, R };

    /// <summary>
    /// Package files are read as packageName + "_package" and written as packageName_package.txt;
    /// the public file methods other than Porting set this first.
    /// </summary>
    private string packageName;
    /// <summary>
    /// Number of cells Init marks -1 (blocked) at random; the size checks subtract it from the
    /// board area.
    /// </summary>
    private int shapeCount;
    /// <summary>
    /// Size of the current board; Copy, VacancyGroup, ConvertLevel and the other board helpers loop
    /// over these instead of array lengths, so they must match board.
    /// </summary>
    private int width = 5;
    private int height = 5;
    private int widthMin = 5;
    private int widthMax = 5;
    private int heightMin = 5;
    private int heightMax = 5;
    /// <summary>
    /// Inclusive size range of a piece in cells; Random.Range is called with maxBlockTile + 1
    /// because its integer overload excludes the upper bound.
    /// </summary>
    private int minBlockTile = 4;
    private int maxBlockTile = 6;
    /// <summary>
    /// Number of real pieces per level; they are stored on board as the values 1 to blockCount.
    /// </summary>
    private int blockCount = 4;
    /// <summary>
    /// IsTwoEqualsBlock reports a level once some piece has more than this many identically shaped
    /// later pieces, so the default 999 fires only past 999 repeats.
    /// </summary>
    private int overlapBlockCount = 999;
    /// <summary>
    /// Upper limit on the number of separate empty regions a placement may leave; SetRandomLevel
    /// lowers it as regions get filled and never raises it.
    /// </summary>
    private int vacancyPermitCount = 1;
    /// <summary>
    /// Flips the parity rule in MakeFakeBlock; RandomGeneratorLevel sets it when its crop shifts
    /// cells by an odd offset, and both generation methods reset it to false first.
    /// </summary>
    private bool isReverse = false;
    /// <summary>
    /// In Save, true overwrites levels from the given index instead of inserting or appending.
    /// </summary>
    private bool isUpdate = false;
    private bool isDouble = false;
    private bool isRotate = false;
    private bool isFake = false;
    private bool isCustomBoard = false;
    private bool isSpin = false;
    private bool isMirror = false;
    /// <summary>
    /// Number of decoy pieces ConvertLevel appends after the real ones when isFake is set.
    /// </summary>
    private int fakeCount = 0;
    /// <summary>
    /// Cell count of each piece in placement order; the piece at position i is written to the board
    /// as i + 1.
    /// </summary>
    private List<int> blockCountGroup = new List<int>();
    /// <summary>
    /// Cells the pieces must cover exactly: width * height - shapeCount for generated boards, or
    /// the zero cells of customBoard.
    /// </summary>
    private int totalBoardCount;
    private string artName = string.Empty;

    /// <summary>
    /// Levels built by the current run, handed to Save.
    /// </summary>
    private List<Data.Level> generatorLevels = new List<Data.Level>();
    /// <summary>
    /// Indexed [x][y]; cells holding 0 are to be filled, any other value is copied to board
    /// unchanged.
    /// </summary>
    private int[][] customBoard;
    /// <summary>
    /// Working grid indexed [x][y]: 0 empty, -1 blocked, -2 an obstacle read by ConvertHinder, and
    /// i + 1 for a cell of piece i.
    /// </summary>
    private int[][] board;
    /// <summary>
    /// Scratch grid SetRandomLevel draws the current piece into; GetNeighborPoints reads it, so it
    /// must hold the board being edited.
    /// </summary>
    private int[][] copyBoard;
    /// <summary>
    /// Colour per cell, indexed [x][y] like board; null means the levels get no colour data.
    /// </summary>
    private int[][] boardColor;
    /// <summary>
    /// Decoys made by the last ConvertLevel call, each a width by height grid with 1 on its cells;
    /// ConvertColor reads them back.
    /// </summary>
    private int[][][] fakeBlocks;
    /// <summary>
    /// Regions found by the last VacancyGroup call.
    /// </summary>
    private List<List<Point>> vacancyGroup = new List<List<Point>>();

    public EditGenerator()
    {

    }

    /// <summary>
    /// Generates _levelCount levels and saves them to the package at index, where -1 appends. Each
    /// board has a random size within the given ranges, or is customBoard when _isCustomBoard is
    /// set. Each level gets a board from Init or CostomInit, piece sizes from InitBlockCountGroup
    /// and a layout from SetRandomLevel. A failed layout retries the same level, and the run stops
    /// after more than 100 failures.
    /// </summary>
    public void GeneratorLevel(string _packageName
        , int _levelCount
        , int _widthMin, int _widthMax
        , int _heightMin, int _heightMax
        , int _minBlockTile, int _maxBlockTile
        , int _blockCount
        , int _overlapBlockCount
        , bool _isDouble, bool _isRotate, bool _isFake, int _fakeCount, bool _isCustomBoard, int[][] _customBoard
        , int[][] _boardColor
        , bool _isUpdate
        , bool _isSpin, bool _isMirror
        , string _artName = ""
        , int index = -1)
    {
        // Clearing first keeps levels of an earlier run out of this save.
        generatorLevels.Clear();
        packageName = _packageName;
        widthMin = _widthMin;
        widthMax = _widthMax;
        heightMin = _heightMin;
        heightMax = _heightMax;
        minBlockTile = _minBlockTile;
        maxBlockTile = _maxBlockTile;
        blockCount = _blockCount;
        isUpdate = _isUpdate;

        overlapBlockCount = _overlapBlockCount;

        isDouble = _isDouble;
        isRotate = _isRotate;
        isFake = _isFake;
        fakeCount = _fakeCount;
        customBoard = _customBoard;
        isCustomBoard = _isCustomBoard;
        isSpin = _isSpin;
        isMirror = _isMirror;
        isReverse = false;
        boardColor = _boardColor;
        artName = _artName;

        // Only a negative fakeCount stops the run; zero passes.
        if (isFake && fakeCount < 0)
        {
            Debug.LogError("fakeCount 0");
            return;
        }

        if (string.IsNullOrEmpty(packageName))
        {
            Debug.LogError("Fill PackageName");
            return;
        }

        if (!isCustomBoard)
        {
            // blockCount pieces of minBlockTile to maxBlockTile cells cover between minBlockTile *
            // blockCount and maxBlockTile * blockCount cells, and that span must meet the playable
            // area of the size range. Example: 4 pieces of 4 to 6 cover 16 to 24, so a fixed 5 by
            // 5 range (25 cells) is rejected while 4 by 5 (20) passes.
            if (maxBlockTile * blockCount < _widthMin * _heightMin - shapeCount || minBlockTile * blockCount > _widthMax * _heightMax - shapeCount)
            {
                Debug.LogError( "Not Invalide" );
                return;
            }
        }
        
        if (isCustomBoard)
        {
            blockCountGroup.Clear();
            // For a jagged array GetLength(0) is the outer length, so the first index is x and
            // each inner array is a column; customBoard[0] sets the height for all columns.
            width = customBoard.GetLength(0);
            height = customBoard[0].Length;

            // Only 0 cells count, so blocked or preset cells shrink the area the pieces must fill.
            totalBoardCount = 0;
            for(int i=0; i<width; ++i)
            {
                for(int j=0; j<height; ++j)
                {
                    if (customBoard[i][j] == 0)
                        ++totalBoardCount;
                }
            }

            // The pieces must fill the free cells exactly, so their possible total has to contain
            // totalBoardCount. Example: 18 free cells with 4 pieces of 4 to 6 pass, since 16 ≤ 18
            // ≤ 24.
            if (maxBlockTile * blockCount < totalBoardCount || minBlockTile * blockCount > totalBoardCount)
            {
                Debug.LogError( "Not Invalide" );
                return;
            }
        }

        int failNum = 0;
        int success = 0;
        for (int i = 0; i < _levelCount; ++i)
        {
            bool isSucceed = false;
                        
            // A board that fails its size check ends this pass without a level and without
            // stepping i back, so fewer than _levelCount levels can result.
            if (isCustomBoard)
            {
                if(!CostomInit())
                    continue;
            }
            else
            {
                if (!Init())
                    continue;
            }
            // Starting the limit at the fresh board's own number of empty regions lets a custom
            // board with separate holes be filled, while no piece may split a region further.
            vacancyPermitCount = VacancyGroup(board).Count;
            
            InitBlockCountGroup();
            isSucceed = SetRandomLevel();
            
            if (isSucceed)
            {
                success++;
                generatorLevels.Add(ConvertData());
            }
            else
            {
                failNum++;
                // Stepping i back makes the next pass build a fresh board for the same level slot.
                --i;

                // failNum is never reset, so more than 100 failures in total end the run even
                // while other levels succeed.
                if (failNum > 100)
                {
                    break;
                }
            }
        }
        Debug.Log("try : " + _levelCount + "  success : " + success);

        // Nothing is written when no level succeeded, so the package file stays as it was.
        if (success > 0)
            Save(index);
    }

    /// <summary>
    /// Generates levels without a fixed board. Pieces of random size grow against each other on a
    /// blank default-size board, and the board is then cropped to the bounding box of the cells
    /// they cover. Piece sizes are drawn independently, so the covered area varies per level; the
    /// double and rotate flags are off and no colour data is kept.
    /// </summary>
    public void RandomGeneratorLevel(string _packageName
        , int _levelCount
        , int _minBlockTile, int _maxBlockTile
        , int _blockCount
        , bool _isFake, int _fakeCount
        , int _overlapBlockCount
        , bool _isUpdate
        , bool _isSpin, bool _isMirror
        , string _artName = ""
        , int index = -1)
    {
        generatorLevels.Clear();
        packageName = _packageName;
        minBlockTile = _minBlockTile;
        maxBlockTile = _maxBlockTile;
        isDouble = false;
        isRotate = false;
        isFake = _isFake;
        fakeCount = _fakeCount;
        blockCount = _blockCount;
        isReverse = false;
        isUpdate = _isUpdate;
        isSpin = _isSpin;
        isMirror = _isMirror;
        // Null colours make ConvertColor return null for these levels.
        boardColor = null;

        overlapBlockCount = _overlapBlockCount;
        artName = _artName;
        
        if (string.IsNullOrEmpty(packageName))
        {
            Debug.LogError("Fill PackageName");
            return;
        }

        if (isFake && fakeCount < 0)
        {
            Debug.LogError("fakeCount 0");
            return;
        }

        int failNum = 0;
        for (int i = 0; i < _levelCount; ++i)
        {
            // InitMaxBoard also clears blockCountGroup, so the sizes drawn below belong to this
            // level only.
            InitMaxBoard();

            for (int j = 0; j < blockCount; j++)
            {
                int piece = UnityEngine.Random.Range(minBlockTile, maxBlockTile + 1);
                blockCountGroup.Add(piece);
            }

            // One empty region: every piece must leave the remaining empty area connected.
            vacancyPermitCount = 1;
            // A failed attempt (a piece boxed in) is retried as in GeneratorLevel, up to 100 failures.
            if (!SetRandomLevel(true))
            {
                --i;
                if (++failNum > 100)
                    break;
                continue;
            }
            // The uncropped board is kept in copyBoard because board is replaced below; width and
            // height still hold the default size here, which Copy relies on.
            copyBoard = Copy(board);

            // Bounding box of all piece cells. Example: pieces spanning x 3 to 6 and y 2 to 5 give
            // width 4 and height 4, shifted by (3, 2).
            int minX = 9999, maxX = -9999;
            int minY = 9999, maxY = -9999;
            for (int m = 0; m < BlocksCoordinate.coordinate.defaultCoordinate.width; ++m)
            {
                for (int n = 0; n < BlocksCoordinate.coordinate.defaultCoordinate.height; ++n)
                {
                    if (board[m][n] != 0)
                    {
                        if (minX > m)
                            minX = m;
                        if (maxX < m)
                            maxX = m;
                        if (minY > n)
                            minY = n;
                        if (maxY < n)
                            maxY = n;
                    }
                }
            }

            width = maxX - minX + 1;
            height = maxY - minY + 1;

            // The crop moves every cell by (minX, minY); when that sum is odd, each cell's x + y
            // parity flips, so isReverse tells MakeFakeBlock to flip its rule. In the example
            // above 3 + 2 is odd, so isReverse is true.
            isReverse = !((minX + minY) % 2 == 0);
                        
            // width and height now describe the cropped board, which ConvertData and its helpers
            // need.
            board = new int[width][];

            for (int m = 0; m < width; ++m)
            {
                board[m] = new int[height];
                for (int n = 0; n < height; ++n)
                {
                    board[m][n] = 0;
                }
            }

            for (int m = 0; m < BlocksCoordinate.coordinate.defaultCoordinate.width; ++m)
            {
                for (int n = 0; n < BlocksCoordinate.coordinate.defaultCoordinate.height; ++n)
                {
                    if (copyBoard[m][n] != 0)
                    {
                        // Only piece cells are moved; empty cells inside the box stay 0.
                        board[m - minX][n - minY] = copyBoard[m][n];
                    }
                }
            }

            generatorLevels.Add(ConvertData());
        }
        // Save runs even when the loop ended without adding a level.
        Save(index);
    }

    /// <summary>
    /// Writes one given level back with a new art name and the spin and mirror flags, overwriting
    /// the package entry at index through Save's update path.
    /// </summary>
    public void SaveArtName(string _packageName, string _artName, Data.Level level, int index
        , bool _isSpin, bool _isMirror)
    {
        generatorLevels.Clear();
        packageName = _packageName;
        isUpdate = true;
        isSpin = _isSpin;
        isMirror = _isMirror;

        level.artName = _artName;
        generatorLevels.Add(level);

        Save(index);
    }

    //랜덤패턴 풀기.
    private bool SetRandomLevel(bool isRandomGeneration = false)
    {
        // Places each piece of blockCountGroup in turn on copyBoard, growing it from a start cell
        // one random empty 4-neighbour at a time. A finished piece is kept only if the empty cells
        // do not split into more regions than vacancyPermitCount. A piece boxed in before reaching
        // its size ends the whole attempt with false, and so do more than 100 rejected pieces. On
        // true, board holds every piece.
        bool isStart = true;
        int failCount = 0;
        for (int i = 0; i < blockCountGroup.Count; ++i)
        {
            // Each try starts from the last accepted board, so a rejected piece leaves no trace.
            copyBoard = Copy(board);
            Point startPoint = new Point(0,0);

            //첫번째 블럭은 빈칸에서 결정
            if (isStart)
            {
                List<Point> emptyPoints = new List<Point>();
                for (int j = 0; j < copyBoard.GetLength(0); ++j)
                {
                    for (int k = 0; k < copyBoard[j].Length; ++k)
                    {
                        if (copyBoard[j][k] == 0)
                            emptyPoints.Add(new Point(j, k));
                    }
                }
                startPoint = emptyPoints[UnityEngine.Random.Range(0, emptyPoints.Count)];
            }
            else
            {
                if (isRandomGeneration)
                {
                    // In random mode, later pieces start on an empty cell next to an existing
                    // piece, so on the otherwise blank board all pieces stay in one touching
                    // group.
                    List<Point> allPoints = new List<Point>();
                    for (int j = 0; j < copyBoard.GetLength(0); ++j)
                    {
                        for (int k = 0; k < copyBoard[j].Length; ++k)
                        {
                            if (copyBoard[j][k] > 0)
                                allPoints.Add(new Point(j, k));
                        }
                    }

                    allPoints = this.ShuppleList(allPoints);

                    for (int j = 0; j < allPoints.Count; j++)
                    {
                        List<Point> neighborPoints = GetNeighborPoints(allPoints[j]);
                        if (neighborPoints.Count > 0)
                        {
                            startPoint = neighborPoints[UnityEngine.Random.Range(0, neighborPoints.Count)];
                            break;
                        }
                    }
                }
                else
                {
                    // On sized and custom boards every later piece starts on any empty cell; the
                    // region check below keeps placements from cutting areas off.
                    List<Point> emptyPoints = new List<Point>();
                    for (int j = 0; j < copyBoard.GetLength(0); ++j)
                    {
                        for (int k = 0; k < copyBoard[j].Length; ++k)
                        {
                            if (copyBoard[j][k] == 0)
                                emptyPoints.Add(new Point(j, k));
                        }
                    }

                    startPoint = emptyPoints[UnityEngine.Random.Range(0, emptyPoints.Count)];
                }
            }
            
            //블럭1개부터 순차적으로 블럭을 그린다.
            for (int j = 0; j < blockCountGroup[i]; ++j)
            {
                //첫번째칸 시작 위치
                if (j == 0)
                {
                    // Pieces are numbered from 1 so that 0 can keep meaning empty.
                    copyBoard[startPoint.x][startPoint.y] = (i + 1);
                }
                else
                {
                    //현재 점찍을부분 고르기
                    List<Point> currentPoints = new List<Point>();
                    // Every cell of the current piece is a growth candidate; shuffling them and
                    // taking the first with an empty neighbour gives the piece a random shape.
                    for (int k = 0; k < copyBoard.GetLength(0); ++k)
                    {
                        for (int l = 0; l < copyBoard[k].Length; ++l)
                        {
                            if (copyBoard[k][l] == i + 1)
                                currentPoints.Add(new Point(k, l));
                        }
                    }

                    bool isSucceed = false;
                    currentPoints = this.ShuppleList(currentPoints);

                    for (int k = 0; k < currentPoints.Count; ++k)
                    {
                        List<Point> neighborPoints = GetNeighborPoints(currentPoints[k]);
                        
                        if (neighborPoints.Count > 0)
                        {
                            Point point = neighborPoints[UnityEngine.Random.Range(0, neighborPoints.Count)];
                            copyBoard[point.x][point.y] = (i + 1);
                            isSucceed = true;
                            break;
                        }
                    }

                    // The piece has no empty cell next to it, so the whole attempt fails rather
                    // than retrying this piece.
                    if (!isSucceed)
                        return false;
                }
            }

            // Example: with one empty region and a limit of 1, a piece that cuts the area in two
            // gives a count of 2, so the piece is dropped and i steps back to place it again.
            if (VacancyGroup(copyBoard).Count > vacancyPermitCount)
            {
                --i;
                ++failCount;
            }
            else
            {
                board = Copy(copyBoard);
                // Filling a region completely lowers the count, and the limit follows it down, so
                // it only ever shrinks.
                vacancyPermitCount = VacancyGroup(copyBoard).Count;
                isStart = false;
            }

            if (failCount > 100)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the 4-neighbours of point that lie inside copyBoard and hold 0, in the order y+1,
    /// y-1, x+1, x-1. Blocked cells, obstacles and other pieces are nonzero, so they are excluded.
    /// It reads copyBoard, not board.
    /// </summary>
    private List<Point> GetNeighborPoints(Point point)
    {
        List<Point> neighborPoints = new List<Point>();

        if (point.y + 1 < copyBoard[point.x].Length)
        {
            if (copyBoard[point.x][point.y + 1] == 0)
                neighborPoints.Add(new Point(point.x, point.y + 1));
        }

        if (point.y - 1 >= 0)
        {
            if (copyBoard[point.x][point.y - 1] == 0)
                neighborPoints.Add(new Point(point.x, point.y - 1));
        }

        if (point.x + 1 < copyBoard.GetLength(0))
        {
            if (copyBoard[point.x + 1][point.y] == 0)
                neighborPoints.Add(new Point(point.x + 1, point.y));
        }

        if (point.x - 1 >= 0)
        {
            if (copyBoard[point.x - 1][point.y] == 0)
                neighborPoints.Add(new Point(point.x - 1, point.y));
        }

        return neighborPoints;
    }

    /// <summary>
    /// Builds a fresh copy of customBoard for each level, so pieces from an earlier level are
    /// cleared; nonzero custom cells come across unchanged.
    /// </summary>
    private bool CostomInit()
    {
        blockCountGroup.Clear();

        if (maxBlockTile * blockCount < totalBoardCount || minBlockTile * blockCount > totalBoardCount)
            return  false;

        board = new int[width][];

        for (int i = 0; i < width; ++i)
        {
            board[i] = new int[height];
            for (int j = 0; j < height; ++j)
            {
                board[i][j] = customBoard[i][j];
            }
        }
        
        return true;
    }

    /// <summary>
    /// Picks a random size within the inclusive ranges and rejects it if the pieces can't cover
    /// width * height - shapeCount cells. It then builds an empty board with shapeCount distinct
    /// random cells set to -1. Example: ranges of 4 to 5 with 4 pieces of 4 to 6 cells: a 4 by 4
    /// board (16) passes, a 5 by 5 board (25) returns false.
    /// </summary>
    private bool Init()
    {
        blockCountGroup.Clear();
        width = UnityEngine.Random.Range(widthMin, widthMax + 1);
        height = UnityEngine.Random.Range(heightMin, heightMax + 1);

        totalBoardCount = width * height - shapeCount;

        if (maxBlockTile * blockCount < totalBoardCount || minBlockTile * blockCount > totalBoardCount)
            return false;

        board = new int[width][];

        for (int i = 0; i < width; ++i)
        {
            board[i] = new int[height];
            for (int j = 0; j < height; ++j)
            {
                board[i][j] = 0;
            }
        }

        for (int i = 0; i < shapeCount; ++i)
        {
            int tempX = UnityEngine.Random.Range(0, width);
            int tempY = UnityEngine.Random.Range(0, height);

            if (board[tempX][tempY] == 0)
            {
                board[tempX][tempY] = -1;
            }
            else
            {
                // A cell drawn twice is drawn again, so exactly shapeCount distinct cells become
                // -1.
                --i;
            }
        }

        return true;
    }

    /// <summary>
    /// Empty board at the default coordinate size; it always returns true.
    /// </summary>
    private bool InitMaxBoard()
    {
        blockCountGroup.Clear();
        width = BlocksCoordinate.coordinate.defaultCoordinate.width;
        height = BlocksCoordinate.coordinate.defaultCoordinate.height;

        board = new int[width][];
        
        for (int i = 0; i < width; ++i)
        {
            board[i] = new int[height];
            for (int j = 0; j < height; ++j)
            {
                board[i][j] = 0;
            }
        }

        return true;
    }

    /// <summary>
    /// Draws blockCount sizes, then walks the pieces in turn (failCount % blockCount) and redraws
    /// one at a time until the sizes add up to totalBoardCount exactly. While the total is over,
    /// the piece is redrawn no larger; while it is under, no smaller. Example: 20 cells, sizes 4 to
    /// 6, draws 6, 5, 6, 4 (21): piece 0 is redrawn within 4 to 6, and a 5 ends the loop at 20. The
    /// order is shuffled at the end.
    /// </summary>
    private void InitBlockCountGroup()
    {
        blockCountGroup.Clear();

        int totalTile = 0;
        for (int i = 0; i < blockCount; i++)
        {
            int piece = UnityEngine.Random.Range(minBlockTile, maxBlockTile + 1);
            blockCountGroup.Add(piece);
            totalTile += piece;
        }

        int failCount = 0;
        while (true)
        {
            int index = failCount % blockCount;
            if (totalTile > totalBoardCount)
            {
                totalTile -= blockCountGroup[index];
                int afterMin = UnityEngine.Random.Range(minBlockTile, blockCountGroup[index] + 1);
                blockCountGroup[index] = afterMin;
                totalTile += afterMin;
            }
            else if (totalTile < totalBoardCount)
            {
                totalTile -= blockCountGroup[index];
                int afterMax = UnityEngine.Random.Range(blockCountGroup[index], maxBlockTile + 1);
                blockCountGroup[index] = afterMax;
                totalTile += afterMax;
            }
            else
            {
                break;
            }
            ++failCount;
        }

        blockCountGroup = this.ShuppleList(blockCountGroup);
    }

    /// <summary>
    /// Compares piece shapes regardless of position. Subtracting each piece's first cell index from
    /// all its cells leaves offsets that match for two copies of one shape at the same board width.
    /// With ConvertLevel's ascending order, a pair at 7, 8 and one at 12, 13 both become 0, 1.
    /// Returns true once one piece has more than overlapBlockCount matches among later pieces; with
    /// no argument it checks the current board through ConvertLevel.
    /// </summary>
    private bool IsTwoEqualsBlock(byte[][] _board = null)
    {
        byte[][] a;

        if (_board == null)
            a = Copy2(ConvertLevel());
        else
            a = Copy2(_board);

        for (int j = 0; j < a.GetLength(0); j++)
        {
            byte firstIndex = a[j][0];
            for (int k = 0; k < a[j].Length; k++)
            {
                // With cell lists in ascending order the first index is the smallest, so the byte
                // subtraction does not wrap.
                a[j][k] -= firstIndex;
            }
        }

        for (int i = 0; i < a.Length; i++)
        {
            int overlapCount = 0;
            for (int j = i + 1; j < a.Length; j++)
            {
                if (isSameArray(a[i], a[j]))
                {
                    overlapCount++;
                }
                if (overlapCount > overlapBlockCount)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Inverse of the x + y * width cell index used in levels, using the current width. Example:
    /// width 5 and index 13 give x 3, y 2.
    /// </summary>
    public Point IndexToPuzzle(int index)
    {
        Point point;

        point.x = index % width;
        point.y = index / width;

        return point;
    }

    /// <summary>
    /// True only for equal length and equal values at every position, so order matters.
    /// </summary>
    private bool isSameArray(byte[] array1, byte[] array2)
    {
        if (array1.Length != array2.Length)
            return false;

        for (int i = 0; i < array1.Length; i++)
        {
            if (array1[i] != array2[i])
                return false;
        }
        return true;
    }

    //현재 놓인 블럭들에 따른 고립된 빈칸수를 체크하기
    private List<List<Point>> VacancyGroup(int[][] _board)
    {
        // Splits the empty (0) cells of _board into 4-connected regions by flood fill. Each
        // unvisited empty cell starts a group, and the loop over that group appends neighbours as
        // it goes, so the list itself serves as the queue. The scans use the width and height
        // fields, which must match _board.
        bool[][] vacancy = new bool[width][];
        for (int i = 0; i < width; ++i)
        {
            vacancy[i] = new bool[height];
            for (int j = 0; j < height; ++j)
            {
                vacancy[i][j] = _board[i][j] == 0 ? true : false;
            }
        }
        
        // Clear empties the list returned by the previous call, so callers must use a result
        // before calling again, as SetRandomLevel does with Count.
        vacancyGroup.Clear();
        vacancyGroup = new List<List<Point>>();
        for (int j = 0; j < height; ++j)
        {
            for (int i = 0; i < width; ++i)
            {
                if (vacancy[i][j])
                {
                    List<Point> eachGroup = new List<Point>();
                    eachGroup.Add(new Point(i, j));
                    // Marking a cell false as soon as it is queued keeps it from joining a group
                    // twice.
                    vacancy[i][j] = false;

                    for (int k = 0; k < eachGroup.Count; ++k)
                    {
                        if (eachGroup[k].y + 1 < height)
                        {
                            if (vacancy[eachGroup[k].x][eachGroup[k].y + 1] == true)
                            {
                                vacancy[eachGroup[k].x][eachGroup[k].y + 1] = false;
                                eachGroup.Add(new Point(eachGroup[k].x, eachGroup[k].y + 1));
                            }
                        }
                        if (eachGroup[k].y - 1 >= 0)
                        {
                            if (vacancy[eachGroup[k].x][eachGroup[k].y - 1] == true)
                            {
                                vacancy[eachGroup[k].x][eachGroup[k].y - 1] = false;
                                eachGroup.Add(new Point(eachGroup[k].x, eachGroup[k].y - 1));
                            }
                        }
                        if (eachGroup[k].x - 1 >= 0)
                        {
                            if (vacancy[eachGroup[k].x - 1][eachGroup[k].y] == true)
                            {
                                vacancy[eachGroup[k].x - 1][eachGroup[k].y] = false;
                                eachGroup.Add(new Point(eachGroup[k].x - 1, eachGroup[k].y));
                            }
                        }
                        if (eachGroup[k].x + 1 < width)
                        {
                            if (vacancy[eachGroup[k].x + 1][eachGroup[k].y] == true)
                            {
                                vacancy[eachGroup[k].x + 1][eachGroup[k].y] = false;
                                eachGroup.Add(new Point(eachGroup[k].x + 1, eachGroup[k].y));
                            }
                        }
                    }
                    vacancyGroup.Add(eachGroup);
                }
            }
        }
        return vacancyGroup;
    }

    /// <summary>
    /// Deep copy sized by the width and height fields, not by _board, so copying a board of another
    /// size needs those fields set to its size first.
    /// </summary>
    private int[][] Copy(int[][] _board)
    {
        int[][] arr = new int[width][];

        for (int i = 0; i < width; ++i)
        {
            arr[i] = new int[height];
            for (int j = 0; j < height; ++j)
            {
                arr[i][j] = _board[i][j];
            }
        }
        return arr;
    }

    /// <summary>
    /// Deep copy using the source's own dimensions; IsTwoEqualsBlock edits the copy, so the
    /// caller's arrays stay intact.
    /// </summary>
    private byte[][] Copy2(byte[][] _board)
    {
        byte[][] arr = new byte[_board.GetLength(0)][];

        for (int i = 0; i < arr.GetLength(0); ++i)
        {
            arr[i] = new byte[_board[i].Length];
            for (int j = 0; j < arr[i].Length; ++j)
            {
                arr[i][j] = _board[i][j];
            }
        }
        return arr;
    }

    /// <summary>
    /// Returns a random permutation by moving randomly chosen items into a new list; the input list
    /// is left empty, so callers must use the returned list.
    /// </summary>
    private List<T> ShuppleList<T>(List<T> suppleTarget)
    {
        List<T> newList = new List<T>();
        while (suppleTarget.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, suppleTarget.Count);
            newList.Add(suppleTarget[index]);
            suppleTarget.RemoveAt(index);
        }
        return newList;
    }

    /// <summary>
    /// Logs the piece sizes, then the board with the highest y row first.
    /// </summary>
    private void PrintBoard(int[][] _board = null)
    {
        if (_board == null)
            _board = board;

        string str = string.Empty;

        for (int i = 0; i < blockCountGroup.Count; i++)
        {
            str += blockCountGroup[i] + " : ";
        }

        for (int j = height - 1; j >= 0; --j)
        {
            str += "\n";
            for (int i = 0; i < width; ++i)
                str += _board[i][j] + " ";
        }
        Debug.Log(str);
    }

    /// <summary>
    /// Loads the package as a Data.Level array. A FileNotFoundException is logged and gives an
    /// empty list, so generating into a new package starts from nothing; other exceptions
    /// propagate.
    /// </summary>
    private List<Data.Level> GetLevels()
    {
        string strJson = null;

        try
        {
            strJson = JsonFileSystem.Read(packageName + "_package");
            Data.Level[] data = JsonReader.Deserialize<Data.Level[]>(strJson);
            return data.ToList();
        }
        catch (FileNotFoundException e)
        {
            Debug.Log(e);
            return new List<Data.Level>();
        }
    }
    
    private List<Data.Level> GetLevelsFromFolder()
    {
        string strJson = null;
        // Levels read before the first missing file are still returned, because the exception only
        // ends the loop.
        List<Data.Level> levels = new List<Data.Level>();
        try
        {
            // Reads 1.txt, 2.txt, ... from the folder that SplitPackageToEachLevel writes, up to
            // the first missing file.
            for (int i = 1; ; ++i)
            {
                strJson = JsonFileSystem.Read(packageName.Replace("/", "_") + "/" + i);
                levels.Add(JsonReader.Deserialize<Data.Level>(strJson));
            }
        }
        catch (FileNotFoundException e)
        {
            Debug.Log(e);
        }

        return levels;
    }

    //레벨 서로 교환.
    public void ChangeLevel(string _packageName, int index1, int index2)
    {
        // Rebuilds the list with entries index1 and index2 swapped, renumbers num to the new order
        // and rewrites the package file.
        packageName = _packageName;
        List<Data.Level> orderedLevels = new List<Data.Level>();
        List<Data.Level> levels = GetLevels();

        for (int i = 0; i < levels.Count; ++i)
        {
            if (i == index1)
            {
                orderedLevels.Add(levels[index2]);
            }
            else if (i == index2)
            {
                orderedLevels.Add(levels[index1]);
            }
            else
            {
                orderedLevels.Add(levels[i]);
            }
        }

        for (int i = 0; i < orderedLevels.Count; ++i)
        {
            orderedLevels[i].num = i;
        }

        string output = JsonWriter.Serialize(orderedLevels);
        // Each write in this class follows the same rule: with no postfix the file goes directly
        // into Assets/Data/text, otherwise into a subfolder named by the postfix.
        if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
        {
            File.WriteAllText("Assets/Data/text/" + packageName + "_package.txt", output);
        }
        else
        {
            File.WriteAllText("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + packageName + "_package.txt", output);
        }
    }

    public void Delete(string _packageName, int index)
    {
        // Drops the level at index and renumbers the rest; an index outside the list removes
        // nothing but the file is still rewritten.
        packageName = _packageName;
        List<Data.Level> orderedLevels = GetLevels();
        List<Data.Level> returnLevels = new List<Data.Level>();
        
        for (int i = 0; i < orderedLevels.Count; ++i)
        {
            if (i == index)
                continue;

            returnLevels.Add(orderedLevels[i]);
        }

        for (int i = 0; i < returnLevels.Count; ++i)
        {
            returnLevels[i].num = i;
        }

        string output = JsonWriter.Serialize(returnLevels);
        if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
        {
            File.WriteAllText("Assets/Data/text/" + packageName + "_package.txt", output);
        }
        else
        {
            File.WriteAllText("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + packageName + "_package.txt", output);
        }
    }


    public void ShuppleIndex(string _packageName, int index)
    {
        // Redraws the piece order of one level. isRotate is whatever the last generation call left
        // in the field, and when it is set every piece also gets a new rotation value from 0 to 5.
        packageName = _packageName;
        List<Data.Level> levels = GetLevels();
        List<byte> indexList = new List<byte>();

        for (int i = 0; i < levels[index].index.Length; ++i)
        {
            indexList.Add(levels[index].index[i]);
        }

        levels[index].index = ShuppleList(indexList).ToArray();

        if (isRotate)
        {
            List<byte> rotateList = new List<byte>();
            for (int i = 0; i < levels[index].level.Length; ++i)
            {
                rotateList.Add((byte)UnityEngine.Random.Range(0, 6));
            }
            levels[index].rotateIndex = rotateList.ToArray();
        }

        string output = JsonWriter.Serialize(levels);
        if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
        {
            File.WriteAllText("Assets/Data/text/" + packageName + "_package.txt", output);
        }
        else
        {
            File.WriteAllText("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + packageName + "_package.txt", output);
        }
    }

    private void Save(int index)
    {
        // generatorLevels must be filled before this call, since it is the only source of new or
        // replacement levels.
        List<Data.Level> levels = GetLevels();
        
        // Update mode overwrites levels in place starting at index, so index must be valid and
        // there must be room for every generated level. isSpin and isMirror are set again here for
        // the level that SaveArtName passes in.
        if (isUpdate)
        {
            for (int i = 0; i < generatorLevels.Count; ++i)
            {
                levels[index + i] = generatorLevels[i];
                levels[index + i].isSpin = isSpin;
                levels[index + i].isMirror = isMirror;
            }
        }
        else
        {
            if (index == -1)
            {
                for (int i = 0; i < generatorLevels.Count; ++i)
                {
                    levels.Add(generatorLevels[i]);
                }
            }
            else
            {
                // Each level is inserted at the same index, so they end up reversed: A, B, C are
                // stored as C, B, A starting at index.
                for (int i = 0; i < generatorLevels.Count; ++i)
                {
                    levels.Insert(index, generatorLevels[i]);
                }
            }
        }

        // After any save, num equals each level's position in the list.
        for (int i = 0; i < levels.Count; ++i)
        {
            levels[i].num = i;
        }

        string output = JsonWriter.Serialize(levels);
        if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
        {
            File.WriteAllText("Assets/Data/text/" + packageName + "_package.txt", output);
        }
        else
        {
            File.WriteAllText("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + packageName + "_package.txt", output);
        }
    }

    /// <summary>
    /// Writes each level of the package to its own file, named 1.txt upward, in a folder named
    /// after the package; GetLevelsFromFolder reads the same layout back.
    /// </summary>
    public void SplitPackageToEachLevel(string _packageName)
    {
        packageName = _packageName;

        string FolderName = string.Empty;
        // Slashes in the package name become underscores so the folder is one level deep.
        if (packageName.Contains("/"))
            FolderName = packageName.Replace("/", "_");
        else
            FolderName = packageName;

        List<Data.Level> levels = GetLevels();
        for (int i = 0; i < levels.Count; ++i)
        {
            string eachLevel = JsonWriter.Serialize(levels[i]);
            string path = string.Empty;

            if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
            {
                path = "Assets/Data/text/" + FolderName + "/" + (i + 1) + ".txt";
            }
            else
            {
                path = "Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + FolderName + "/" + (i + 1) + ".txt";
            }

            // Creating the folder first lets the write succeed for a package that was never split.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, eachLevel);
            Debug.Log("Split Complete : " + path);
        }
    }

    public void MergeLevelToPackage(string _packageName)
    {
        // Rebuilds the package file from the per-level files, numbering levels by file order;
        // files after the first missing number are not read. The folder name uses underscores, but
        // the package path keeps _packageName as given.
        packageName = _packageName;
        List<Data.Level> levels = GetLevelsFromFolder();

        for (int i = 0; i < levels.Count; ++i)
        {
            levels[i].num = i;
        }
        string output = JsonWriter.Serialize(levels);
        string path = string.Empty;

        if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
        {
            path = "Assets/Data/text/" + _packageName + "_package.txt";
        }
        else
        {
            path = "Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + _packageName + "_package.txt";
        }

        File.WriteAllText(path, output);
        Debug.Log("Merge Complete : " + path);
    }

    public void Overlap(string _packageName)
    {
        // Logs every pair of levels whose pieces have identical cell lists in the same order,
        // which needs the same positions as well as the same shapes; each pair appears twice, as i
        // : j and j : i.
        packageName = _packageName;

        List<Data.Level> levels1 = GetLevels();
        List<Data.Level> levels2 = GetLevels();

        for (int i = 0; i < levels1.Count; ++i)
        {
            for (int j = 0; j < levels2.Count; ++j)
            {
                if (i == j)
                    continue;

                if (isSame(levels1[i].level, levels2[j].level))
                {
                    Debug.Log(i + " : " + j);
                }
            }
        }

    }

    private bool isSame(byte[][] level1, byte[][] level2)
    {
        // Equal piece count and, piece by piece, equal cell sequences.
        if (level1.GetLength(0) == level2.GetLength(0))
        {
            for (int i = 0; i < level1.GetLength(0); ++i)
            {
                if (!level1[i].SequenceEqual(level2[i]))
                {
                    return false;
                }
            }
            return true;
        }

        return false;
    }

    public void PackageOverlapBlock(string _packageName, int _overlapBlockCount)
    {
        // Logs the 1-based numbers of levels in which some piece has more than _overlapBlockCount
        // identically shaped later pieces, as a comma-separated list.
        packageName = _packageName;
        overlapBlockCount = _overlapBlockCount;

        List<Data.Level> levels = GetLevels();
        string levelList = string.Empty;

        for (int i = 0; i < levels.Count; ++i)
        {
            width = levels[i].width;
            if (IsTwoEqualsBlock(levels[i].level))
            {
                levelList += (i + 1) + ", ";
            }
        }

        Debug.Log(levelList);
    }

    public void Porting(string _packageName, string _porting)
    {
        // Builds a package from levels of other packages. Each comma-separated entry is split on
        // '_' into a package name and a zero-based level index, so "a_3,b_0" takes level 3 of a,
        // then level 0 of b; the name part must contain no '_'. The collected levels keep the
        // entry order and are renumbered from 0.
        string[] portings = _porting.Split(',');
        List<Data.Level> orderedLevels = new List<Data.Level>();
        for (int i = 0; i < portings.Length; ++i)
        {
            string strJson = null;

            try
            {
                string[] data = portings[i].Split('_');
                strJson = JsonFileSystem.Read(data[0] + "_package");
                Data.Level[] levels = JsonReader.Deserialize<Data.Level[]>(strJson);
                // Only a missing package is caught and skipped; a non-numeric index or one past
                // the end throws out of the method.
                orderedLevels.Add(levels[Convert.ToInt32(data[1])]);
            }
            catch (FileNotFoundException e)
            {
                Debug.LogError(e);
            }
        }

        for (int i = 0; i < orderedLevels.Count; ++i)
        {
            orderedLevels[i].num = i;
        }

        string output = JsonWriter.Serialize(orderedLevels);
        if (DataContainer<Data.Root>.GetPostfix() == string.Empty)
        {
            File.WriteAllText("Assets/Data/text/" + _packageName + "_package.txt", output);
        }
        else
        {
            File.WriteAllText("Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix() + "/" + _packageName + "_package.txt", output);
        }
    }

    private Data.Level ConvertData()
    {
        // Packs the current board into a Data.Level. ConvertLevel must run before ConvertColor
        // because it creates the decoys ConvertColor reads. index is a shuffled order of all
        // pieces, decoys included, while blockcount counts only the real pieces.
        Data.Level level = new Data.Level();
        int bc = blockCount;

        level.level = ConvertLevel();
        level.color = ConvertColor();
        level.hinder = ConvertHinder();
        level.width = width;
        level.height = height;
        level.isDouble = isDouble;
        level.isRotate = isRotate;
        level.isFake = isFake;
        level.isMirror = isMirror;
        level.isSpin = isSpin;
        level.blockcount = blockCount;
        level.artName = artName;

        List<byte> indexList = new List<byte>();
        for (int i = 0; i < level.level.Length; ++i)
        {
            indexList.Add((byte)i);
        }

        level.index = ShuppleList(indexList).ToArray();

        if (isRotate)
        {
            List<byte> rotateList = new List<byte>();
            for (int i = 0; i < level.level.Length; ++i)
            {
                rotateList.Add((byte)UnityEngine.Random.Range(0, 6));
            }
            level.rotateIndex = rotateList.ToArray();
        }

        blockCount = bc;
        return level;
    }

    //장애물들 좌표
    private byte[] ConvertHinder()
    {
        // Collects cells holding -2 as x + y * width, scanning row by row from y 0; the byte cast
        // holds indexes up to 255 only, so boards over 256 cells wrap.
        List<Point> hinder = new List<Point>();
        for (int j = 0; j < height; ++j)
        {
            for (int i = 0; i < width; ++i)
            {
                if (board[i][j] == -2)
                {
                    hinder.Add(new Point(i, j));
                }
            }
        }

        byte[] hinderByte = new byte[hinder.Count];

        for (int i = 0; i < hinder.Count; ++i)
        {
            hinderByte[i] = (byte)(hinder[i].x + hinder[i].y * width);
        }

        return hinderByte;
    }

    private byte[][] ConvertLevel()
    {
        // Each piece becomes the list of its cell indexes x + y * width, scanned row by row so the
        // list is ascending. Example: at width 5, cells (3,2) and (4,2) give 13 and 14. When
        // isFake is set, the decoys from MakeFakeBlock follow the real pieces.
        byte[][] blocks = new byte[blockCount][];
        if (isFake)
            blocks = new byte[blockCount + fakeCount][];

        for (int i = 0; i < blockCount; ++i)
        {
            List<Point> eachBlocks = new List<Point>();
            for (int j = 0; j < height; ++j)
            {
                for (int k = 0; k < width; ++k)
                {
                    if (board[k][j] == i + 1)
                    {
                        eachBlocks.Add(new Point(k, j));
                    }
                }
            }
            blocks[i] = new byte[eachBlocks.Count];
            for (int j = 0; j < eachBlocks.Count; ++j)
            {
                blocks[i][j] = (byte)(eachBlocks[j].x + eachBlocks[j].y * width);
            }
        }

        if (isFake)
        {
            // Each call makes a new decoy set, so another ConvertLevel call, as IsTwoEqualsBlock
            // makes without an argument, replaces the decoys ConvertColor would read.
            fakeBlocks = new int[fakeCount][][];
            for (int i = blockCount; i < blockCount + fakeCount; ++i)
            {
                // Each fake piece is kept, so ConvertColor colours the same cells.
                int[][] temp = fakeBlocks[i - blockCount] = MakeFakeBlock();
                List<Point> eachBlocks = new List<Point>();
                for (int j = 0; j < height; ++j)
                {
                    for (int k = 0; k < width; ++k)
                    {
                        if (temp[k][j] == 1)
                        {
                            eachBlocks.Add(new Point(k, j));
                        }
                    }
                }
                blocks[i] = new byte[eachBlocks.Count];
                for (int j = 0; j < eachBlocks.Count; ++j)
                {
                    blocks[i][j] = (byte)(eachBlocks[j].x + eachBlocks[j].y * width);
                }
            }
        }

        return blocks;
    }

    private byte[][] ConvertColor()
    {
        // Without board colours (random boards) the level carries none.
        if (boardColor == null)
            return null;

        // Uses ConvertLevel's scan order, so color[i][j] is the colour of the cell in level[i][j].
        byte[][] blocks = new byte[blockCount][];
        if (isFake)
            blocks = new byte[blockCount + fakeCount][];

        for (int i = 0; i < blockCount; ++i)
        {
            List<Point> eachBlocks = new List<Point>();
            for (int j = 0; j < height; ++j)
            {
                for (int k = 0; k < width; ++k)
                {
                    if (board[k][j] == i + 1)
                    {
                        eachBlocks.Add(new Point(k, j));
                    }
                }
            }
            blocks[i] = new byte[eachBlocks.Count];
            for (int j = 0; j < eachBlocks.Count; ++j)
            {
                // boardColor is read with the board's coordinates, so it must be at least width by
                // height.
                blocks[i][j] = (byte)boardColor[eachBlocks[j].x][eachBlocks[j].y];
            }
        }

        if (isFake)
        {
            for (int i = blockCount; i < blockCount + fakeCount; ++i)
            {
                int[][] temp = fakeBlocks[i - blockCount];
                List<Point> eachBlocks = new List<Point>();
                for (int j = 0; j < height; ++j)
                {
                    for (int k = 0; k < width; ++k)
                    {
                        if (temp[k][j] == 1)
                        {
                            eachBlocks.Add(new Point(k, j));
                        }
                    }
                }
                blocks[i] = new byte[eachBlocks.Count];
                for (int j = 0; j < eachBlocks.Count; ++j)
                {
                    blocks[i][j] = (byte)boardColor[eachBlocks[j].x][eachBlocks[j].y];
                }
            }
        }

        return blocks;
    }

    private int[][] MakeFakeBlock()
    {
        // Grows a decoy of random size on its own blank grid, apart from the real pieces. From a
        // random start, it picks a random frontier cell and adds the first free neighbour in a
        // shuffled direction order; a cell with none leaves the frontier. Left and right steps are
        // always allowed, but vertical steps depend on parity: without isReverse, a cell with odd
        // x + y may only go up and one with even x + y only down.
        int fakeTile = UnityEngine.Random.Range(minBlockTile, maxBlockTile + 1);
        int[][] board = new int[width][];

        for (int i = 0; i < width; ++i)
        {
            board[i] = new int[height];
            for (int j = 0; j < height; ++j)
            {
                board[i][j] = 0;
            }
        }

        List<Point> givenBlocks = new List<Point>();
        Point point = new Point(UnityEngine.Random.Range(0, width), UnityEngine.Random.Range(0, height));
        givenBlocks.Add(point);
        board[point.x][point.y] = 1;
        int createdTile = 1;

        while (true)
        {
            int index = UnityEngine.Random.Range(0, givenBlocks.Count);

            List<Direction> directions = ShuppleList(new List<Direction>() { Direction.U, Direction.D, Direction.L, Direction.R });

            bool isSucceed = false;

            for (int k = 0; k < directions.Count; ++k)
            {
                bool isEven = false;
                if (!isReverse)
                {
                    isEven = givenBlocks[index].x % 2 == givenBlocks[index].y % 2 ? false : true;
                }
                else
                {
                    // With isReverse the rule swaps, so it still follows each cell's parity before
                    // RandomGeneratorLevel's crop. Example: (0,0) after a crop by (3,2) was at
                    // (3,2), an odd sum, so it may go up.
                    isEven = givenBlocks[index].x % 2 == givenBlocks[index].y % 2 ? true : false;
                }

                if (directions[k] == Direction.U && isEven)
                {
                    if (givenBlocks[index].y + 1 < height)
                    {
                        if (board[givenBlocks[index].x][givenBlocks[index].y + 1] == 0)
                        {
                            board[givenBlocks[index].x][givenBlocks[index].y + 1] = 1;
                            givenBlocks.Add(new Point(givenBlocks[index].x, givenBlocks[index].y + 1));
                            isSucceed = true;
                            break;
                        }
                    }
                }

                if (directions[k] == Direction.D && !isEven)
                {
                    if (givenBlocks[index].y - 1 >= 0)
                    {
                        if (board[givenBlocks[index].x][givenBlocks[index].y - 1] == 0)
                        {
                            board[givenBlocks[index].x][givenBlocks[index].y - 1] = 1;
                            givenBlocks.Add(new Point(givenBlocks[index].x, givenBlocks[index].y - 1));
                            isSucceed = true;
                            break;
                        }
                    }
                }

                if (directions[k] == Direction.L)
                {
                    if (givenBlocks[index].x - 1 >= 0)
                    {
                        if (board[givenBlocks[index].x - 1][givenBlocks[index].y] == 0)
                        {
                            board[givenBlocks[index].x - 1][givenBlocks[index].y] = 1;
                            givenBlocks.Add(new Point(givenBlocks[index].x - 1, givenBlocks[index].y));
                            isSucceed = true;
                            break;
                        }
                    }
                }

                if (directions[k] == Direction.R)
                {
                    if (givenBlocks[index].x + 1 < width)
                    {
                        if (board[givenBlocks[index].x + 1][givenBlocks[index].y] == 0)
                        {
                            board[givenBlocks[index].x + 1][givenBlocks[index].y] = 1;
                            givenBlocks.Add(new Point(givenBlocks[index].x + 1, givenBlocks[index].y));
                            isSucceed = true;
                            break;
                        }
                    }
                }
            }

            if (isSucceed)
            {
                createdTile++;
            }
            else
            {
                // Dropping a blocked cell keeps it from being picked again.
                givenBlocks.RemoveAt(index);
            }

            // The decoy stops once it reaches fakeTile cells.
            if (createdTile == fakeTile)
            {
                break;
            }
        }
        return board;
    }
}
