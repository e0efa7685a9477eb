/*
 * Keeps the level list in memory and persists it as JSON through JsonUtility in a file under
 * Application.persistentDataPath. Start loads the file, creating an empty file and an empty list
 * when it is missing or blank. AppendLevelData writes at once, while DeleteLevel and edits through
 * GetLevelList change memory only until SaveLevelData is called.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace UnrollBall
{
    public class LevelDataHelper : MonoBehaviour
    {
        //UnrollBall_section_.json
        private UnrollBallLevelList levelList;
        private string levelFileName;

        private void Start()
        {
            string path = Directory.GetCurrentDirectory();
            path = Application.persistentDataPath;
            levelFileName = Path.Combine(path, "UnrollBall_levels/UnrollBall_section_.json");
            string json = null;
            if (File.Exists(levelFileName))
            {
                json = File.ReadAllText(levelFileName);
            }
            else
            {
                // The directory and an empty file are created up front so later writes have
                // somewhere to go.
                Directory.CreateDirectory(Path.GetDirectoryName(levelFileName));
                File.Create(levelFileName).Close();
            }
            LogUtil.Log("levelFileName:" + levelFileName);
            if (!string.IsNullOrEmpty(json))
            {
                levelList = JsonUtility.FromJson<UnrollBallLevelList>(json);
            }
            else
            {
                levelList = new UnrollBallLevelList();
                levelList.list = new List<UnrollBallLevel>();
            }
        }
        //增加关卡
        public void AppendLevelData(UnrollBallLevel level)
        {
            levelList.list.Add(level);
            string json = JsonUtility.ToJson(levelList);
            File.WriteAllText(levelFileName, json);
        }
        //保存关卡调整的信息
        public void SaveLevelData()
        {
            string json = JsonUtility.ToJson(levelList);
            File.WriteAllText(levelFileName, json);
        }
        //删除关卡
        public void DeleteLevel(int index)
        {
            levelList.list.RemoveAt(index);
        }
        //关卡文件里面的关卡数量
        public int GetLevelCount()
        {
            return levelList.list.Count;
        }
        //关卡文件里的所有关卡
        public List<UnrollBallLevel> GetLevelList()
        {
            // Returns the live list, not a copy; changes reach the file on the next write.
            return levelList.list;
        }
        //指定索引
        public UnrollBallLevel GetLevelData(int index)
        {
            // index must lie within 0 to GetLevelCount() - 1.
            return levelList.list[index];
        }
    }
}
