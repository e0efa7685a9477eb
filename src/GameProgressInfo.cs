/*
 * Fills a per-game progress panel once, on Start. It sets the game's icon and title, shows
 * completed sections against the total, and shows completed levels against the total with a fill
 * bar. It then instantiates one cup item per configured section. Section completion comes from
 * GameData's level progress records, checked against GameConfig's level counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameProgressInfo : MonoBehaviour
{

    public GameType gameType;

    public Image gameIcon;

    public Image progressImage;

    public Text gameTitle;

    public Text sectionDes;

    public Text levelProgressDes;

    public GameObject sectionsCupContent;

    public Sprite[] gameIcons;

    public GameObject sectionCupItemPrefb;


    // Use this for initialization
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void init()
    {

       
        int sectionCount = Pelvavik.GameConfig.GetSections(gameType).Count;
        var allCompleted = GetAllCompletedSectionIndexs(gameType);


   

        // The icon is found by matching the configured IcoName against the names in gameIcons. If
        // no sprite matches, the Image gets null.
        gameIcon.sprite = GetSprite(DictionaryExtension.TryGet(LocalGlobalSetting.UIGameInfo, gameType).IcoName);
        gameTitle.text = Pelvavik.GameConfig.GetLocalDisplayName(gameType);
        sectionDes.text = allCompleted.Count + " / " + sectionCount;
        int completeLevelCount=GameData.GetAllCompletedLevelsCount(gameType);
        int totalLevel = Pelvavik.GameConfig.GetLevelsCount(gameType);
        levelProgressDes.text = GameData.GetAllCompletedLevelsCount(gameType) + "/" + Pelvavik.GameConfig.GetLevelsCount(gameType);

        // Multiplying by 1f makes the division floating point; for example, 30 of 120 levels gives
        // 0.25. A totalLevel of 0 yields NaN or infinity instead of an exception.
        progressImage.fillAmount = completeLevelCount/(totalLevel * 1f);

        // Cups are lit by count, not by position: with 5 sections and 2 completed, the first two
        // cups are lit, whichever sections were actually finished.
        for (int i = 0; i < sectionCount; i++)
        {
            GameObject sectionCupItem = GameObject.Instantiate(sectionCupItemPrefb);
            sectionCupItem.transform.SetParent(sectionsCupContent.transform);
            sectionCupItem.transform.localScale = Vector3.one;
            Vector3 localPosition = sectionCupItem.transform.localPosition;
            // SetParent keeps the world position, so z is zeroed afterwards to keep the cup flat
            // in the layout.
            sectionCupItem.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0);
            SectionCupItem instanceItem = sectionCupItem.GetComponent<SectionCupItem>();
            if (i < allCompleted.Count)
            {
                instanceItem.setCup(true);
            }
            else
            {
                instanceItem.setCup(false);
            }
        }
    }

    /// <summary>
    /// Linear search by sprite name that returns the first match.
    /// </summary>
    public Sprite GetSprite(string spriteName)
    {
        foreach (var sprite in gameIcons)
        {
            if (sprite.name == spriteName)
            {
                return sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// A section counts as complete when it still exists in GameConfig and its completed level
    /// count equals the configured level count. The index saved is the position inside its own
    /// record's gameSections list, so several matching records can contribute the same index.
    /// </summary>
    static List<int> GetAllCompletedSectionIndexs(GameType gameType)
    {
        List<int> list = new List<int>();

        List<GameSectionsData> gameLevelDataList = GameData.Instance.mGameLevelData
            .mLevelProgress.FindAll(s => s.eGameType == gameType);
        int n = 0;
        foreach (GameSectionsData sectionsData in gameLevelDataList)
        {
            for (int i = 0; i < sectionsData.gameSections.Count; i++)
            {
                GameSectionData sectionData = sectionsData.gameSections[i];

                if (Pelvavik.GameConfig.GetSection(gameType  , sectionData.Id) != null &&
                    sectionData.GetCompletedLevelCount() ==Pelvavik.GameConfig.GetLevelsCount(gameType, sectionData.Id))
                {
                    list.Add(i);
                }
            }                
        }
        return list;
    }
}
