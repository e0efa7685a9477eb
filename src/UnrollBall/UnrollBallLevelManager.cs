/*
 * Defines the JSON level format and loads levels. items and hints are flat arrays indexed x * size
 * + y, and start, end and locked are indices in the same scheme. The manager reads the guide level
 * from a Resources text asset and passes reloads to the running controller.
 */
using UnityEngine;
using UnrollBall;

namespace UnrollBall
{
    [System.Serializable]
    public class UnrollBallLevel
    {
        public int[] items;
        public int[] hints;

        public int start;
        public int end;
        public int[] locked;
    }

    [System.Serializable]
    public class UnrollBallLevelList
    {
        public System.Collections.Generic.List<UnrollBallLevel> list;
    }
}

public class UnrollBallLevelManager : BaseLevelHelper<UnrollBallLevel>
{
    public UnrollBallLevelManager(GameType gameType)
        : base(gameType)
    {

    }

    public static UnrollBallLevel GetGuideLevel()
    {
        var filename = "UnrollBall_guide_level";

        string jsonStr = Resources.Load<TextAsset>(filename).text;

        var lt = JsonUtility.FromJson<UnrollBallLevel>(jsonStr);

        return lt;
    }

    public override string GetSceneName()
    {
        return "UnrollBallGame";
    }

    public override bool RefreshLevelData()
    {
        return UnrollBallGameController.RefreshLevelData();
    }
}
