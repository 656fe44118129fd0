/*
 * Keeps the player's per-level results in a static in-memory list, loaded from PlayerPrefs for the
 * currently selected pack and written back after every save. ScoresData reloads whenever
 * GlobalSettings.LEVEL_PACK_SELECTED differs from the pack last loaded. SaveScore updates or
 * appends a Score, recomputes its stars through Levels.GetStarRating, and serializes the whole
 * list under a key built from the pack id.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class Score
{
    public int LevelPackId { get; set; }
    public int Level { get; set; }
    public int MovesTaken { get; set; }
    public int StarRating { get; set; }

    public override string ToString()
    {
        return string.Format("lp={0},l={1},m={2},sr={3}]", LevelPackId, Level, MovesTaken, StarRating);
    }

}
public class PlayerScore
{
    private static List<Score> _scoresData;
    /// <summary>
    /// Id of the pack whose scores _scoresData currently holds, compared on every access to
    /// ScoresData.
    /// </summary>
    private static int loadedScoreLevelPackId = -999;

    private static ReadOnlyCollection<Score> ScoresData
    {
        get
        {
            if ((_scoresData == null) || (loadedScoreLevelPackId != GlobalSettings.LEVEL_PACK_SELECTED ))
            {
                loadedScoreLevelPackId = GlobalSettings.LEVEL_PACK_SELECTED;
                _scoresData = LoadPlayerScores(loadedScoreLevelPackId);
            }

            // Callers get a read-only wrapper over the same list; only code in this class adds
            // entries, through _scoresData.
            return _scoresData.AsReadOnly();
        }

    }

   public static Score GetScore(int levelPackId, int level)
    {
        // Returns null when there is no match, and throws InvalidOperationException if two entries
        // share both pack and level.
        return ScoresData.SingleOrDefault(x=> x.LevelPackId == levelPackId && x.Level == level);
    }

    public static void SaveScore(int levelPackId, int level, int movesTaken)
    {
        var addNew = false;
        var score = ScoresData.SingleOrDefault(x => x.LevelPackId == levelPackId && x.Level == level);
        if (score == null)
        {
            score = new Score();
            addNew = true;
        }
        
        score.LevelPackId = levelPackId;
        score.Level = level;
        score.MovesTaken = movesTaken;
        // Stars are recomputed from the pack's thresholds, and the latest move count replaces any
        // stored one whatever its value.
        score.StarRating = Levels.GetStarRating(levelPackId, level, movesTaken);

        if (addNew)
        {
            // The ScoresData read above has already loaded the list, so _scoresData is not null
            // here.
            _scoresData.Add(score);
        }

	    SavePlayerScores(levelPackId);

    }

    public static int TotalStarsAcquiredByPlayer(int levelPackId)
    {
        var totalStarsAcquired = 0;

        foreach (var s in ScoresData)
        {
            if (s.LevelPackId == levelPackId)
            {
		        totalStarsAcquired += s.StarRating;
            }
        }

        return totalStarsAcquired;
    }

    private static List<Score> LoadPlayerScores(int levelPackId)
    {
	    List<Score> retVal = new List<Score>();

        // A missing key gives an empty string, hence an empty list; stored data looks like
        // lp=1,l=2,m=30,sr=3|lp=1,l=3,m=50,sr=2.
        var data = PlayerPrefs.GetString(String.Format("PlayerScoresPack{0}",levelPackId));
        if (data != null && data.Trim().Length > 0)
        {
	        var levels = data.Split('|');
			foreach (var l in levels)
			{
	            var fields = l.Split(',');
				// ToDictionary throws on a repeated key, and y[1] throws when a field has no '='.
				var d = fields.Select(x=>x.Split('=')).ToDictionary(y=>y[0], y=>y[1]);

				if (d == null)
				{
					continue;
				}

	            retVal.Add(new Score
		            {
		                LevelPackId = Convert.ToInt32(d["lp"]),
		                Level = Convert.ToInt32(d["l"]),
		                MovesTaken = Convert.ToInt32(d["m"]),
		                StarRating = Convert.ToInt32(d["sr"])
		            });
	        }
        }

        return retVal;
    }

    private static void SavePlayerScores(int levelPackId)
    {
        // The early return keeps an empty list from overwriting the stored string.
        if (ScoresData == null || ScoresData.Count == 0)
        {
            return;
        }

        var values = string.Join("|",ScoresData.Select(x=>string.Format("lp={0},l={1},m={2},sr={3}", x.LevelPackId, x.Level, x.MovesTaken,x.StarRating)).ToArray());
        PlayerPrefs.SetString(String.Format("PlayerScoresPack{0}",levelPackId), values);
        PlayerPrefs.Save();
    }
}
