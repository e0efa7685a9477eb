/*
 * Palette entry: the pipe's type and openings; First or Last types count as end points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Plumber
{
    public class ViewPipeNode : MonoBehaviour
    {
        public List<EDirection> Directions;

        public EPipeType ePipeType;

        public bool IsEndPoint { get { return ePipeType == EPipeType.First || ePipeType == EPipeType.Last; } }
    }
}
