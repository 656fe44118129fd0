/*
 * Holds twenty hard-coded integer grids in the same layout as the other packs. The constructor
 * builds StarRating keyed 1 to 20 first, then AllLevels in numeric order, so level n is
 * AllLevels[n - 1] with its pair at StarRating[n]. Grids are 4, 5 or 6 on a side with values from
 * -1 to 25, and they are shared by reference with the list.
 */
using System.Collections;
using System.Collections.Generic;

public class LevelPack2
{
	/// <summary>
	/// Unlike the other packs, this one opens with a 5 by 5 grid. Every declared size must still
	/// match its initializer exactly.
	/// </summary>
	private int[,] lvl1 = new int[5, 5] {{2,1,0,6,0},
										 {5,20,21,0,0},
										 {3,18,0,2,0},
										 {4,0,-1,1,-1},
										 {0,-1,7,13,0}};
	private int[,] lvl2 = new int[5, 5] {{5,21,3,8,2},
										 {-1,0,2,18,1},
										 {-1,5,16,-1,0},
										 {2,21,-1,6,0},
										 {-1,11,0,-1,19}};
	private int[,] lvl3 = new int[4, 4] {{5,-1,12,-1},
										 {1,1,0,4},
										 {-1,18,0,0},
										 {2,-1,7,6}};
	private int[,] lvl4 = new int[4, 4] {{0,20,21,4},
										 {2,-1,1,0},
										 {13,2,0,-1},
										 {9,0,1,5}};
	private int[,] lvl5 = new int[5, 5] {{8,0,-1,0,21},
										 {-1,1,2,-1,2},
										 {1,2,18,0,1},
										 {2,-1,14,1,19},
										 {15,1,20,-1,0}};
	private int[,] lvl6 = new int[5, 5] {{8,22,22,22,21},
										 {22,0,22,21,22},
										 {0,0,-1,0,22},
										 {22,18,22,0,0},
										 {18,22,22,22,11}};
	private int[,] lvl7 = new int[6, 6] {{2,0,0,20,21,-1},
										 {0,-1,0,2,0,-1},
										 {-1,13,16,2,-1,2},
										 {0,0,-1,-1,21,0},
										 {2,3,0,0,0,2},
										 {9,16,0,2,4,0}};
	/// <summary>
	/// One of the 6 by 6 grids. Rows 0 and 5 are identical, as are rows 1 and 4, so an edit meant
	/// to keep that match must change both rows.
	/// </summary>
	private int[,] lvl8 = new int[6, 6] {{1,0,-1,0,1,1},
										 {1,0,-1,15,-1,17},
										 {9,0,0,6,16,4},
										 {13,0,0,6,16,-1},
										 {1,0,-1,15,-1,17},
										 {1,0,-1,0,1,1}};
	private int[,] lvl9 = new int[5, 5] {{0,-1,2,-1,10},
										 {1,2,16,0,1},
										 {18,2,5,0,0},
										 {1,0,16,2,1},
										 {18,-1,6,0,14}};
	private int[,] lvl10 = new int[5, 5] {{9,16,5,1,6},
										  {1,-1,21,-1,5},
										  {4,2,11,-1,6},
										  {2,2,-1,4,4},
										  {18,1,5,1,15}};
	private int[,] lvl11 = new int[4, 4] {{13,2,2,-1},
										  {5,-1,15,-1},
										  {2,4,1,1},
										  {3,10,6,1}};
	private int[,] lvl12 = new int[4, 4] {{6,2,4,2},
										  {2,5,0,3},
										  {0,8,11,4},
										  {-1,3,-1,-1}};
	private int[,] lvl13 = new int[6, 6] {{2,21,20,21,20,10},
										  {0,17,0,0,17,0},
										  {-1,1,0,0,1,-1},
										  {-1,1,0,0,1,-1},
										  {0,17,0,0,17,0},
										  {13,19,18,19,18,2}};
	private int[,] lvl14 = new int[6, 6] {{0,1,0,23,-1,10},
										  {18,-1,2,2,1,2},
										  {0,1,0,21,16,16},
										  {16,16,18,-1,0,4},
										  {2,-1,5,1,-1,21},
										  {13,0,1,0,2,0}};
	private int[,] lvl15 = new int[4, 4] {{0,-1,1,10},
										  {3,0,0,0},
										  {0,0,19,2},
										  {13,0,5,-1}};
	private int[,] lvl16 = new int[4, 4] {{0,-1,2,-1},
										  {-1,4,15,1},
										  {11,15,-1,5},
										  {9,-1,6,-1}};
	private int[,] lvl17 = new int[4, 4] {{5,6,8,0},
										  {-1,25,-1,5},
										  {-1,3,0,-1},
										  {4,11,-1,4}};
	private int[,] lvl18 = new int[6, 6] {{2,3,12,1,1,2},
										  {2,1,2,1,1,2},
										  {2,-1,2,1,-1,2},
										  {2,-1,2,1,-1,2},
										  {2,4,2,4,4,2},
										  {2,5,2,5,10,2}};
	private int[,] lvl19 = new int[5, 5] {{1,2,16,2,1},
										  {1,-1,-1,0,-1},
										  {17,17,1,7,12},
										  {1,6,-1,23,1},
										  {18,2,16,2,1}};
	private int[,] lvl20 = new int[5, 5] {{9,-1,0,21,6},
										  {1,0,2,18,-1},
										  {-1,0,-1,16,-1},
										  {0,12,18,-1,4},
										  {2,-1,0,18,4}};
	
