/*
 * Turns a solved grid into a puzzle with a single solution by blanking randomly chosen filled
 * cells one at a time. After each blank, isSingleResult solves a copy. It first fills cells that
 * have only one candidate, and if cells remain it tries every combination of their candidates,
 * stopping at a second valid filling. If a blank allows two solutions, the whole attempt restarts
 * from the solved grid. org is only read, and board holds the working result.
 */
using System.Collections.Generic;
using UnityEngine;

public class SudokuGenEmpty {

    int[,] board = new int[9, 9];
    int[,] org;
    float time;
    public SudokuGenEmpty(int[,] Board) {
        this.org = Board;
        this.time = Time.realtimeSinceStartup;
    }

    public int[,] empty(int emptyCount) {

        for (var i = 0; i < 9; i++) {
            for (var k = 0; k < 9; k++) {
                board[i, k] = org[i, k];
            }
        }
        List<SudokuGenCore.Position> all = new List<SudokuGenCore.Position>();
        for (var i = 0; i < 9; i++) {
            for (var k = 0; k < 9; k++) {
                if (board[i, k] != 0)
                    all.Add(new SudokuGenCore.Position(i, k));
            }
        }
        // A blank is kept only while the puzzle stays unique; one failure discards every blank
        // made so far instead of trying another cell.
        var count = emptyCount;
        bool result = true;
        while (count > 0) {
            int r = UnityEngine.Random.Range(0, all.Count);
            SudokuGenCore.Position pos = all[r];
            // Removing the chosen cell from all means each cell is blanked at most once per
            // attempt.
            all.RemoveAt(r);
            board[pos.row, pos.column] = 0;
            if (isSingleResult()) {
                count--;
            } else {
                result = false;
                break;
            }
        }
        if (!result) {
            LogUtil.LogError("retry +1");
            // Starts a fresh attempt; empty recopies org into board, so the blanks from the failed
            // attempt are dropped.
            return empty(emptyCount);
        }
            
        return board;
    }

    bool isSingleResult() {
        
        int[,] boardTemp = new int[9, 9];
        for (var i = 0; i < 9; i++) {
            for (var k = 0; k < 9; k++) {
                boardTemp[i, k] = board[i, k];
            }
        }
        List<SudokuGenCore.Position> emptyPos = new List<SudokuGenCore.Position>();
        List<List<int>> emptyPossibleNumber = new List<List<int>>();
        while (true) {
            //填充每个格子的可填充数值
            emptyPos.Clear();
            emptyPossibleNumber.Clear();
            for (var i = 0; i < 9; i++) {
                for (var k = 0; k < 9; k++) {
                    if (boardTemp[i, k] == 0) {
                        emptyPos.Add(new SudokuGenCore.Position(i, k));
                        emptyPossibleNumber.Add(getPossibleNumber(i, k, boardTemp));
                    }
                }
            }
            int emptyCount = emptyPos.Count;
            bool resolved = false;
            //检查是否有可填充数值为1的格子
            for (var i = emptyCount - 1; i >= 0; i--) {
                if (emptyPossibleNumber[i].Count == 1) {
                    resolved = true;
                    var pos = emptyPos[i];
                    boardTemp[pos.row, pos.column] = emptyPossibleNumber[i][0];
                    emptyPossibleNumber.RemoveAt(i);
                    emptyPos.RemoveAt(i);
                }
            }

            // If singles fill every cell, the puzzle is forced and counts as unique. A pass that
            // fills nothing leaves the remaining cells to enumeration.
            if (emptyPos.Count == 0)
                return true;
            if (!resolved)
                break;
        }
        //排列组合
        int[] permutation = new int[emptyPos.Count];
        // permutation[i] is an index into cell i's candidate list; together the indexes form a
        // mixed-radix counter over every combination.
        for (var i = 0; i < permutation.Length; i++) {
            permutation[i] = 0;
        }
        int result = 0;
        List<int> tempPermutation = new List<int>();
        while (true) {
            tempPermutation.Clear();
            for (var i = 0; i < permutation.Length; i++) {
                tempPermutation.Add(emptyPossibleNumber[i][permutation[i]]);
            }
            int[,] tempBoard = new int[9, 9];
            for (var i = 0; i < 9; i++) {
                for (var k = 0; k < 9; k++) {
                    tempBoard[i, k] = boardTemp[i, k];
                }
            }
            var emptyCount2 = emptyPos.Count;
            for (var k = 0; k < emptyCount2; k++) {
                tempBoard[emptyPos[k].row, emptyPos[k].column] = tempPermutation[k];
            }
            bool isValid = true;
            // Each guessed value is checked against the otherwise filled grid with its own cell
            // cleared, so any clash in a row, column or box rejects the combination.
            for (var k = 0; k < emptyCount2; k++) {
                tempBoard[emptyPos[k].row, emptyPos[k].column] = 0;
                if (isValidNumber(emptyPos[k].row, emptyPos[k].column, tempPermutation[k], tempBoard)) {
                    tempBoard[emptyPos[k].row, emptyPos[k].column] = tempPermutation[k];
                } else {
                    isValid = false;
                    break;
                }
            }
            if (isValid) {
                result++;
                // A second valid filling shows there is more than one solution, so the search
                // stops early.
                if (result >= 2)
                    return false;
            }
            // The last combination has every index at its maximum; reaching it with fewer than two
            // valid fillings returns true.
            bool isBreak = true;
            for (var i = 0; i < permutation.Length; i++) {
                if (permutation[i] != emptyPossibleNumber[i].Count - 1) {
                    isBreak = false;
                    break;
                }
            }
            if (isBreak)
                return true;
            // Increments the counter with index 0 as the lowest digit; e.g. candidate counts [2,
            // 3] visit [0,0], [1,0], [0,1], [1,1], [0,2], [1,2].
            for (var i = 0; i < emptyCount2; i++) {
                if (permutation[i] < emptyPossibleNumber[i].Count - 1) {
                    permutation[i]++;
                    break;
                } else {
                    permutation[i] = 0;
                }
            }
        }
    }

    List<int> getPossibleNumber(int row, int column, int[,] boardTemp) {
        List<int> list = new List<int>();
        for (var i = 1; i < 10; i++) {
            if (isValidNumber(row, column, i, boardTemp)) {
                list.Add(i);
            }
        }
        return list;
    }

    bool isValidNumber(int row, int column, int number, int[,] boardTemp) {
        for (var i = 0; i < 9; i++) {
            if (boardTemp[row, i] == number) {
                return false;
            }
            if (boardTemp[i, column] == number) {
                return false;
            }
            // Box index of the cell, through which i walks all nine cells of that box; e.g. row 4,
            // column 7 gives box 5, which spans rows 3 to 5 and columns 6 to 8.
            int parent = row / 3 * 3 + column / 3;
            if (boardTemp[i / 3 + parent / 3 * 3, i % 3 + parent % 3 * 3] == number) {
                return false;
            }
        }
        return true;
    }
}
