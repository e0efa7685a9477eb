/*
 * Play mode for a Number Link level on top of BaseGameLevel. ResetLevel places each hint point and
 * sets its itemValueArray entry to the required line total; each added line lowers it by one and
 * each deleted line raises it, so 0 means satisfied and a negative value means too many lines.
 * noZeroPointList holds points not at 0, which ShowHint draws from, and hint lines drawn in
 * lineHintColor cannot be deleted. The level is won when all values are 0, no point has crossed
 * lines and all numbers are linked, after which input stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NumberLink
{
    public class NumberLinkGame : BaseGameLevel
    {
        private NumberLinkLevel levelData;

        private GameState gameState;

        public Color lineHintColor;

        public UnityEvent successEvent;

        public GameMessageEvent gameMesssageEvent;

        /// <summary>
        /// Solution line counts per point from the level's hints; TryLineHint compares the player's
        /// numberValueDict against it.
        /// </summary>
        private Dictionary<Point, NumberValue> numberValueHintDict = new Dictionary<Point, NumberValue>();

        /// <summary>
        /// Points whose remaining count is not 0, whether positive or negative.
        /// </summary>
        private List<Point> noZeroPointList = new List<Point>();

        private int hintLimit = 2;

        /// <summary>
        /// Number of undeletable hint lines per pointLineDict key, as recorded by SaveHint.
        /// </summary>
        private Dictionary<Vector4, int> hintPointLineDict = new Dictionary<Vector4, int>();

        protected override void Start()
        {
            base.Start();
            gameState = GameState.Started;
        }

        protected override void Update()
        {
            // Base input handling runs only while Started, so the board freezes once OnGameSuccess
            // sets Ended.
            if(gameState == GameState.Started)
            {
                base.Update();
            }
        }

        protected override void OnLineAdded(Point point, Direction direction)
        {
            base.OnLineAdded(point, direction);
            AudioManager.PlayOneShot(eAudioId.audio_sokoban_qiu);
            NumberValue numberValue = numberValueDict[point];
            GameObject itemObj = itemObjArray[point.x, point.y];
            // The decrement yields the remaining count: a hint of 3 reaches 0 after three lines
            // and -1 after a fourth, which puts the point back in noZeroPointList and posts
            // LineLimitExceeded.
            int count = -- itemValueArray[point.x,point.y];
            NumberItem.SetNumberValue(itemObj, count);
            // Success is checked only when some point reaches exactly 0.
            if(count == 0)
            {
                noZeroPointList.Remove(point);
                CheckIfSuccess();
            } else
            {
                if(!noZeroPointList.Contains(point))
                {
                    noZeroPointList.Add(point);
                }
                CheckLineLimitExceed();
            }
        }

        protected override void OnLineDeleted(Point point, Direction direction)
        {
            base.OnLineDeleted(point, direction);
            NumberValue numberValue = numberValueDict[point];
            GameObject itemObj = itemObjArray[point.x, point.y];
            // The increment undoes a line; going from -1 back to 0 also runs the success check.
            int count = ++ itemValueArray[point.x, point.y];
            NumberItem.SetNumberValue(itemObj, count);
            if (count == 0)
            {
                noZeroPointList.Remove(point);
                CheckIfSuccess();
            }
            else
            {
                if (!noZeroPointList.Contains(point))
                {
                    noZeroPointList.Add(point);
                }
                CheckLineLimitExceed();
            }
        }

        public void SetLevelData(NumberLinkLevel level)
        {
            levelData = level;
            ResetLevel();
        }

        public void ResetLevel()
        {
            // Clears any shown message first; a null level only clears the board.
            GameMessageEvent(GameMessage.None);

            if(levelData == null)
            {
                ClearItems();
                return;
            }
            SetCellSize(levelData.size);
            numberValueHintDict.Clear();
            noZeroPointList.Clear();
            for(int i = 0;i < levelData.hints.Length;i ++)
            {
                NumberValue value = levelData.hints[i];
                // Decodes the flat index: with size 5, index 13 is x 2, y 3.
                int x = value.index / cellSize;
                int y = value.index % cellSize;
                Point point = new Point(x, y);
                numberValueHintDict.Add(point, value);
                noZeroPointList.Add(point);

                GameObject itemObj = AddItem(x, y);
                NumberItem.SetNumberValue(itemObj, value.TotalValue());
                itemValueArray[x, y] = value.TotalValue();
            }
            gameState = GameState.Started;
        }

        /// <summary>
        /// Records, for each pointLineDict key, how many of its lines are undeletable hint lines;
        /// keys with none are left out. RestoreHint replays only what the last SaveHint recorded.
        /// </summary>
        public void SaveHint()
        {
            hintPointLineDict.Clear();
            foreach(var item in pointLineDict)
            {
                int count = 0;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    GameObject lineObj = item.Value[i];
                    if (!CanLineBeDeleted(lineObj))
                    {
                        count++;
                    }
                }
                if(count > 0)
                {
                    hintPointLineDict.Add(item.Key, count);
                }
            }
        }

        /// <summary>
        /// Adds each recorded count of lines back in lineHintColor, so they are locked again.
        /// </summary>
        public void RestoreHint()
        {
            foreach(var item in hintPointLineDict)
            {
                int count = item.Value;
                for(int i = 0;i < count;i ++)
                {
                    AddLineSafety(item.Key, lineHintColor);
                }
            }
        }

        public void ShowHint()
        {
            if(gameState != GameState.Started)
            {
                return;
            }
            Direction[] directions = new Direction[] { Direction.Left, Direction.Top, Direction.Right, Direction.Bottom };
            int hintCount = 0;
            int loopCount = 0;
            // Four tries per unsatisfied point bound the loop, since random picks can repeat; each
            // direction tried costs one, so with 3 such points there are at most 3 picks.
            int maxLoop = noZeroPointList.Count * 4;
            while(loopCount < maxLoop)
            {
                if(noZeroPointList.Count == 0)
                {
                    break;
                }
                int index = UnityEngine.Random.Range(0, noZeroPointList.Count);
                Point point = noZeroPointList[index];
                for(int i = 0;i < directions.Length;i ++)
                {
                    loopCount++;
                    if(TryLineHint(point, directions[i]))
                    {
                        hintCount++;
                        // Returns after hintLimit successful directions; otherwise tries continue
                        // until the bound.
                        if(hintCount >= hintLimit)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings one direction of a point to its solution count. With too many lines the excess is
        /// deleted, and when the solution wants exactly 1 the remaining line is recoloured as a
        /// hint; this branch returns true even if no neighbour is found. With too few, the missing
        /// lines are added in lineHintColor. Example: solution 2 and current 0 adds two hint lines;
        /// solution 1 and current 2 deletes one and locks the other. Equal counts return false, and
        /// a point missing from numberValueDict counts as 0 lines.
        /// </summary>
        bool TryLineHint(Point point, Direction direction)
        {
            NumberValue numberValue;
            NumberValue hintValue = numberValueHintDict[point];
            int hintCount = hintValue.GetValue(direction);
            int count = 0;
            if (numberValueDict.TryGetValue(point, out numberValue))
            {
                count = numberValue.GetValue(direction);
                if(count > hintCount)
                {
                    Point linePoint = FindPoint(point.x, point.y, direction);
                    if(linePoint != null)
                    {
                        int size = count - hintCount;
                        for(int j = 0;j < size;j ++)
                        {
                            DeleteLineSafety(point, linePoint);
                        }
                    }
                    if(hintCount == 1)
                    {
                        ChangeLineColor(point, linePoint, lineHintColor);
                    }
                    return true;
                }
            }
            if(hintCount > count)
            {
                Point linePoint = FindPoint(point.x, point.y, direction);
                if (linePoint != null)
                {
                    int size = hintCount - count;
                    for (int j = 0; j < size; j++)
                    {
                        AddLineSafety(point, linePoint, lineHintColor);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hint-coloured lines are undeletable, which locks the lines placed by ShowHint and
        /// RestoreHint.
        /// </summary>
        protected override bool CanLineBeDeleted(GameObject lineObj)
        {
            return !LineItem.HasSameColor(lineObj, lineHintColor);
        }

        protected override void OnNumberTapDown()
        {
            base.OnNumberTapDown();
            AudioManager.PlayOneShot(eAudioId.audio_shikaku_link1);
        }

        /// <summary>
        /// An over-linked point stops the check first; then any point not at 0 ends it quietly, and
        /// a crossing at a point cell posts LineCrossed. Only when every value is 0 without
        /// crossings does CheckAllNumberLinked choose between success and NumberNotAllLinked.
        /// </summary>
        private void CheckIfSuccess()
        {
            bool flag = true;
            bool crossFlag = false;
            if(CheckLineLimitExceed())
            {
                LogUtil.Log("Line limit exceeded");
                return;
            }

            for (int i = 0; flag && i < cellSize; i++)
            {
                for(int j = 0;j < cellSize;j ++)
                {
                    if(itemValueArray[i,j] != 0)
                    {
                        flag = false;
                        break;
                    } 
                    if(HasItem(i, j) && CheckLineCrossed(i, j))
                    {
                        flag = false;
                        crossFlag = true;
                        break;
                    }
                }
            }
            if(flag)
            {
                bool flag2 = CheckAllNumberLinked();
                if (flag2)
                {
                    OnGameSuccess();
                } else
                {
                    flag = false;
                    LogUtil.Log("Number not all linked");
                    GameMessageEvent(GameMessage.NumberNotAllLinked);
                }
            } else if(crossFlag)
            {
                LogUtil.Log("Line crossed");
                GameMessageEvent(GameMessage.LineCrossed);
            }
        }

        private bool CheckLineLimitExceed()
        {
            if(IsLineLimitExceed())
            {
                GameMessageEvent(GameMessage.LineLimitExceeded);
                return true;
            }
            // Posting None whenever nothing is over-linked clears an earlier message on each line
            // change.
            GameMessageEvent(GameMessage.None);
            return false;
        }

        private bool IsLineLimitExceed()
        {
            for (int i = 0; i < cellSize; i++)
            {
                for (int j = 0; j < cellSize; j++)
                {
                    if (itemValueArray[i, j] < 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void OnGameSuccess()
        {
            if(gameState == GameState.Ended)
            {
                return;
            }
            gameState = GameState.Ended;
            if(successEvent != null)
            {
                successEvent.Invoke();
            }
        }

        /// <summary>
        /// Remaining line count at the point; the guide helpers treat 0 as finished.
        /// </summary>
        public int GetPointItemValue(Point point)
        {
            return itemValueArray[point.x, point.y];
        }

        private void GameMessageEvent(GameMessage gameMessage)
        {
            if(gameMesssageEvent != null)
            {
                gameMesssageEvent.Invoke(gameMessage);
            }
        }
    }
}
