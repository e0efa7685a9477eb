/*
 * Holds the current game type, section and level as static state and routes play to a
 * per-game-type ILevelManager, created on first use and cached. playGame sets that state, saves
 * last-played data, logs a start event, resets the UI context stack and hands off to the game's
 * manager. levelComplete records progress, updates tasks, saves where to resume and dispatches
 * completion events. playNextLevel moves to the next level or section, or back to the home scene
 * after the game's final level. Section lists are loaded from GameConfig once per game type and
 * reused.
 */
using Pelvavik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Umeng;

public class LevelManager
{
	public static GameType gameType = GameType.UNKNOW;
	public static int currentSection = 0;
	public static int currentLevel = 0;
    public static string gameName = null;
    public static float gameStartTime = 0;
    public static int currentlevelCompleteCount = 0;
	/// <summary>
	/// One manager per game type is kept for the rest of the run; getManager only creates one on a
	/// cache miss.
	/// </summary>
	private static Dictionary<GameType, ILevelManager> managerCache = new Dictionary<GameType, ILevelManager>();
	private static Dictionary<GameType, List<ResponseSection>> sectionCache = new Dictionary<GameType, List<ResponseSection>>();

	public static ILevelManager getManager()
	{
		ILevelManager manager;
		if (!managerCache.TryGetValue(gameType, out manager)) {
			manager = CreateLevelManager(gameType);
			managerCache.Add(gameType, manager);
		}
		return manager;
	}

	/// <summary>
	/// An unlisted game type throws, and getManager then adds nothing to the cache.
	/// </summary>
	private static ILevelManager CreateLevelManager(GameType gameType)
	{
		if (gameType == GameType.FLOW)
			return new FlowLevelManager();
		else if (gameType == GameType.TANGRAM)
			return new TangramLevelManager();
		else if (gameType == GameType.ESCAPE)
			return new UmLevelManager();
		else if(gameType == GameType.PLUMBER)
            return new PlumberLevelManager();
        else if (gameType == GameType.UNROLLBALL)
		    return new UnrollBallLevelManager(gameType);
        else if (gameType == GameType.BLOCKS)
		    return new BlocksLevelManager();
        else if (gameType == GameType.FILL)
		    return new FillLevelManager();
        else if (gameType == GameType.SUDOKU)
		    return new SudokuLevelManager();
        else if (gameType == GameType.ONESTROKE)
            return new OneStrokeLevelManager ();
        else if (gameType == GameType.NUMBERLINK)
            return new NumberLinkLevelManager(gameType);
        else if(gameType == GameType.DOTLINE)
            return new DotLineLevelManager(gameType);
		else if(gameType == GameType.KAMI)
		    return new KamiLevelManager(gameType);
		else if(gameType == GameType.BLENDOKU)
		    return new BlendokuLevelManager();
        throw new Exception("该游戏不存在!");
	}

	private static bool setProgress(int sectionID, int levelIndex)
	{
		// Only the current frontier or beyond is written. Example: with 5 levels completed, level
		// index 3 returns false without saving, while index 5 returns whatever SetLevelCompleted
		// reports.
		if (levelIndex < getProgress(sectionID))
			return false;
		
		return GameData.SetLevelCompleted(gameType, sectionID, levelIndex);
	}

	public static int getProgress(int sectionID)
	{
		// A count of completed levels, which the callers compare against a zero-based level index.
		return GameData.GetCompletedSectionCount (gameType, sectionID);
	}

	public static ResponseSection getCurrentSection()
	{
		var list = getSectionList();
		// Returns null when no cached section has the current id.
		return list.Find(s => s.Id == currentSection);
	}

	public static List<ResponseSection> getSectionList()
	{
		if (!sectionCache.ContainsKey(gameType)) {
			sectionCache.Add(gameType, GameConfig.GetSections(gameType));
		}
		return sectionCache[gameType];
	}

	public static bool isNewLevel()
	{
		// Example: with 4 levels completed, currentLevel 4 (the fifth level) is new and 3 is not.
		return currentLevel == getProgress(currentSection);
	}

	public static bool isLastLevelInSection()
	{
		// Example: a section with Count 20 has its last level at index 19; any index of 19 or more
		// counts as last.
		return currentLevel >= getCurrentSection().Count - 1;
	}

	public static bool isEndLevelInGame()
	{
		return GameConfig.IsLastSection(gameType, currentSection) && isLastLevelInSection();
	}

	public static bool isGuideLevel()
	{
		return GameConfig.GetGameInfo (gameType).IsGuideLevel(getCurrentSection(), currentLevel) || NumberLinkLevelManager.IsGuideLevel() || DotLineLevelManager.IsGuideLevel();
	}

	public static bool IsFirstSection()
	{
		return GameConfig.GetGameInfo (gameType).IsFirstSection (getCurrentSection ());
	}

	public static int IndexOfSection()
	{
		return GameConfig.GetGameInfo ( gameType).IndexOfSection (getCurrentSection ());
	}

