/*
 * Runs one number-link level in the game scene. It loads either a guide level or a normal level
 * into NumberLinkGame, answers the hint, reset and skip-guide events that arrive through
 * HUIEventHelper, and turns the game's GameMessage values into localized text. On guide levels, a
 * GuideHand object and an ILevelGuideHelper chosen by guide index drive the tutorial, and
 * isGuideLevel decides which message keys are shown. A static instance lets NumberLinkLevelManager
 * ask the live controller to reload its level. On success it records the guide level as done,
 * disables the view buttons and reports completion half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NumberLink
{
    public class NumberLinkGameController : MonoBehaviour
    {
        public NumberLinkGame numberLinkGame;
        public GameObject handPrefab;
        public Text textMessage;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so RefreshLevelData returns false whenever no
        /// controller is alive.
        /// </summary>
        static NumberLinkGameController instance;

        private bool isGuideLevel;
        private GameObject handObj;
        private GuideHand guideHand;
        private int guideType;
        private ILevelGuideHelper levelGuideHelper;

        void Awake()
        {
            instance = this;

            HUIEventHelper.AddHintListener(ShowLevelHint);
            HUIEventHelper.AddResetListener(ResetLevel);
            HUIEventHelper.AddSkipGuideListener(SkipGuide);
        }

        void Start()
        {
            // InitLevel is called by name after 0.1 seconds, so renaming it breaks this call
            // without a compile error.
            Invoke("InitLevel", 0.1f);
        }

        void OnDestroy()
        {
            instance = null;

            HUIEventHelper.RemoveHintListener(ShowLevelHint);
            HUIEventHelper.RemoveResetListener(ResetLevel);
            HUIEventHelper.RemoveSkipGuideListener(SkipGuide);
        }

        // Update is called once per frame
        void Update()
        {
            if (isGuideLevel)
            {
                if (Input.GetMouseButtonDown(0))
                {

                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // When the primary mouse button is released on a guide level, the guide helper
                    // replays its guide with a delay of 1.
                    ShowLevelGuide(1);
                }
            }
        }

        private void InitLevel()
        {
            if (LevelManager.isGuideLevel())
            {
                isGuideLevel = true;
                numberLinkGame.SetLevelData(NumberLinkLevelManager.GetGuideLevelData());
                InitLevelGuide();
            }
            else
            {
                isGuideLevel = false;
                numberLinkGame.SetLevelData(NumberLinkLevelManager.GetLevelData());
            }
        }

        public void ResetLevel(HUIEvent ev)
        {
            // Hint state is saved before the reset and restored after it, so it survives the
            // reset.
            numberLinkGame.SaveHint();
            numberLinkGame.ResetLevel();
            numberLinkGame.RestoreHint();

            if (isGuideLevel && levelGuideHelper != null)
            {
                // On guide levels the guide line is added again after the board has been reset.
                levelGuideHelper.AddGuideLine();
            }
        }

        public void ShowLevelHint(HUIEvent ev)
        {
            numberLinkGame.ShowHint();
        }

        private void SkipGuide(HUIEvent ev)
        {
            // This is cleared before the None message is sent, so OnGameMessage empties the text
            // instead of showing guide text again.
            isGuideLevel = false;
            // The hand exists only once a guide level has been played.
            if (guideHand != null)
            {
                guideHand.StopGuideAnim();
            }
            numberLinkGame.ClearLockPoints();
            OnGameMessage(GameMessage.None);
        }

        public void OnGameMessage(GameMessage gameMessage)
        {
            // LineLimitExceeded picks a different key on guide levels. Messages not listed here
            // leave the current text as it is.
            switch (gameMessage)
            {
                case GameMessage.None:
                    if (isGuideLevel)
                    {
                        ShowGuidetext();
                    }
                    else
                    {
                        textMessage.text = string.Empty;
                    }
                    break;
                case GameMessage.LineCrossed:
                    SetTextWithKey("str_Linecannotbe");
                    break;
                case GameMessage.LineLimitExceeded:
                    if (isGuideLevel)
                    {
                        SetTextWithKey("str_Tapoveraline");
                    }
                    else
                    {
                        SetTextWithKey("str_Tapoveraline1");
                    }
                    break;
                case GameMessage.NumberNotAllLinked:
                    SetTextWithKey("str_Allnumbersmu");
                    break;
            }
        }

        public void OnGameSuccess()
        {
            // This only records anything while NumberLinkLevelManager.IsGuideLevel holds. Normal
            // levels go straight on to the buttons and the coroutine.
            NumberLinkLevelManager.SetForceGuideLevelDone();
            HUIEventHelper.DisableGameViewButtons();
            StartCoroutine(GameSuccessCoroutine());
        }

        IEnumerator GameSuccessCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            LevelManager.levelComplete();
        }

        /// <summary>
        /// NumberLinkLevelManager.RefreshLevelData calls this to re-run InitLevel on the live
        /// controller.
        /// </summary>
        public static bool RefreshLevelData()
        {
            if (instance != null)
            {
                instance.InitLevel();
                return true;
            }
            return false;
        }

        private void InitLevelGuide()
        {
            // The hand is created once and reused, so calling InitLevel again on a guide level
            // spawns no extra hands.
            if (guideHand == null)
            {
                handObj = GameObject.Instantiate(handPrefab);
                guideHand = handObj.GetComponent<GuideHand>();
            }
            // Guide index 0 and 1 select the two tutorial helpers. Any other index falls back to
            // an empty helper and logs an error.
            int guideLevelIndex = NumberLinkLevelManager.GetGuideLevelIndex();
            if (guideLevelIndex == 0)
            {
                levelGuideHelper = new LevelGuideHelper1(numberLinkGame, guideHand);
                SetTextWithKey("str_Slidetolink2");
            }
            else if (guideLevelIndex == 1)
            {
                levelGuideHelper = new LevelGuideHelper2(numberLinkGame, guideHand);
                SetTextWithKey("str_Tapoveraline");
            }
            else
            {
                levelGuideHelper = new EmptyLevelGuideHelper(numberLinkGame, guideHand);
                LogUtil.LogError("Unexcepted guide level for number link");
            }

            levelGuideHelper.InitLevelGuide();
            ShowLevelGuide(0.5f);
        }

        private void ShowLevelGuide(float delay)
        {
            levelGuideHelper.ShowLevelGuide(delay);
        }

        private void ShowGuidetext()
        {
            // Only the first guide level keeps a standing instruction. The other guide levels show
            // no text when there is no message.
            int guideLevelIndex = NumberLinkLevelManager.GetGuideLevelIndex();
            if (guideLevelIndex == 0)
            {
                SetTextWithKey("str_Slidetolink2");
            }
            else
            {
                textMessage.text = string.Empty;
            }
        }

        private void SetTextWithKey(string key)
        {
            // Adds a MultiText component on first use and passes it both the key and its localized
            // string.
            Utils.GetOrAddComponent<MultiText>(textMessage.gameObject).SetFixedText(key, MultiUtils.GetString(key));
        }
    }
}