	/// <summary>
	/// Index 0 is lvl1. Reordering or removing entries breaks the index-to-key match with
	/// StarRating.
	/// </summary>
	public IList<int[,]> AllLevels;
	/// <summary>
	/// Keys 1 to 20, each mapped to a two-value array whose first value is larger than its second.
	/// </summary>
	public Dictionary<int, int[]> StarRating;
	
	public LevelPack2()
	{
		Dictionary<int, int[]> tmpStarRatingDict = new Dictionary<int, int[]>();
		// Gaps between the two values vary widely: level 15 below is {47, 45}, a gap of 2, while
		// level 8 is {68, 44}, a gap of 24. A repeated key would make Add throw.
		tmpStarRatingDict.Add(1, new int[]{44, 37});
		tmpStarRatingDict.Add(2, new int[]{80, 65});
		tmpStarRatingDict.Add(3, new int[]{29, 22});
		tmpStarRatingDict.Add(4, new int[]{28, 23});
		tmpStarRatingDict.Add(5, new int[]{35, 21});
		tmpStarRatingDict.Add(6, new int[]{30, 21});
		tmpStarRatingDict.Add(7, new int[]{56, 44});
		tmpStarRatingDict.Add(8, new int[]{68, 44});
		tmpStarRatingDict.Add(9, new int[]{44, 39});
		tmpStarRatingDict.Add(10, new int[]{67, 47});
		tmpStarRatingDict.Add(11, new int[]{28, 22});
		tmpStarRatingDict.Add(12, new int[]{35, 31});
		tmpStarRatingDict.Add(13, new int[]{57, 51});
		tmpStarRatingDict.Add(14, new int[]{60, 48});
		tmpStarRatingDict.Add(15, new int[]{47, 45});
		tmpStarRatingDict.Add(16, new int[]{42, 36});
		tmpStarRatingDict.Add(17, new int[]{16, 12});
		tmpStarRatingDict.Add(18, new int[]{41, 31});
		tmpStarRatingDict.Add(19, new int[]{44, 35});
		tmpStarRatingDict.Add(20, new int[]{52, 41});
		StarRating = tmpStarRatingDict;
		
		// One Add call per level, in numeric order, so list position plus one equals the
		// StarRating key.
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
		// The list holds the field arrays themselves, so AllLevels[5] and lvl6 are the same
		// object.
		AllLevels = tmpAllLevels;
	}
}
