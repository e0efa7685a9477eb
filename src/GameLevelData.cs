/*
 * Tracks completed levels as a tree: one GameSectionsData per game, holding one GameSectionData
 * per section, holding level ids. SetLevelCompleted creates missing game and section entries on
 * the way down, while the count methods treat a missing entry as zero. SwapProgress only relabels
 * the game entries and moves no levels.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Level progress of every game: which levels of which sections are completed.
/// </summary>
public class GameLevelData
{
    [JsonProperty("progress")]
    public List<GameSectionsData> mLevelProgress = new List<GameSectionsData>();

    /// <summary>
    /// Marks a level completed; true when it was not completed before.
    /// </summary>
    public bool SetLevelCompleted(GameType gameType, int sectionId, int levelId)
    {
        var game = mLevelProgress.Find(s => s.eGameType == gameType);
        if (game == null)
        {
            game = new GameSectionsData() { eGameType = gameType };
            mLevelProgress.Add(game);
        }
        var section = game.gameSections.Find(s => s.Id == sectionId);
        if (section == null)
        {
            section = new GameSectionData() { Id = sectionId };
            game.gameSections.Add(section);
        }
        // A repeated completion is refused, so each level id appears at most once and counts stay
        // per distinct level.
        if (section.mCompletedLevels.Contains(levelId))
        {
            return false;
        }
        section.mCompletedLevels.Add(levelId);
        return true;
    }

    public int GetSectionCompletedCount(GameType gameType, int sectionId)
    {
        var game = mLevelProgress.Find(s => s.eGameType == gameType);
        // Either lookup may miss; a game or section with no completions yields 0.
        var section = game == null ? null : game.gameSections.Find(s => s.Id == sectionId);
        return section == null ? 0 : section.GetCompletedLevelCount();
    }

    public int GelAllCompletedLevels()
    {
        int count = 0;
        foreach (var game in mLevelProgress)
        {
            foreach (var section in game.gameSections)
            {
                count += section.GetCompletedLevelCount();
            }
        }
        return count;
    }

    /// <summary>
    /// Exchanges the progress of two games.
    /// </summary>
    public void SwapProgress(GameType g1, GameType g2)
    {
        foreach (var game in mLevelProgress)
        {
            // Else-if keeps a relabelled entry from being flipped back; with only g1 present, its
            // progress becomes g2's and g1 has none.
            if (game.eGameType == g1)
            {
                game.eGameType = g2;
            }
            else if (game.eGameType == g2)
            {
                game.eGameType = g1;
            }
        }
    }
}
