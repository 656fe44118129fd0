/*
 * Holds forty hard-coded integer grids as private instance fields, and the constructor publishes
 * them through two public fields. AllLevels is a list of the grids in numeric order. StarRating is
 * a dictionary of two-value integer arrays keyed by level number, starting at 1. The two line up
 * by position, so level n is AllLevels[n - 1] and its pair is StarRating[n]. Nothing here reads or
 * checks grid contents, and the list holds the same array objects as the fields.
 */
using System.Collections;
using System.Collections.Generic;

public class LevelPack0
{
	/// <summary>
	/// Each grid is a rectangular int[,]. With this initializer the first index picks one of the
	/// braced rows and the second picks a column within it, so lvl1[3, 3] is 14. The declared sizes
	/// must equal the number of rows and every row's length, or the class does not compile. Values
	/// across these grids run from -1 to 25; this class gives them no meaning.
	/// </summary>
	private int[,] lvl1 = new int[4, 4] {{8,4,0,2},
										 {2,1,0,2},
										 {-1,2,1,2},
										 {3,-1,0,14}};
	private int[,] lvl2 = new int[4, 4] {{1,-1,2,12},
										 {1,1,4,-1},
										 {5,2,2,2},
										 {7,1,1,4}};
	private int[,] lvl3 = new int[4, 4] {{0,3,0,12},
										 {8,1,2,4},
										 {-1,2,1,2},
										 {0,3,-1,4}};
	private int[,] lvl4 = new int[4, 4] {{8,0,1,0},
										 {1,-1,2,1},
										 {1,4,-1,4},
										 {18,2,0,14}};
	private int[,] lvl5 = new int[4, 4] {{5,1,2,6},
										 {-1,0,2,12},
										 {2,-1,4,2},
										 {7,5,3,4}};
	private int[,] lvl6 = new int[4, 4] {{-1,14,9,6},
										 {-1,2,5,1},
										 {1,1,2,2},
										 {18,1,2,19}};
	private int[,] lvl7 = new int[4, 4] {{5,3,-1,6},
										 {-1,2,2,1},
										 {1,9,1,19},
										 {11,3,2,0}};
	private int[,] lvl8 = new int[4, 4] {{12,0,-1,2},
										 {-1,4,2,4},
										 {1,5,1,0},
										 {18,0,5,10}};
	private int[,] lvl9 = new int[4, 4] {{9,5,1,6},
										 {1,6,-1,17},
										 {17,4,2,3},
										 {11,-1,4,1}};
	private int[,] lvl10 = new int[4, 4] {{12,0,-1,8},
										  {-1,0,2,1},
										  {18,2,-1,4},
										  {1,-1,15,2}};
	/// <summary>
	/// The first grid that is not 4 by 4. Sizes differ across the list, so a grid's own
	/// GetLength(0) and GetLength(1) are what tell its row and column counts.
	/// </summary>
	private int[,] lvl11 = new int[5, 5] {{9,0,1,-1,21},
										  {-1,23,1,0,0},
										  {2,5,16,1,2},
										  {1,0,1,1,4},
										  {18,-1,2,1,14}};
	private int[,] lvl12 = new int[4, 4] {{20,3,-1,2},
										  {5,4,1,11},
										  {1,1,6,8},
										  {-1,2,1,-1}};
	private int[,] lvl13 = new int[4, 4] {{9,2,-1,22},
										  {1,1,4,0},
										  {15,0,1,2},
										  {4,2,13,-1}};
	private int[,] lvl14 = new int[5, 5] {{8,-1,0,1,2},
										  {0,2,0,2,0},
										  {3,0,17,6,-1},
										  {1,2,-1,4,12},
										  {-1,1,2,2,19}};
	private int[,] lvl15 = new int[4, 4] {{22,4,-1,12},
										  {23,2,1,-1},
										  {2,-1,10,2},
										  {1,1,-1,19}};
	private int[,] lvl16 = new int[5, 5] {{20,-1,1,21,0},
										  {-1,3,10,4,1},
										  {1,1,0,-1,2},
										  {1,1,6,2,1},
										  {13,3,23,1,19}};
	private int[,] lvl17 = new int[5, 5] {{6,1,4,0,5},
										  {0,1,-1,0,0},
										  {9,19,0,3,-1},
										  {2,1,2,1,0},
										  {0,-1,5,0,14}};
	private int[,] lvl18 = new int[4, 4] {{1,1,-1,10},
										  {0,-1,0,1},
										  {0,25,-1,15},
										  {11,2,5,0}};
	private int[,] lvl19 = new int[4, 4] {{1,-1,-1,2},
										  {23,-1,1,11},
										  {1,1,6,8},
										  {18,2,1,-1}};
	private int[,] lvl20 = new int[4, 4] {{20,0,2,0},
										  {0,2,0,0},
										  {-1,-1,1,11},
										  {7,6,1,0}};
	private int[,] lvl21 = new int[4, 4] {{9,6,-1,2},
										  {1,4,5,1},
										  {1,4,5,1},
										  {2,-1,3,14}};
	private int[,] lvl22 = new int[4, 4] {{5,-1,2,8},
										  {0,0,4,0},
										  {6,0,16,-1},
										  {11,1,-1,3}};
	private int[,] lvl23 = new int[5, 5] {{1,-1,5,0,12},
										  {8,6,-1,1,2},
										  {1,-1,5,2,1},
										  {2,3,1,0,2},
										  {5,18,19,4,-1}};
	private int[,] lvl24 = new int[4, 4] {{0,-1,-1,14},
										  {1,2,15,2},
										  {5,0,-1,4},
										  {9,-1,15,1}};
	private int[,] lvl25 = new int[4, 4] {{1,3,1,10},
										  {2,-1,1,6},
										  {1,4,0,14},
										  {-1,2,5,1}};
	private int[,] lvl26 = new int[4, 4] {{1,2,0,2},
										  {9,-1,3,-1},
										  {4,2,20,14},
										  {-1,6,-1,2}};
	/// <summary>
	/// The first 6 by 6 grid. Sizes are mixed in no order, for example level 26 is 4 by 4, level 27
	/// is 6 by 6 and level 28 is 4 by 4 again.
	/// </summary>
	private int[,] lvl27 = new int[6, 6] {{3,0,-1,23,1,21},
										  {-1,2,14,15,-1,1},
										  {2,0,9,-1,4,2},
										  {1,-1,15,15,1,23},
										  {0,2,15,2,-1,2},
										  {-1,1,-1,1,22,-1}};
	private int[,] lvl28 = new int[4, 4] {{20,-1,2,21},
										  {-1,2,1,5},
										  {2,5,1,0},
										  {6,7,11,2}};
	private int[,] lvl29 = new int[5, 5] {{9,-1,21,-1,14},
										  {2,-1,1,0,1},
										  {0,5,0,2,3},
										  {6,2,1,0,1},
										  {1,4,2,-1,19}};
	private int[,] lvl30 = new int[5, 5] {{4,6,6,3,10},
										  {1,-1,1,-1,6},
										  {1,23,1,6,4},
										  {6,2,-1,2,-1},
										  {13,2,3,2,3}};
	private int[,] lvl31 = new int[5, 5] {{-1,5,13,2,-1},
										  {3,2,15,-1,1},
										  {2,0,16,2,1},
										  {2,1,15,-1,19},
										  {1,-1,10,6,0}};
	private int[,] lvl32 = new int[6, 6] {{1,20,-1,1,6,2},
										  {1,18,2,-1,2,-1},
										  {2,20,10,1,1,2},
										  {-1,1,0,13,19,0},
										  {3,0,2,4,0,-1},
										  {1,1,-1,1,-1,2}};
	private int[,] lvl33 = new int[6, 6] {{-1,1,-1,1,2,6},
										  {5,-1,15,0,-1,-1},
										  {2,5,0,14,9,2},
										  {1,3,2,15,1,1},
										  {3,-1,15,-1,4,2},
										  {-1,2,1,1,2,-1}};
	private int[,] lvl34 = new int[6, 6] {{9,-1,1,0,1,-1},
										  {-1,15,1,1,2,-1},
										  {1,6,15,6,2,0},
										  {0,-1,5,15,1,2},
										  {2,0,11,1,0,-1},
										  {18,-1,1,-1,2,19}};
	private int[,] lvl35 = new int[6, 6] {{-1,0,-1,0,-1,10},
										  {1,16,1,16,1,1},
										  {0,23,1,22,0,-1},
										  {1,1,16,1,16,1},
										  {0,22,1,23,0,-1},
										  {-1,16,-1,16,-1,14}};
	private int[,] lvl36 = new int[5, 5] {{0,15,-1,0,8},
										  {-1,-1,2,15,2},
										  {2,15,-1,0,0},
										  {-1,0,2,15,0},
										  {11,15,2,0,2}};
	private int[,] lvl37 = new int[4, 4] {{13,-1,20,10},
										  {6,2,-1,2},
										  {-1,2,1,15},
										  {3,-1,1,4}};
	private int[,] lvl38 = new int[4, 4] {{9,1,2,1},
										  {-1,-1,1,-1},
										  {2,1,22,1},
										  {-1,2,1,14}};
	private int[,] lvl39 = new int[5, 5] {{6,5,1,6,5},
										  {-1,2,11,2,-1},
										  {3,3,1,4,4},
										  {2,6,-1,5,2},
										  {0,-1,7,-1,0}};
	private int[,] lvl40 = new int[5, 5] {{8,-1,3,20,21},
										  {-1,6,5,23,19},
										  {3,5,23,4,6},
										  {20,23,4,3,-1},
										  {18,19,6,-1,11}};
	
