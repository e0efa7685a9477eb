using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Plumber
{
    /// <summary>
    /// The editor's lines for the drawn edges: one line per pair of cells, kept until removed.
    /// </summary>
    public class DrawLineManager : MonoSingleton<DrawLineManager>
    {
        private readonly List<InnerConnector> connectors = new List<InnerConnector>();

        /// <summary>
        /// The line between two cells, drawn if there is none yet.
        /// </summary>
        public InnerConnector DrawLine(EColor eColor, int source, int destination)
        {
            InnerConnector connector = connectors.Find(c => (c.Source == source && c.Destination == destination)
                || (c.Source == destination && c.Destination == source));
            if (connector != null)
            {
                return connector;
            }
            RectTransform from = PipePoint.PipePoints.Find(s => s.Value == source).GetComponent<RectTransform>();
            RectTransform to = PipePoint.PipePoints.Find(s => s.Value == destination).GetComponent<RectTransform>();
            return DrawLine(eColor, from, to, source, destination, PipeColor.ToColor(eColor));
        }

        /// <summary>
        /// Draws a line of a colour from the centre of one cell to the centre of the other.
        /// </summary>
        public InnerConnector DrawLine(EColor eColor, RectTransform from, RectTransform to, int source, int destination, Color color)
        {
            GameObject line = new GameObject(string.Format("Line_{0}_{1}", source, destination), typeof(RectTransform), typeof(Image));
            line.transform.SetParent(transform);
            line.transform.position = (from.position + to.position) / 2;
            line.GetComponent<Image>().color = color;
            InnerConnector connector = new InnerConnector(source, destination, line);
            connectors.Add(connector);
            return connector;
        }

        public List<InnerConnector> GetInnerConnectors()
        {
            return new List<InnerConnector>(connectors);
        }

        public void RemoveLine(InnerConnector connector)
        {
            Destroy(connector.Line);
            connectors.Remove(connector);
        }

        public void Clear()
        {
            foreach (InnerConnector connector in connectors)
            {
                Destroy(connector.Line);
            }
            connectors.Clear();
        }
    }
}