	public static void levelComplete()
	{
		bool setLevelProgress = false;
        bool temUnlockLevel = false;

        // Real time since gameStartTime, which playGame set, including time spent paused.
        float useTime = Time.realtimeSinceStartup - gameStartTime;
        Umeng.Analytics.Event("levelComplete");
        // Progress, task updates and ad calls sit in the try so a failure is reported while the
        // finally still saves the resume point and sends the UI and analytics events;
        // setLevelProgress stays false if the failure comes before it is assigned.
        try
        {
            LogUtil.Log("levelComplete useTime:" + useTime);
            setLevelProgress = setProgress(currentSection, currentLevel);
        
            temUnlockLevel = GameData.GetTempGameUnlockData().IsUnlock(gameType.ToString());
            if (setLevelProgress)
            {
                // Task counters advance only when this completion added new progress, not on
                // replays.
                TaskDataLevelComplete.update();
                TaskDataDailyLevelComplete.update();
            }
            AdsManager.Instance.loadInterstitial();
            AdsManager.Instance.showBanner();
        }
        catch (Exception e)
        {
            ReportError.Report("LevelManager.levelComplete:" + e);
        }
        finally
        {
            currentlevelCompleteCount++;

            // After the last level of a section the saved level is reset; otherwise the next index
            // is saved so play resumes there.
            if (isLastLevelInSection())
            {
                GameData.ResetLastPlayLevel (gameType);
            }else{
                    GameData.SetLastPlayLevel(gameType, currentLevel+1);
            }

            Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Completed, new stUIEventParams { gameType=gameType, bool_param1=setLevelProgress, int_param1 = currentSection, int_param2=currentLevel});
            
            if (GameData.IsForceNewbieGuide(gameType))
            {
                PbAnalytics.LogAppEvent(enFirebase.gamelplay_GuideComplete, "from", gameType.ToString());
            }

            PbAnalytics.LogAppEvent(enFirebase.gamelplay_levelComplete, new Dictionary<string, object>()
            {
                { "level", string.Format("{0}", currentLevel+ 1)},
                { "section", getCurrentSection().GetEnName()},
                { "from",  gameType.ToString()},
                { "newlevel",  setLevelProgress.ToString()},
                { "state", temUnlockLevel ? "preview" : "unlocked"},
                { "time", useTime.ToString()}, 
            });

            if (IsFirstSection())
            {
                GA.FinishLevel (gameType.ToString () + "-" + getCurrentSection().GetEnName () + "-" + (currentLevel + 1));
            }
        }
	}

	public static void playNextLevel(Action callback = null)
	{
		// Example: finishing the last level of a non-final section moves to level 0 of
		// GetNextSectionId; finishing the game's final level loads the home scene and returns
		// without calling the callback.
		if (isLastLevelInSection()) {
			if (isEndLevelInGame()) {
				SceneManager.LoadScene(LocalGlobalSetting.SCENE_HOME);
				return;
			} else {
				currentLevel = 0;
				currentSection = GameConfig.GetNextSectionId(gameType, currentSection);
			}
		} else {
			currentLevel++;
		}

		GameData.SetLastPlayGame (gameType);

		playGame(gameType, currentSection, currentLevel);

		if (callback != null) {
			callback ();
		}
	}

	public static void playGame(GameType _gameType, int _sectionId, int _levelIndex)
	{
        // Start time read later by levelComplete to compute the time spent.
        gameStartTime = Time.realtimeSinceStartup;

        gameType = _gameType;
		currentSection = _sectionId;
		currentLevel = _levelIndex;

		GameData.SetLastPlayGame (gameType);
        GameData.SetLastRealPlayGame(gameType);
		GameData.SetLastPlaySection (gameType, currentSection);
		GameData.SetLastPlayLevel (gameType, currentLevel); 

        // AddEnterLevel receives the one-based level number; its result is logged as whether the
        // level is new.
        bool hasEnter = GameData.Instance.mGameEnterLevelData.AddEnterLevel(_gameType, _sectionId, _levelIndex + 1);

        PbAnalytics.LogAppEvent(enFirebase.gamelplay_startLevel, new Dictionary<string, object>()
            {
                { "level", string.Format("{0}", currentLevel+ 1)},
                { "section", getCurrentSection().GetEnName()},
                { "newlevel",  hasEnter.ToString()},
                { "from",  gameType.ToString()},
                { "state", GameData.GetTempGameUnlockData().IsUnlock(_gameType.ToString()) ? "preview" : "unlocked"},
            });
        
        // Clears the UI context stack, passing the loading view type to PopAll, then pushes a game
        // context titled with the section name and one-based level.
        ContextManager.Instance.PopAll(new List<UIType>() { UIType.SceneLoadingView });
        ContextManager.Instance.Push(new GameContext(getCurrentSection().Name, currentLevel+1));
		// getManager runs after gameType has been updated, so it returns the manager for the new
		// game.
		getManager().playGame(currentSection, currentLevel);

        if (IsFirstSection()) {
            GA.StartLevel (gameType.ToString () + "-" + getCurrentSection ().GetEnName () + "-" + (currentLevel + 1));
        }
	}

	public static void playNewbieLevel(GameType gameType)
	{
		// A newbie always starts at level 0 of the game's first section, and the new-game flag is
		// set only after playGame returns.
		playGame (gameType, GameConfig.GetFirstSection(gameType).Id, 0);
        
		GameData.SetNewGameShown (gameType); 
	}
}
