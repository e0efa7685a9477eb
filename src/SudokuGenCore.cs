/*
 * Builds a complete 9x9 sudoku solution by placing the digits 1 to 9 in turn, one copy in each of
 * boxes 0 to 8, at a random legal cell of that box. Each placement is pushed on result as a
 * Status. When a box has no legal cell, the search pops placements and retries the same box while
 * skipping cells already tried there. It starts over from an empty board once backtracking has
 * crossed a digit boundary more than three times. board, result and tempValid are state shared by
 * these methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SudokuGenCore {
    /// <summary>
    /// One placement: the digit, its cell, and every cell already tried for that digit in that box,
    /// so a retry never picks them again.
    /// </summary>
    class Status {
        public int number;
        public Position pos;
        public List<Position> usedCache;

        public Status(int number, Position pos) {
            this.number = number;
            this.pos = pos;
            this.usedCache = new List<Position>();
            usedCache.Add(pos);
        }
    }

    public class Position : IEquatable<Position> {
        public int row;
        public int column;

        public Position() { }

        public Position(int line, int column) {
            this.row = line;
            this.column = column;
        }

        /// <summary>
        /// Equal positions give the same text and so the same hash, e.g. (1, 2) hashes "12".
        /// </summary>
        public override int GetHashCode() {
            return (row + string.Empty + column).GetHashCode();
        }

        public bool Equals(Position other) {
            if (other == null)
                return false;
            return row.Equals(other.row) && column.Equals(other.column);
        }

        public static float distance(Position a, Position b) {
            return Mathf.Sqrt((a.row - b.row) * (a.row - b.row) + (a.column - b.column) * (a.column - b.column));
        }
    }


    int[,] board = new int[9, 9];

    List<Status> result = new List<Status>();
    List<Status> tempValid = new List<Status>();

    public SudokuGenCore() {

    }

    /// <summary>
    /// 生成数独终局
    /// </summary>
    public int[,] gen() {

        while (true) {
            for (var i = 0; i < 9; i++) {
                for (var k = 0; k < 9; k++) {
                    board[i, k] = 0;
                }
            }
            var number = 1;
            Status firstStatus = genStatus(0, 1);
            result.Add(firstStatus);
            board[firstStatus.pos.row, firstStatus.pos.column] = firstStatus.number;
            var backup = 0;
            var isRestart = false;
            while (result.Count > 0) {
                var current = result[result.Count - 1];
                // Box index, read left to right and top to bottom; e.g. row 4, column 7 gives 1 *
                // 3 + 2 = 5. The next placement goes in the following box. After box 8 the next
                // digit starts again at box 0, and digit 9 finishing box 8 means all 81 cells are
                // set.
                int currentSection = (current.pos.row / 3 * 3 + current.pos.column / 3);
                var flag = currentSection + 1;
                if (flag >= 9) {
                    if (number == 9)
                        break;
                    flag = 0;
                    number++;
                }
                var status = genStatus(flag, number);

                if (status == null) {
                    //没有满足条件的格子,需要回退
                    while (true) {
                        //这两句的顺序不能调转
                        current = result[result.Count - 1];
                        result.RemoveAt(result.Count - 1);
                        board[current.pos.row, current.pos.column] = 0;
                        // flag was one past the popped cell's box, so decrementing it lands on
                        // that box. Wrapping below 0 steps back to box 8 of the previous digit and
                        // counts toward the restart limit.
                        flag--;
                        if (flag < 0) {
                            flag = 8;
                            number--;
                            backup++;
                        }
                        if (backup > 3) {
                            isRestart = true;
                            break;
                        }
                        status = genStatus(flag, number, current.usedCache);
                        if (status != null) {
                            // Carries forward the cells already tried, so the exclusion list grows
                            // with each retry in this box.
                            status.usedCache.AddRange(current.usedCache);
                            board[status.pos.row, status.pos.column] = status.number;
                            result.Add(status);
                            break;
                        }
                    }
                    if (isRestart)
                        break;
                } else {
                    board[status.pos.row, status.pos.column] = status.number;
                    result.Add(status);
                }
            }

            if (!isRestart)
                return board;
        }
    }

    Status genStatus(int flag, int number) {
        return genStatus(flag, number, null);
    }

    Status genStatus(int flag, int number, List<Position> usedCache) {
        tempValid.Clear();
        for (var i = 0; i < 9; i++) {
            // Maps i from 0 to 8 onto the cells of box flag; e.g. flag 5 and i 4 give row 1 + 3 =
            // 4, column 1 + 6 = 7.
            Position pos = new Position(i / 3 + flag / 3 * 3, i % 3 + flag % 3 * 3);
            if (null != usedCache && usedCache.Count != 0 && usedCache.Contains(pos))
                continue;
            if (board[pos.row, pos.column] == 0 && checkRule(pos, number)) {
                tempValid.Add(new Status(number, pos));
            }
        }
        int count = tempValid.Count;
        if (count == 0)
            return null;
        return tempValid[UnityEngine.Random.Range(0, count)];
    }

    /// <summary>
    /// Only the row and column are checked; the box cannot already hold number, because gen places
    /// each digit once per box.
    /// </summary>
    bool checkRule(Position pos, int number) {
        for (var i = 0; i < 9; i++) {
            if (board[i, pos.column] == number)
                return false;
            if (board[pos.row, i] == number)
                return false;
        }
        return true;
    }

}
