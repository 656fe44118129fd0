/*
 * Holds the twenty levels of the multiball pack in the same shape as the other packs. The
 * constructor fills StarRating keyed 1 to 20 with two move limits each, then fills AllLevels with
 * 4 by 4 grids in level order. Levels creates this class with new on every lookup and uses only
 * its constructor and its two public fields, although the class derives from MonoBehaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiballLevelPack0 : MonoBehaviour
{
    /// <summary>
    /// Index is level - 1, as Levels.GetLevel reads it.
    /// </summary>
    public IList<int[,]> AllLevels;
    /// <summary>
    /// Element [0] is the inclusive 2-star move limit and element [1] the inclusive 3-star limit,
    /// as Levels.GetStarRating compares them.
    /// </summary>
    public Dictionary<int, int[]> StarRating;

    /// <summary>
    /// These fields only carry each grid into AllLevels; nothing else in the class reads them.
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
    /// Both tables are rebuilt on every construction, so each instance has its own arrays.
    /// </summary>
    public MultiballLevelPack0()
    {
        // Add throws ArgumentException on a repeated key, so a level number may appear only once.
        StarRating = new Dictionary<int, int[]>();
        // level 1, 2 ... = pair 1 == moves to beat level in 2 star and moves to beat level in 3 stars
        StarRating.Add(1, new[] { 19, 16 });
        StarRating.Add(2, new[] { 25, 22 });
        StarRating.Add(3, new[] { 22, 18 });
        StarRating.Add(4, new[] { 31, 26 });
        StarRating.Add(5, new[] { 31, 26 });
        StarRating.Add(6, new[] { 20, 14 });
        StarRating.Add(7, new[] { 21, 16 });
        StarRating.Add(8, new[] { 26, 20 });
        StarRating.Add(9, new[] { 33, 26 });
        StarRating.Add(10, new[] { 28, 23 });
        StarRating.Add(11, new[] { 35, 27 });
        StarRating.Add(12, new[] { 24, 21 });
        StarRating.Add(13, new[] { 28, 24 });
        StarRating.Add(14, new[] { 32, 27 });
        // Level 15 has the widest band in this pack: 32 or fewer gives 3 stars, and 33 to 45 gives
        // 2.
        StarRating.Add(15, new[] { 45, 32 });
        StarRating.Add(16, new[] { 33, 28 });
        StarRating.Add(17, new[] { 25, 18 });
        StarRating.Add(18, new[] { 40, 33 });
        StarRating.Add(19, new[] { 34, 26 });
        StarRating.Add(20, new[] { 32, 26 });


        // Every grid in this pack is 4 by 4, laid out row by row, so lvl1[0,3] is 12.
        lvl1 = new[,]
	                    { 
	                    {1, 5, 2, 12},
	                    {2, -1, 1, -1},
	                    {-1, 5, 2, 1},
	                    {7, 1, 9, 4}
	                    };
        lvl2 = new[,]
	                    {	
		                    {2, 1, 2, 10 },
		                    {5, -1, 1, 6},
		                    {-1, 1, 3, -1},
		                    {7, 1, 2, 11}
	                    };
        lvl3 = new[,]
	                    {
		                    {-1, 2, 8, 1},
		                    {8, 4, 3, -1},
		                    {1, 2, 1, 2},
		                    {2, 3, -1, 14}
	                    };
        lvl4 = new[,]
	                    {
		                    {9, 1, -1, 8},
		                    {1, 2, 1, -1},
		                    {1,6, 2, 1},
		                    {13, -1, 2,4}
	                    };
        lvl5 = new[,]
	                    {
		                    {9, -1, 2, 1 },
		                    {6, 2, 1, 10},
		                    {2, 1, -1, 14},
		                    {1, 5, 3, -1}
	                    };
        lvl6 = new[,]
	                    {
		                    {8, 2, 8, 2 },
		                    {5, 4, -1, 2},
		                    {2, 2, 3,1},
		                    {1, -1,1,14}
	                    };
        // The trailing comma after the last row is allowed in a C# array initializer and adds no
        // row, so this grid is still 4 by 4.
        lvl7 = new[,]
	                    {
		                    {1, 5, -1, 12},
		                    {9, 2, 1, -1},
		                    {4, 2, 3, -1},
		                    {9, 1, 1, 19},
	                    };
        lvl8 = new[,]
	                    {
		                    {-1, 14, 9, 6},
		                    {2, 5, -1, 1},
		                    {1, 1,10, -1},
		                    {3, 2, 2, 4}
	                    };
        lvl9 = new[,]
	                    {
		                    {8, 2, 1, 5},
		                    {-1, 0, 2, 1},
		                    {2, 1, -1, 14},
		                    {1, 3, 2, 10}
	                    };
        lvl10 = new[,]
	                    {
		                    {2, -1, 2, 10},
		                    {0, 5, -1, 10},
		                    {13, 2, 5, 5},
		                    {4,1,2,19}
	                    };
        lvl11 = new[,]
	                    {
		                    {5, 2, -1, 14},
		                    {1, 0, 1, 8},
		                    {2, 1,2,-1},
		                    {11, 9, 2, 19}
	                    };
        lvl12 = new[,]
	                    {
		                    {-1, 1, -1, 10},
		                    {1, 2, 21, 2},
		                    {5, 18, -1, 6},
		                    {7, -1, 1, 11}
	                    };
        lvl13 = new[,]
	                    {
		                    {9, -1, 2, 1 },
		                    {-1, 1, 4, 21},
		                    {17, 3, 1, -1},
		                    {11, 2, 5,10}
	                    };
        lvl14 = new[,]
	                    {
		                    {1, 0, -1, 10 },
		                    {12, 1, 2, 5},
		                    {1, 2, 6, 2},
		                    {18, -1, 2,7}
	                    };
        lvl15 = new[,]
	                    {
		                    {12, 9, -1, 1 },
		                    {0, 2, 6, 2},
		                    {-1, 2, 1,0},
		                    {18, 4, 1,7}
	                    };
        lvl16 = new[,]
	                    {
		                    {9, 2, 0, 1 },
		                    {13, -1, 22, 2},
		                    {2, 22, 0, 14},
		                    {15,0,-1, 10}
	                    };
        lvl17 = new[,]
	                    {
		                    {5, 8, 12, -1 },
		                    {2, -1, 1, 4},
		                    {1, 22, 25,0},
		                    {3, 7,-1, 3}
	                    };
        lvl18 = new[,]
	                    {
		                    {9, 1, 5, 0 },
		                    {-1, 0, 1, 2},
		                    {11, 1, 4,0},
		                    {9, 6, -1,2}
	                    };
        lvl19 = new[,]
	                    {
		                    {9, 1, 0, 8 },
		                    {4, 1, 1, -1},
		                    {2, 2, 6, 2},
		                    {13, -1, 0,1}
	                    };
        lvl20 = new[,]
	                    {
		                    {0, 8, 1, 5 },
		                    {4, 1, -1, 21},
		                    {2, 0, 2,3},
		                    {-1, 2, 14,7}
	                    };

        // Built after all grids are assigned, so it holds no nulls; list position 0 is level 1.
        AllLevels = new List<int[,]>()
	                    {
		                    lvl1, lvl2, lvl3, lvl4, lvl5,
		                    lvl6, lvl7, lvl8, lvl9, lvl10,
		                    lvl11, lvl12, lvl13, lvl14, lvl15,
		                    lvl16, lvl17, lvl18, lvl19, lvl20,
	                    };

    }
}
