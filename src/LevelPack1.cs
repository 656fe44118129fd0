/*
 * Holds twenty hard-coded integer grids laid out as in LevelPack0. The constructor publishes them
 * as AllLevels in order and as StarRating pairs keyed 1 to 20, so level n is AllLevels[n - 1] with
 * its pair at StarRating[n]. Grids are 4, 5 or 6 on a side, and their values run from -1 to 25.
 */
using System.Collections;
using System.Collections.Generic;

public class LevelPack1
{
	/// <summary>
	/// Level 1 of this pack is 4 by 4. As with every grid, the declared size must match the
	/// initializer's row count and row lengths exactly.
	/// </summary>
	private int[,] lvl1 = new int[4, 4] {{0,1,8,4},
										 {1,15,-1,2},
										 {2,-1,0,1},
										 {13,1,15,15}};
	private int[,] lvl2 = new int[5, 5] {{0,-1,20,-1,21},
										 {1,2,0,1,2},
										 {-1,1,2,0,0},
										 {11,2,2,1,23},
										 {9,1,-1,-1,0}};
	private int[,] lvl3 = new int[4, 4] {{2,1,8,0},
										 {23,0,-1,2},
										 {2,0,0,0},
										 {2,13,0,2}};
	private int[,] lvl4 = new int[4, 4] {{1,-1,5,22},
										 {-1,14,9,2},
										 {2,-1,2,-1},
										 {-1,4,1,3}};
	private int[,] lvl5 = new int[5, 5] {{12,-1,16,-1,-1},
										 {1,4,0,1,0},
										 {17,2,2,23,17},
										 {1,1,22,-1,-1},
										 {0,1,16,2,7}};
	private int[,] lvl6 = new int[4, 4] {{0,2,1,10},
										 {-1,23,15,12},
										 {22,-1,1,0},
										 {0,2,-1,19}};
	private int[,] lvl7 = new int[5, 5] {{22,-1,2,1,8},
										 {-1,23,0,18,6},
										 {0,1,15,23,3},
										 {1,21,-1,2,-1},
										 {11,2,0,1,2}};
	private int[,] lvl8 = new int[4, 4] {{2,15,-1,10},
										 {5,1,2,1},
										 {1,-1,19,0},
										 {13,2,15,1}};
	private int[,] lvl9 = new int[5, 5] {{20,0,16,-1,10},
										 {-1,1,0,4,1},
										 {0,1,21,2,2},
										 {0,2,-1,3,2},
										 {13,0,19,-1,4}};
	private int[,] lvl10 = new int[4, 4] {{-1,1,15,6},
										  {11,-1,4,2},
										  {5,-1,1,15},
										  {2,9,-1,0}};
	private int[,] lvl11 = new int[4, 4] {{5,-1,1,12},
										  {0,0,2,0},
										  {0,0,3,0},
										  {7,2,-1,19}};
	private int[,] lvl12 = new int[4, 4] {{0,2,1,2},
										  {13,4,-1,19},
										  {9,-1,0,21},
										  {0,5,1,3}};
	private int[,] lvl13 = new int[5, 5] {{2,5,20,-1,10},
										  {20,0,-1,4,-1},
										  {0,2,25,2,1},
										  {1,0,1,5,19},
										  {13,-1,19,2,2}};
	/// <summary>
	/// Level 14 is one of the three 6 by 6 grids here. Its pair below, {95, 87}, holds the largest
	/// values in this pack.
	/// </summary>
	private int[,] lvl14 = new int[6, 6] {{20,0,-1,2,0,14},
										  {0,-1,2,1,0,2},
										  {1,20,0,16,-1,21},
										  {2,18,0,-1,10,2},
										  {17,2,-1,1,2,0},
										  {18,2,0,1,2,19}};
	private int[,] lvl15 = new int[5, 5] {{1,0,1,0,8},
										  {0,22,-1,23,-1},
										  {-1,2,17,2,17},
										  {17,15,-1,22,0},
										  {11,0,1,-1,1}};
	private int[,] lvl16 = new int[5, 5] {{2,1,-1,6,2},
										  {5,1,23,13,-1},
										  {-1,15,15,15,-1},
										  {-1,10,-1,-1,0},
										  {2,22,2,1,19}};
	private int[,] lvl17 = new int[6, 6] {{20,-1,1,0,-1,10},
										  {-1,0,0,-1,1,2},
										  {18,-1,16,2,0,21},
										  {12,0,1,22,2,2},
										  {0,0,1,23,0,-1},
										  {18,0,16,0,0,19}};
	private int[,] lvl18 = new int[5, 5] {{-1,2,23,-1,0},
										  {1,0,-1,2,-1},
										  {9,19,0,20,14},
										  {22,-1,1,-1,2},
										  {0,2,1,1,0}};
	private int[,] lvl19 = new int[4, 4] {{-1,13,2,21},
										  {5,-1,1,-1},
										  {1,6,15,0},
										  {7,2,3,19}};
	private int[,] lvl20 = new int[6, 6] {{6,2,5,2,1,-1},
										  {-1,1,-1,1,6,11},
										  {20,-1,15,15,15,15},
										  {0,0,6,4,0,8},
										  {2,2,2,1,2,1},
										  {18,2,-1,1,-1,0}};
	
	/// <summary>
	/// Index 0 is level 1, and each entry is the field array itself rather than a copy.
	/// </summary>
	public IList<int[,]> AllLevels;
	/// <summary>
	/// Keyed from 1, so a level's key is its AllLevels index plus one.
	/// </summary>
	public Dictionary<int, int[]> StarRating;
	
	public LevelPack1()
	{
		Dictionary<int, int[]> tmpStarRatingDict = new Dictionary<int, int[]>();
		// Every pair here has its first value larger than the second. A repeated key would make
		// Add throw and stop construction.
		tmpStarRatingDict.Add(1, new int[]{22, 17});
		tmpStarRatingDict.Add(2, new int[]{22, 17});
		tmpStarRatingDict.Add(3, new int[]{22, 15});
		tmpStarRatingDict.Add(4, new int[]{32, 26});
		tmpStarRatingDict.Add(5, new int[]{44, 35});
		tmpStarRatingDict.Add(6, new int[]{32, 27});
		tmpStarRatingDict.Add(7, new int[]{40, 34});
		tmpStarRatingDict.Add(8, new int[]{24, 18});
		tmpStarRatingDict.Add(9, new int[]{50, 38});
		tmpStarRatingDict.Add(10, new int[]{27, 21});
		tmpStarRatingDict.Add(11, new int[]{54, 45});
		tmpStarRatingDict.Add(12, new int[]{34, 24});
		tmpStarRatingDict.Add(13, new int[]{30, 22});
		tmpStarRatingDict.Add(14, new int[]{95, 87});
		tmpStarRatingDict.Add(15, new int[]{48, 30});
		tmpStarRatingDict.Add(16, new int[]{48, 33});
		tmpStarRatingDict.Add(17, new int[]{80, 60});
		tmpStarRatingDict.Add(18, new int[]{23, 18});
		tmpStarRatingDict.Add(19, new int[]{18, 14});
		tmpStarRatingDict.Add(20, new int[]{44, 38});
		StarRating = tmpStarRatingDict;
		
		// Adding a level needs three matching edits: a new field, a StarRating entry with the next
		// key, and an Add call at that same position here.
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
		// Assigned last, so AllLevels is null while the dictionary is being built.
		AllLevels = tmpAllLevels;
	}
}
