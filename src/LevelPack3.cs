/*
 * Builds one level pack: twenty square integer grids, from 4 by 4 to 6 by 6, and a table of two
 * move limits for each level, all inside the constructor. AllLevels lists the grids in level
 * order, so the grid at index i is level i + 1, and StarRating uses that same level number as its
 * key. Levels.GetLevel and Levels.GetStarRating construct a new LevelPack3 for every lookup. Every
 * call therefore gets freshly built arrays and dictionary entries, with no state shared between
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPack3
{
    /// <summary>
    /// Only the order of the list initializer in the constructor decides which grid is which level,
    /// because Levels.GetLevel reads AllLevels[level - 1]. The list holds the same arrays as the
    /// lvl fields, so a caller that writes into a returned grid changes this instance's copy only.
    /// </summary>
    public IList<int[,]> AllLevels;
    /// <summary>
    /// Keys are 1-based level numbers matching AllLevels index plus one; Levels.GetStarRating reads
    /// element [1] as the inclusive 3-star limit and element [0] as the inclusive 2-star limit.
    /// </summary>
    public Dictionary<int, int[]> StarRating;

    /// <summary>
    /// These fields only carry each grid from its initializer to the AllLevels list; nothing else
    /// in the class reads them.
    /// </summary>
    private int[,] lvl1;
    private int[,] lvl2;
    private int[,] lvl3;
    private int[,] lvl4;
    private int[,] lvl5;
    private int[,] lvl6;
    private int[,] lvl7;
    private int[,] lvl8;
    private int[,] lvl9;
    private int[,] lvl10;
    private int[,] lvl11;
    private int[,] lvl12;
    private int[,] lvl13;
    private int[,] lvl14;
    private int[,] lvl15;
    private int[,] lvl16;
    private int[,] lvl17;
    private int[,] lvl18;
    private int[,] lvl19;
    private int[,] lvl20;

    /// <summary>
    /// Rebuilds both tables on every construction with no caching, so each instance owns its own
    /// arrays.
    /// </summary>
    public LevelPack3()
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so each level number may be
        // added only once.
        StarRating = new Dictionary<int, int[]>();
        // level 1, 2 ... = pair 1 == moves to beat level in 2 star and moves to beat level in 3 stars
        StarRating.Add(1, new[] {24,18});
        StarRating.Add(2, new[] {44,32});
        StarRating.Add(3, new[] {70,55});
        StarRating.Add(4, new[] {81,61});
        StarRating.Add(5, new[] {70,55});
        StarRating.Add(6, new[] {47,35});
        StarRating.Add(7, new[] {50,38});
        StarRating.Add(8, new[] {125,100});
        // Level 9 has a narrow 2-star band: 41 moves or fewer gives 3 stars, only 42 to 45 gives
        // 2, and 46 gives 1.
        StarRating.Add(9, new[] {45,41});
        StarRating.Add(10, new[] {36,29});
        StarRating.Add(11, new[] {70,64});
        StarRating.Add(12, new[] {28,23});
        StarRating.Add(13, new[] {52,43});
        // Level 14 has a wide band: 22 or fewer gives 3 stars, 23 to 36 gives 2.
        StarRating.Add(14, new[] {36,22});
        StarRating.Add(15, new[] {39,29});
        StarRating.Add(16, new[] {72,58});
        StarRating.Add(17, new[] {95,79});
        StarRating.Add(18, new[] {95,72});
        StarRating.Add(19, new[] {57,50});
        StarRating.Add(20, new[] {85,61});

        // Grids are written row by row: the first index picks the row as laid out and the second
        // the column, so lvl1[0,2] is 22 and lvl1[1,0] is 20.
        lvl1 = new[,]
                    { 
                        { 9, 0, 22, -1 },
                        { 20, -1,  2, 17 },
                        { 20,  2, 0, 19 },
                        { 18,  0, 0, 14 }
                    };
        // A 5 by 5 grid; sizes differ from level to level.
        lvl2 = new[,]
                    {    
                        {    12,   8,  1,  0,  0  },
                        {     0,   0, 16, -1, 17 },
                        {    17,  22,  0,  1, -1 },
                        {     1,  -1,  1, 17, -1 },
                        {     0,  16,  0, 19,  0 }
                    };
        // Because sizes range from 4 by 4 to 6 by 6 within this pack, code reading a level has to
        // take its size from GetLength(0) and GetLength(1) rather than assume one.
        lvl3 = new[,]
                    {
                        {    -1,  0, 15,  8, 0, -1 },
                        {    -1,  0,  1,  1, 0, -1 },
                        {    23, 24, 16, 16, 25, 22 },
                        {    22, 25, 16, 16, 24, 23 },
                        {    -1,  0,  1,  1, 0, -1 },
                        {    -1,  0, 11, 15, 0, -1 }
                    };
        lvl4 = new[,]
                    {
                        {     9, -1, 21, 20, -1 },
                        {     1,  2, 17,  0, -1 },
                        {    -1,  0, 17,  2, 4 },
                        {     1,  2, 17,  6, 2 },
                        {    11,  5, 18, -1, 1 }
                    };
        lvl5 = new[,]
                    {
                        {     0, -1,  1,  0, -1, 0 },
                        {    -1,  2, 18, 19,  2, -1 },
                        {    -1,  8,  1,  1, 12, -1 },
                        {    -1, 17,  0,  0, 17, -1 },
                        {     5, -1,  1,  1, 17, 6 },
                        {    18, 19,  0,  0, 18, 19 }
                    };
        lvl6 = new[,]
                    {
                        { 1,  -1,  2, 6 },
                        { 17, 20, -1, 5 },
                        { -1, 19,  1, 4 },
                        { 3,  14, -1, 10 }
                    };
        lvl7 = new[,]
                    {
                        { 0,  0, 2, 0, 8 },
                        { 0,  0, 0, 0, 0 },
                        { 0,  0, -1, 0, 0 },
                        { 0, -1, 0, 2, 0 },
                        { 11, 0, 0, 0, 2 }
                    };
        lvl8 = new[,]
                    {
                        {     13, 0, -1, 21, 0, 0 },
                        {     2, -1, 16, 0, 16, 2 },
                        {     2,  4, -1, -1, 0, 2 },
                        {     2, -1, 16, 0, 16, 2 },
                        {     2, 0, 1, 0, -1, 2 },
                        {     9, 1, 16, 0, 16, 0 }
                    };
        lvl9 = new[,]
                    {
                        { 20, 0, -1, 12 },
                        { 0, 1, 0, 17 },
                        { 22, 7, 0, 19 },
                        { 2, 1, 0, 15 }
                    };
        lvl10 = new[,]
                    {
                        { 15, -1, 2, -1 },
                        { -1, 0, -1, 7 },
                        { 0, 2, 14, 5 },
                        { 2, 22, 3, -1 }
                    };
        lvl11 = new[,]
                    {
                        {16, -1, 2, 2, -1, 0 },
                        {1, 16, 6, 16, -1, -1 },
                        {4, 2, -1, 2, 16, 2 },
                        {2, -1, 16, 16, -1, -1 },
                        {0, 2, 0, 16, -1, 2 },
                        {9, -1, 1, -1, 13, -1 },
                    };
        lvl12 = new[,]
                    {
                        { 1, -1, 4, -1 },
                        { 0, 5, 6, 7 },
                        { -1, 18, 4, -1 },
                        { 1, -1, 14, 19 }
                    };
        lvl13 = new[,]
                    {
                        {     8, 0, 1, 1, 1 },
                        {     -1, 22, 0, 1, 15 },
                        {     17, 0, 0, 0, 23 },
                        {     -1, 23, 0, 1, 15 },
                        {     11, 0, 1, 1, 1 }
                    };
        lvl14 = new[,]
                    {
                        {        23, 23, 23, 23, 22, 22 },
                        {        23, -1, 23, 23, 22, 10 },
                        {        23, -1, 25, 25, 22, 22 },
                        {        23, 25, 25, 22, 22, 22 },
                        {        23, 25, -1, 22, 22, 22 },
                        {        22, 22, -1, 22, 22, 14 }
                    };
        lvl15 = new[,]
                    {
                        {3, 8, 2, -1 },
                        {1, -1, 15, 0 },
                        {-1, 0, 1, -1 },
                        {-1, 3, 1, 11 }
                    };
        lvl16 = new[,]
                    {
                        {8, 0, 20, 21, 0, 0 },
                        {-1, 0, -1, 0, 2, 0 },
                        {17, 3, 17, 0, 0, 12 },
                        {0, 0, 6, 0, 0, 17 },
                        {17, -1, 18, 19, 0, 17 },
                        {0, 0, -1, 0, 0, 19 }
                    };
        lvl17 = new[,]
                    {
                        { 8, 0, 0, 0, 0 },
                        { -1, 1, 0, 0, 0 },
                        { 2, 16, 16, 16, 0 },
                        { 3, -1, 16, 0, 0 },
                        { -1, -1, 15, -1, 14 }
                    };
        lvl18 = new[,]
                    {
                        {20, 0, 0, -1, 21 },
                        {2, -1, -1, 1, -1 },
                        {0, 17, 11, 17, -1 },
                        {0, -1, 8, 0, -1 },
                        {18, 0, 0, 4, 19 }
                    };
        lvl19 = new[,]
                    {
                        {8, 20, 21, 0, 0 },
                        {-1, 0, -1, 0, 2 },
                        {0, 17, 0, 17, -1 },
                        {0, 2, 17, -1, 11 },
                        {3, -1, 0, 4, 0 }
                    };
        lvl20 = new[,]
                    {
                        {20, 0, 0, 2, 21 },
                        {18, 0, -1, -1, 0 },
                        {0, 0, 0, 0, 0 },
                        {0, 0, 1, 0, 0 },
                        {11, -1, 0, 0, 10 }
                    };


        // Built after every grid is assigned; if it came earlier the list would capture null
        // references. Its order is the level order, lvl1 at index 0 through lvl20 at index 19.
        AllLevels = new List<int[,]>()
	                    {
		                    lvl1, lvl2, lvl3, lvl4, lvl5,
		                    lvl6, lvl7, lvl8, lvl9, lvl10,
		                    lvl11, lvl12, lvl13, lvl14, lvl15,
		                    lvl16, lvl17, lvl18, lvl19, lvl20,
	                    };

    }
}