	/// <summary>
	/// Filled only by the constructor. Index 0 holds lvl1, so each list index is one less than the
	/// level number. The object behind this IList is a List, so a caller that adds, removes or
	/// reorders entries shifts the index of every later level away from its StarRating key.
	/// </summary>
	public IList<int[,]> AllLevels;
	/// <summary>
	/// Keys 1 to 40 are level numbers, not zero-based AllLevels indices. In every entry the first
	/// value is larger than the second, for example level 1 maps to {14, 10}.
	/// </summary>
	public Dictionary<int, int[]> StarRating;
	
	/// <summary>
	/// Field initializers run before this body, so every lvl field is already built when it is
	/// added below. Each new instance gets its own arrays and collections, so a write through one
	/// instance does not reach another.
	/// </summary>
	public LevelPack0()
	{
		// Built in a local and assigned to StarRating only once complete, so the public field
		// stays null until then.
		Dictionary<int, int[]> tmpStarRatingDict = new Dictionary<int, int[]>();
		// Dictionary.Add throws an ArgumentException on a repeated key, so a duplicated level
		// number here fails construction instead of replacing the earlier pair.
		tmpStarRatingDict.Add(1, new int[]{14, 10});
		tmpStarRatingDict.Add(2, new int[]{15, 8});
		tmpStarRatingDict.Add(3, new int[]{26, 21});
		tmpStarRatingDict.Add(4, new int[]{23, 19});
		tmpStarRatingDict.Add(5, new int[]{20, 12});
		tmpStarRatingDict.Add(6, new int[]{30, 24});
		tmpStarRatingDict.Add(7, new int[]{34, 16});
		tmpStarRatingDict.Add(8, new int[]{38, 32});
		tmpStarRatingDict.Add(9, new int[]{34, 26});
		tmpStarRatingDict.Add(10, new int[]{18, 10});
		tmpStarRatingDict.Add(11, new int[]{40, 30});
		tmpStarRatingDict.Add(12, new int[]{49, 42});
		tmpStarRatingDict.Add(13, new int[]{30, 22});
		// Level 14 has the widest gap between its two values in this pack, 68 against 28, and it
		// is the 5 by 5 grid at AllLevels[13].
		tmpStarRatingDict.Add(14, new int[]{68, 28});
		tmpStarRatingDict.Add(15, new int[]{27, 22});
		tmpStarRatingDict.Add(16, new int[]{50, 40});
		tmpStarRatingDict.Add(17, new int[]{53, 43});
		tmpStarRatingDict.Add(18, new int[]{26, 20});
		tmpStarRatingDict.Add(19, new int[]{51, 40});
		tmpStarRatingDict.Add(20, new int[]{42, 32});
		tmpStarRatingDict.Add(21, new int[]{30, 15});
		tmpStarRatingDict.Add(22, new int[]{23, 18});
		tmpStarRatingDict.Add(23, new int[]{29, 20});
		tmpStarRatingDict.Add(24, new int[]{24, 17});
		tmpStarRatingDict.Add(25, new int[]{22, 15});
		tmpStarRatingDict.Add(26, new int[]{20, 16});
		tmpStarRatingDict.Add(27, new int[]{43, 24});
		tmpStarRatingDict.Add(28, new int[]{24, 15});
		tmpStarRatingDict.Add(29, new int[]{43, 32});
		tmpStarRatingDict.Add(30, new int[]{33, 26});
		tmpStarRatingDict.Add(31, new int[]{59, 42});
		tmpStarRatingDict.Add(32, new int[]{65, 58});
		tmpStarRatingDict.Add(33, new int[]{55, 35});
		tmpStarRatingDict.Add(34, new int[]{50, 37});
		tmpStarRatingDict.Add(35, new int[]{60, 40});
		tmpStarRatingDict.Add(36, new int[]{23, 15});
		tmpStarRatingDict.Add(37, new int[]{23, 15});
		tmpStarRatingDict.Add(38, new int[]{33, 27});
		tmpStarRatingDict.Add(39, new int[]{22, 17});
		tmpStarRatingDict.Add(40, new int[]{35, 19});
		StarRating = tmpStarRatingDict;
		
		// Insertion order fixes each level's index, so these calls must stay in numeric order with
		// one per StarRating key, forty here to match keys 1 to 40.
		List<int[,]> tmpAllLevels = new List<int[,]>();
		tmpAllLevels.Add(lvl1);
		tmpAllLevels.Add(lvl2);
		tmpAllLevels.Add(lvl3);
		tmpAllLevels.Add(lvl4);
		tmpAllLevels.Add(lvl5);
		tmpAllLevels.Add(lvl6);
		tmpAllLevels.Add(lvl7);
		tmpAllLevels.Add(lvl8);
		tmpAllLevels.Add(lvl9);
		tmpAllLevels.Add(lvl10);
		tmpAllLevels.Add(lvl11);
		tmpAllLevels.Add(lvl12);
		tmpAllLevels.Add(lvl13);
		tmpAllLevels.Add(lvl14);
		tmpAllLevels.Add(lvl15);
		tmpAllLevels.Add(lvl16);
		tmpAllLevels.Add(lvl17);
		tmpAllLevels.Add(lvl18);
		tmpAllLevels.Add(lvl19);
		tmpAllLevels.Add(lvl20);
		tmpAllLevels.Add(lvl21);
		tmpAllLevels.Add(lvl22);
		tmpAllLevels.Add(lvl23);
		tmpAllLevels.Add(lvl24);
		tmpAllLevels.Add(lvl25);
		tmpAllLevels.Add(lvl26);
		tmpAllLevels.Add(lvl27);
		tmpAllLevels.Add(lvl28);
		tmpAllLevels.Add(lvl29);
		tmpAllLevels.Add(lvl30);
		tmpAllLevels.Add(lvl31);
		tmpAllLevels.Add(lvl32);
		tmpAllLevels.Add(lvl33);
		tmpAllLevels.Add(lvl34);
		tmpAllLevels.Add(lvl35);
		tmpAllLevels.Add(lvl36);
		tmpAllLevels.Add(lvl37);
		tmpAllLevels.Add(lvl38);
		tmpAllLevels.Add(lvl39);
		tmpAllLevels.Add(lvl40);
		// The list keeps references to the field arrays, not copies, so writing to AllLevels[0][0,
		// 0] also changes lvl1.
		AllLevels = tmpAllLevels;
	}
}
