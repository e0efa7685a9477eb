/*
 * Reads and writes chapter level data as JSON, looks up single levels and starts the game scene.
 * The generator methods read and write files under a OneStroke folder in the working directory,
 * while play loads chapters through Pelvavik.GameConfig sections. getLevel builds on LoadChapterData,
 * and every load or save returns null or false when anything throws.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Pelvavik;
using System;
using System.IO;
using System.Collections.Generic;

public class OneStrokeLevelManager : ILevelManager
{

    private static string CHAPTER_DATA_FILE_NAME = "OneStrokeChapterData_";
    private static string CHAPTER_DATA_FILE_SUFIX = ".json";
    private static string CACHE_PATH_DIR = Application.persistentDataPath + "/OneStroke/";
    private static string CACHE_PATH = CACHE_PATH_DIR + CHAPTER_DATA_FILE_NAME;
    private static string RES_PATH = CHAPTER_DATA_FILE_NAME;
    private static string GENEARTOR_PATH_DIR = Directory.GetCurrentDirectory() + "/OneStroke/";
    /// <summary>
    /// A chapter file path is this prefix plus the chapter index plus ".json", so chapter 3 gives
    /// OneStrokeChapterData_3.json.
    /// </summary>
    private static string GENEARTOR_PATH = GENEARTOR_PATH_DIR + CHAPTER_DATA_FILE_NAME;

    public static bool saveChapterDataToGenerator(OneStrokeChapterData chapterData)
    {
        try
        {
            // Creates the OneStroke folder on the first save.
            if (!Directory.Exists(GENEARTOR_PATH_DIR))
            {
                Directory.CreateDirectory(GENEARTOR_PATH_DIR);
            }
            StreamWriter sw = new StreamWriter(GENEARTOR_PATH + chapterData.getChapterIndex() + CHAPTER_DATA_FILE_SUFIX);
            string text = JsonHelper.SerializeObject(chapterData);
            sw.Write(text);
            sw.Close();
            return true;
        }
        catch (Exception e)
        {

        }
        return false;
    }

    public static OneStrokeChapterData LoadChapterDataFromGenerator(int chapterIndex)
    {
        OneStrokeChapterData chapterData = null;
        try
        {
            // A missing file and JSON that fails to parse both yield null.
            using (StreamReader sr = new StreamReader(GENEARTOR_PATH + chapterIndex + CHAPTER_DATA_FILE_SUFIX))
            {
                string content = sr.ReadToEnd();

                chapterData = JsonHelper.DeserializeObject<OneStrokeChapterData>(content);
            }
        }
        catch (Exception e)
        {
        }
        return chapterData;
    }

    private static Pelvavik.SectionStringToObject _sectionToObject;
    public static OneStrokeChapterData LoadChapterData(int chapterIndex)
    {
        OneStrokeChapterData chapterData = null;
        try
        {
            GameType GameType = GameType.ONESTROKE;
            // The chapter index is used as the section ID.
            int SectionID = chapterIndex;
            // The parsing delegate is built once and kept for later calls; it turns a section
            // string into chapter data.
            if (_sectionToObject == null)
                _sectionToObject = (sectionStr) =>
                {
                    return JsonHelper.DeserializeObject<OneStrokeChapterData>(sectionStr);
                };
            chapterData = Pelvavik.GameConfig.GetSectionObject<OneStrokeChapterData>(GameType, SectionID, _sectionToObject);

        }
        catch (Exception e)
        {
        }
        return chapterData;
    }

    public static OneStrokeLevelData getLevel(int chapter, int level)
    {
        OneStrokeLevelData oneStrokeLevelData = null;
        try
        {
            OneStrokeChapterData chapterData = LoadChapterData(chapter);
            if (chapterData != null)
            {

                List<OneStrokeLevelData> levels = chapterData.getLevels();
                // Matches the level's own index, not its position in the list. The first match
                // wins, and null is returned if the chapter is missing or no level matches.
                for (int i = 0; i < levels.Count; i++)
                {
                    if (levels[i].getLevelIndex() == level)
                    {
                        oneStrokeLevelData = levels[i];
                        break;
                    }
                }
            }
        }
        catch (Exception e)
        {
        }
        return oneStrokeLevelData;
    }


    public void playGame(int section, int level)
    {
        string gameSceneName = "OneStrokeLevelLoader";
        // If the game scene is already active, the loader rebuilds in place; otherwise the scene
        // is loaded and the loader's Start builds the board. Either way, the loader reads the
        // section and level from LevelManager.
        if (SceneManager.GetActiveScene().name == gameSceneName)
        {
            OneStrokeLevelLoader.instance.init();
        }
        else
        {
            PelvavikSceneManager.LoadSceneAsync(gameSceneName);
        }
    }

}
