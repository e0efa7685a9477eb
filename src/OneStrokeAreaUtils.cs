/*
 * Lays out a 9-by-9 grid of node positions inside the game area panel and caches every size
 * derived from it. The area width is the panel's shorter side. The node width divides that width
 * so that nodes and half-width gaps fill it exactly, and node positions, scale and line-point
 * spacing all follow from the node width. Each getter computes its value on the first call and
 * keeps it afterwards. Zero, or the -10000 marker for the start position, means the value has not
 * been computed yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using System;
using Pelvavik;

public class OneStrokeAreaUtils : MonoBehaviour {

    public static OneStrokeAreaUtils instance;
    public GameObject gameAreaPanel;
    private Vector3 worldScreenInfo = Vector3.zero;
    private float gameAreaWidth;
    private float maxLineRenderPointDeta;
    private float nodeScale;
    public static int NODE_COUNT = 9;
    public static float CELL_ORI_WIDTH_PIXEL = 100;
    public static float NODE_PADDING = 0.5f;
    private float nodeWidth;
    private Vector3 gameAreaStartPos = new Vector2(-10000, -10000);

    private List<Vector3> nodePositions;

    // Use this for initialization
    void Awake() {
     
        instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// Converts the top-right screen corner to world space through the main camera once; later
    /// changes to the screen size are not picked up.
    /// </summary>
    public Vector3 getScreenEdgeInWorld() {
        if (worldScreenInfo.Equals(Vector3.zero))
        {
            Vector3 screenEdgePos = new Vector3(Screen.width, Screen.height, 0f);
            worldScreenInfo = Camera.main.ScreenToWorldPoint(screenEdgePos);
        }
        return worldScreenInfo;
    }

    public float getGameAreaWidth()
    {
        // If the panel has no size yet, zero is stored, so the width is computed again on the next
        // call.
        if (gameAreaWidth == 0)
        {
            RectTransform area = gameAreaPanel.GetComponent<RectTransform>();  
            this.gameAreaWidth = Mathf.Min(area.rect.width , area.rect.height);
        }
        return gameAreaWidth;
    }

    public float getMaxLineRenderPointDeta()
    {
        if (maxLineRenderPointDeta == 0)
        {
            // One eighth of a node width, so 12.5 when the node width is 100.
            maxLineRenderPointDeta = getNodeWidth() / 2 / 4;
        }
        return maxLineRenderPointDeta;
    }

    public float getNodeScale()
    {
        if (nodeScale == 0)
        {
            // Scale relative to the 100-pixel artwork cell, so a node width of 50 gives 0.5.
            nodeScale = getNodeWidth() / CELL_ORI_WIDTH_PIXEL;
        }
        return nodeScale;
    }

    public float getNodeWidth()
    {
        if (nodeWidth == 0)
        {
           // Nine nodes plus eight half-width gaps span 9 + 4.5 - 0.5 = 13 node widths, so a
           // 1300-wide area gives a node width of 100.
           nodeWidth = instance.getGameAreaWidth() / (NODE_COUNT + NODE_COUNT * NODE_PADDING - NODE_PADDING);
        }
        return nodeWidth;
    }

    public Vector3 getGameAreaStartPos()
    {
        if (gameAreaStartPos.x == -10000 && gameAreaStartPos.y == -10000) {
            RectTransform rt = gameAreaPanel.GetComponent<RectTransform>();
            // Works in the panel's local position, moving from its centre to its bottom-left
            // corner and then to the centre of the first cell.
            float startX = gameAreaPanel.transform.localPosition.x - getGameAreaWidth() / 2;
            float startY = gameAreaPanel.transform.localPosition.y - getGameAreaWidth() / 2;

            gameAreaStartPos = new Vector2(startX + getNodeWidth() / 2, startY + getNodeWidth() / 2);
        }
        return gameAreaStartPos;
    }

    public Vector3 getNodePosition(int nodeIndex)
    {
        // Positions are built once, row by row, so index = i * NODE_COUNT + j, with j along x and
        // i along y. Valid indexes are 0 to 80.
        if (nodePositions == null)
        {
            nodePositions = new List<Vector3>();
            float nodeWidth = getNodeWidth();
            for (int i = 0; i < NODE_COUNT; i++)
            {
                for (int j = 0; j < NODE_COUNT; j++)
                {
                    // With a node width of 100, index 10 (i = 1, j = 1) sits 150 right of and 150
                    // above the start position.
                    Vector3 nodePosDeta = new Vector3(j * nodeWidth + j * NODE_PADDING * nodeWidth, i * nodeWidth + i * NODE_PADDING * nodeWidth, 0);
                    this.nodePositions.Add(getGameAreaStartPos() + nodePosDeta);
                }
            }
        }
        return nodePositions[nodeIndex];
    }
}
