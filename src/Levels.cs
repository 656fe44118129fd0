/*
 * Maps a pack id and a 1-based level number onto the pack classes: GetLevel returns that level's
 * grid and GetStarRating converts a move count into 0 to 3 stars. Each call constructs a whole new
 * pack instance, so every returned grid is a fresh array, and an id matching no known pack falls
 * back to LevelPack0.
 */
using UnityEngine;

public class Levels {

    public static int[,] GetLevel(int levelPackId, int level)
    {
        if (levelPackId == GlobalSettings.LEVEL_PACK_0)
        {
            // Level is 1-based; level 0 or a level above the pack's count makes the list indexer
            // throw ArgumentOutOfRangeException.
            return new LevelPack0().AllLevels[level - 1];
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_1)
        {
            return new LevelPack1().AllLevels[level - 1];
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_2)
        {
            return new LevelPack2().AllLevels[level - 1];
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_3)
        {
            return new LevelPack3().AllLevels[level - 1];
        }
        else if (levelPackId == GlobalSettings.MULTIBALL_LEVEL_PACK_0)
        {
            return new MultiballLevelPack0().AllLevels[level - 1];
        }
        else
        {
            return new LevelPack0().AllLevels[level - 1];
        }

    }

    public static int GetStarRating(int levelPackId, int level, int movesTaken)
    {
        System.Collections.Generic.Dictionary<int, int[]> starRating = null;
        if (levelPackId == GlobalSettings.LEVEL_PACK_0)
        {
            starRating = new LevelPack0().StarRating;
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_1)
        {
            starRating = new LevelPack1().StarRating;
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_2)
        {
            starRating = new LevelPack2().StarRating;
        }
        else if (levelPackId == GlobalSettings.LEVEL_PACK_3)
        {
            starRating = new LevelPack3().StarRating;
        }
        else if (levelPackId == GlobalSettings.MULTIBALL_LEVEL_PACK_0)
        {
            starRating = new MultiballLevelPack0().StarRating;
        }
        else
        {
            starRating = new LevelPack0().StarRating;
        }

        // A level missing from the table scores 0 stars, the same result as a move count of 0.
        if (starRating.ContainsKey(level))
        {
            if (movesTaken == 0)
            {
                return 0;
            }

            int[] rating = starRating[level];
            // The 3-star limit is tested first, which works because element [1] is the smaller
            // value in every table here; pack 3 level 2 {44,32} gives 3 stars at 32 moves, 2 at
            // 40, 1 at 45.
            if (movesTaken <= rating[1])
            {
                return 3;
            }
            else if (movesTaken <= rating[0])
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }


        return 0;

    }

}
