/*
 * Loads and saves chapter data as JSON. The generator writes and reads files in a Tangram folder
 * under the process working directory, and chapters can also be written to a Tangram folder under
 * Application.persistentDataPath. Game play loads chapters through Pelvavik.GameConfig, parsing
 * each section string with JsonUtility. The current chapter and level indices live in PlayerPrefs,
 * and increseLevel advances them. Each load and save method catches any exception and returns null
 * or false instead.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TangramLevelManager:ILevelManager
{
    private static string CHAPTER_DATA_FILE_NAME = "ChapterData_";
    private static string CHAPTER_DATA_FILE_SUFIX = ".json";
    private static string CACHE_PATH_DIR = Application.persistentDataPath + "/Tangram/";
    private static string CACHE_PATH = CACHE_PATH_DIR+CHAPTER_DATA_FILE_NAME;
    private static string RES_PATH = CHAPTER_DATA_FILE_NAME;

    private static string GENEARTOR_PATH_DIR = System.IO.Directory.GetCurrentDirectory()+"/Tangram/";
    private static string GENEARTOR_PATH = GENEARTOR_PATH_DIR + CHAPTER_DATA_FILE_NAME;

    //保存数据到生成器
    public static bool saveChapterDataToGenerator(TangramChapterData chapterData)
    {
        try
        {
            if (!Directory.Exists(GENEARTOR_PATH_DIR))
            {
                Directory.CreateDirectory(GENEARTOR_PATH_DIR);
            }
            // An existing file is overwritten; chapter 2 is written to <working
            // directory>/Tangram/ChapterData_2.json.
            StreamWriter sw = new StreamWriter(GENEARTOR_PATH + chapterData.getChapterIndex() + CHAPTER_DATA_FILE_SUFIX);
            // JsonUtility writes the SerializeField fields, here chapterIndex and the levels with
            // their pieces.
            string text = JsonUtility.ToJson(chapterData);
            sw.Write(text);
            sw.Close();
            return true;
        } catch (Exception e) {
            
        }
        // Reached only after an exception was caught above, for example when the directory cannot
        // be created.
        return false;
    }

    //从生成器目录加载数据
    public static TangramChapterData LoadChapterDataFromGenerator(int chapterIndex)
    {
        TangramChapterData chapterData = null;
        try
        {
            // Reads the file that saveChapterDataToGenerator writes; a missing or unreadable file
            // leaves the result null.
            using (StreamReader sr = new StreamReader(GENEARTOR_PATH + chapterIndex + CHAPTER_DATA_FILE_SUFIX))
            {
                string text = sr.ReadToEnd();
                chapterData = JsonUtility.FromJson<TangramChapterData>(text);
            }
        } catch (Exception e) {
            
        }
        return chapterData;
    }

    //保存数据到游戏缓存
    public static bool saveChapterData(TangramChapterData chapterData)
    {
        try
        {
            if (!Directory.Exists(CACHE_PATH_DIR))
            {
                Directory.CreateDirectory(CACHE_PATH_DIR);
            }
            // Cache file names hold only the index: chapter 3 is written to
            // <persistentDataPath>/Tangram/3.json.
            StreamWriter sw = new StreamWriter(CACHE_PATH_DIR + chapterData.getChapterIndex() + CHAPTER_DATA_FILE_SUFIX);
            string text = JsonUtility.ToJson(chapterData);
            sw.Write(text);
            sw.Close();
            return true;
        } catch(Exception e) {
            
        }
        return false;
    }

    //从游戏资源加载数据
    private static TangramChapterData LoadChapterDataForGameRes(int chapterIndex)
    {
        TangramChapterData chapterData = null;
        try
        {
            // Resources.Load returns null when no text asset named ChapterData_ plus the index
            // exists; reading .text then throws, so the method returns null.
            TextAsset textAsset = Resources.Load<TextAsset>(RES_PATH + chapterIndex);
            string text = textAsset.text;
            chapterData = JsonUtility.FromJson<TangramChapterData>(text);
        } catch(Exception e) {
        }
        return chapterData;
    }

    //从游戏配置加载数据
    public static TangramChapterData LoadChapterData(int chapterIndex)
    {
        TangramChapterData chapterData = null;
        try
        {
            var game = GameType.TANGRAM;
            int section = chapterIndex;
				// The parser delegate is built on the first call and kept in the static
				// sectionProcessor for later calls; it turns a section string into a
				// TangramChapterData with JsonUtility.
				if (sectionProcessor == null) {
					sectionProcessor = new Pelvavik.SectionStringToObject ((string sectionStr) => {
						return JsonUtility.FromJson<TangramChapterData> (sectionStr);
					});  
				}
            // The chapter index is passed as the section number of the TANGRAM game config.
            chapterData = Pelvavik.GameConfig.GetSectionObject<TangramChapterData> (game,section,sectionProcessor);
        } catch(Exception e) {
            
        }
        return chapterData;
    }
		private static Pelvavik.SectionStringToObject sectionProcessor;
    //根据章节索引与关卡索引获取关卡数据
    public static LevelData getLevel(int chapter, int level)
    {
        LevelData levelData = null;
        try
        {
            // Each call loads the whole chapter again; an out-of-range level index throws inside
            // the try, so the result is null.
            TangramChapterData chapterData = LoadChapterData(chapter);
            if (chapterData!=null) {
                levelData = chapterData.getLevels()[level];
            }
        } catch (Exception e) {
            
        }       
        return levelData;
    }

    /**当前章节索引 */
    public static int currentChapter {
        get {
            // Stored in PlayerPrefs under "currentChapter" and read back as 0 when never set.
            return PlayerPrefs.GetInt("currentChapter", 0);
        }
        set {
            PlayerPrefs.SetInt("currentChapter", value);
        }
    }
    /**当前关卡索引 */
    public static int currentLevel {
        get {
            // Stored in PlayerPrefs under "currentLevel", with a default of 0.
            return PlayerPrefs.GetInt("currentLevel", 0);
        }
        set {
            PlayerPrefs.SetInt("currentLevel", value);
        }
    }

    public static void increseLevel(){
        // At the last level of a chapter, moves to level 0 of the next chapter, e.g. with 10
        // levels, level 9 → next chapter, level 0. If LoadChapterData returns null, nothing
        // changes.
        TangramChapterData chapterData = LoadChapterData(currentChapter);
        if (chapterData == null) {
            return;
        }
        LevelData levelData = getLevel(currentChapter, currentLevel);
        // Because the test is >=, a stored level past the last index also rolls over: level 12 in
        // a 10-level chapter moves to level 0 of the next chapter.
        if (currentLevel >= chapterData.getLevels().Count - 1) {
            currentLevel = 0;
            currentChapter++;
        }else{
            currentLevel++;
        }
    }

    public void playGame(int section,int level){
		var sceneName = "TangramLevelLoader";
        // When the loader scene is already active, the existing TangramLevelLoader is
        // re-initialized; otherwise the scene is loaded asynchronously.
        if (SceneManager.GetActiveScene ().name == sceneName) {
            TangramLevelLoader.instance.init ();
        } else {
            PelvavikSceneManager.LoadSceneAsync (sceneName, true, null);
        }
    }
}
