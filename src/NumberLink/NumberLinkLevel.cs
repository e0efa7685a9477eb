/*
 * Serializable puzzle record: the grid size and an array of per-cell NumberValue entries.
 */
using System;
using UnityEngine;

namespace NumberLink
{
    [Serializable]
    public class NumberLinkLevel
    {
        public int size;
        public NumberValue[] hints;
    }
}
