using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Tangram played from Home with a finger (guide level, drops, hint, reset) and its level tools.</summary>
[Collection("Engine")]
public class TangramTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>The loader's pieces in tray order, then its obstacles.</summary>
    static List<PieceController> Pieces()
    {
        return Boot.Field<List<PieceController>>(TangramLevelLoader.instance, "controllers");
    }

    /// <summary>Waits for the game scene to lay out a level.</summary>
    static List<PieceController> WaitForLevel()
    {
        Assert.True(Host.RunUntil(() => TangramLevelLoader.instance != null && Pieces().Count > 0, 30), "no Tangram level");
        Host.Run(1);
        return Pieces();
    }

    /// <summary>Home, the player's tap on Tangram and the level it opens.</summary>
    List<PieceController> FromHome()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.TANGRAM);
        return WaitForLevel();
    }

    /// <summary>With the Novice levels before it done, the tap on Novice in Tangram's section list
    /// plays the given level (1: five pieces; 2: five pieces and an obstacle).</summary>
    List<PieceController> FromSectionList(int level)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.PlayFromSections(home, GameType.TANGRAM, 0, level);
        List<PieceController> pieces = WaitForLevel();
        Assert.Equal(level, LevelManager.currentLevel);
        return pieces;
    }

    static int Completed()
    {
        return GameData.GetCompletedSectionCount(GameType.TANGRAM, Boot.Section(GameType.TANGRAM, 0));
    }

    static Vector2 ScreenPoint(Vector3 world)
    {
        return UnityEngine.Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>Middle of the piece's outline box, in its own units.</summary>
    static Vector3 Middle(PieceController piece)
    {
        List<Vector3> v = piece.getPieceData().getVertexs();
        float minX = v[0].x, maxX = v[0].x, minY = v[0].y, maxY = v[0].y;
        foreach (Vector3 p in v)
        {
            minX = Mathf.Min(minX, p.x);
            maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y);
            maxY = Mathf.Max(maxY, p.y);
        }
        return new Vector3(minX + maxX, minY + maxY) / 2;
    }

    /// <summary>A finger presses the piece at its middle and lets go where its middle lies when the
    /// piece sits, at the board's scale, with its origin at origin.</summary>
    static void Drag(PieceController piece, Vector3 origin)
    {
        Vector3 from = piece.transform.position + Middle(piece) * piece.transform.localScale.x;
        Vector3 to = origin + Middle(piece) * TangramAreaUtils.Instance.getGameMainScale().x;
        EventSystem.SimulatePointerDown(piece.gameObject, ScreenPoint(from));
        Host.Step();
        EventSystem.SimulateDrag(piece.gameObject, ScreenPoint(Vector3.Lerp(from, to, 0.5f)));
        Host.Step();
        EventSystem.SimulateDrag(piece.gameObject, ScreenPoint(to));
        EventSystem.SimulatePointerUp(piece.gameObject, ScreenPoint(to));
        Host.Step();
    }

    static bool AtCorrectPos(PieceController piece)
    {
        return !piece.isInSelectedArea() && Vector3.Distance(piece.transform.position, piece.getCorrectPos()) < 1e-3f;
    }

    [Fact]
    public void GuideLevelFromHomePlayedPieceByPieceCompletesAndSavesProgress()
    {
        List<PieceController> pieces = FromHome();
        Assert.True(LevelManager.isGuideLevel());
        Assert.Equal(0, Completed());

        // Out of turn the guide's second piece does not move.
        Drag(pieces[1], pieces[1].getCorrectPos());
        Assert.True(pieces[1].isInSelectedArea());
        foreach (PieceController piece in pieces)
        {
            Drag(piece, piece.getCorrectPos());
            Assert.True(AtCorrectPos(piece));
        }
        Host.Run(1);
        Assert.Equal(1, Completed());

        // The result screen's next button deals the next level on the same board.
        TangramLevelLoader loader = TangramLevelLoader.instance;
        Boot.Tap(UnityEngine.Object.FindObjectOfType<LevelSettleMentView>(), "nextBtn");
        Assert.True(Host.RunUntil(() => LevelManager.currentLevel == 1 && Pieces().Count == 5, 10));
        Assert.True(Pieces().TrueForAll(p => p.isInSelectedArea()));
        Assert.Same(loader, TangramLevelLoader.instance);
    }

    [Fact]
    public void SkippedGuideLetsAnyPieceMove()
    {
        List<PieceController> pieces = FromHome();
        Assert.True(TangramGuideManager.instance.isInGuideLevel());

        Boot.Tap(UnityEngine.Object.FindObjectOfType<GameView>(), "btnSkip");
        Drag(pieces[1], pieces[1].getCorrectPos());
        Assert.True(AtCorrectPos(pieces[1]));
    }

    [Fact]
    public void LevelWithObstacleCompletesWhenEachPieceIsDroppedInPlace()
    {
        List<PieceController> all = FromSectionList(2);
        // Five pieces wait in the tray; the obstacle sits on its cell.
        List<PieceController> pieces = all.FindAll(p => p.isInSelectedArea());
        Assert.Equal(5, pieces.Count);
        PieceController obstacle = Assert.Single(all.FindAll(p => !p.isInSelectedArea()));
        Assert.True(AtCorrectPos(obstacle));
        Drag(obstacle, obstacle.getCorrectPos() + Vector3.left);
        Assert.True(AtCorrectPos(obstacle));

        foreach (PieceController piece in pieces)
        {
            Assert.Equal(2, Completed());
            Drag(piece, piece.getCorrectPos());
            Assert.True(AtCorrectPos(piece));
        }
        Host.Run(1);
        Assert.Equal(3, Completed());
    }

    [Fact]
    public void DropOntoAnotherPieceOrPastTheEdgeGoesBackToTheTray()
    {
        List<PieceController> pieces = FromSectionList(1);
        // A piece with room to move one cell over on the board; the others fill all but its place.
        float cell = TangramAreaUtils.Instance.getGameMainScale().x;
        Vector3[] offsets = { Vector3.left, Vector3.right, Vector3.up, Vector3.down };
        Vector3 offset = Vector3.zero;
        PieceController moved = pieces.Find(p => (offset = Array.Find(offsets, o => Inside(p, p.getCorrectPos() + o * cell))) != Vector3.zero);
        foreach (PieceController piece in pieces)
            if (piece != moved) Drag(piece, piece.getCorrectPos());

        Drag(moved, moved.getCorrectPos() + offset * cell);
        Assert.True(moved.isInSelectedArea());
        Assert.Equal(moved.getSelectAreaPos(), moved.transform.position);

        Drag(moved, moved.getCorrectPos() + new Vector3(0, 20 * cell));
        Assert.True(moved.isInSelectedArea());
        Host.Run(1);
        Assert.Equal(1, Completed());
    }

    /// <summary>True when the piece with its origin at origin lies on the board.</summary>
    static bool Inside(PieceController piece, Vector3 origin)
    {
        Vector2 start = TangramAreaUtils.Instance.getGameMainStartXY();
        float width = TangramAreaUtils.Instance.getGameMainWidth(), cell = TangramAreaUtils.Instance.getGameMainScale().x;
        return piece.getPieceData().getVertexs().TrueForAll(v =>
        {
            Vector3 p = origin + v * cell;
            return p.x > start.x - 1e-3f && p.x < start.x + width + 1e-3f && p.y > start.y - 1e-3f && p.y < start.y + width + 1e-3f;
        });
    }

    [Fact]
    public void HintPlacesTheFirstMisplacedPieceAndResetKeepsIt()
    {
        List<PieceController> pieces = FromSectionList(1);
        Drag(pieces[0], pieces[0].getCorrectPos());
        GameView view = UnityEngine.Object.FindObjectOfType<GameView>();

        Boot.Tap(view, "btnHint");
        Assert.True(AtCorrectPos(pieces[0]));
        Assert.True(AtCorrectPos(pieces[1]));
        Assert.Equal(new List<int> { 1 }, TangramLevelLoader.instance.hintedIndex);
        Assert.True(pieces[2].isInSelectedArea());

        // Reset deals the tray again; the hinted piece stays in place and cannot be moved.
        Boot.Tap(view, "btnReset");
        Host.Step();
        pieces = Pieces();
        Assert.True(pieces[0].isInSelectedArea());
        Assert.True(AtCorrectPos(pieces[1]));
        Drag(pieces[1], pieces[1].getCorrectPos() + Vector3.left);
        Assert.True(AtCorrectPos(pieces[1]));
    }

    /// <summary>Opens the level design tool.</summary>
    TangramLevelSelector Editor()
    {
        Boot.Fresh(dataPath);
        Host.LoadFirstScene("TangramLevelSelector");
        Host.Step();
        return TangramLevelSelector.instance;
    }

    [Fact]
    public void InsertMovesALevelToTheLaterPositionTyped()
    {
        TangramLevelSelector selector = Editor();
        Boot.Type(selector.pieceCount, "3");
        Boot.Tap(selector, "generateNewData");
        LevelData a = selector.levels[0], b = selector.levels[1], c = selector.levels[2];
        Boot.Type(selector.oriIndexText, "1");
        Boot.Type(selector.newIndexText, "3");

        Boot.Tap(selector, "insert");
        Assert.Equal(new[] { b, c, a }, selector.levels.GetRange(0, 3));
    }

    [Fact]
    public void GeneratedLevelsCutTheBoardIntoTheAskedNumberOfPiecesWithoutOverlap()
    {
        TangramLevelSelector selector = Editor();
        Boot.Type(selector.pieceCount, "8");
        // Ten presses: of 8 pieces, about one level in 200 came out with a piece folded onto itself.
        for (int press = 0; press < 10; press++) Boot.Tap(selector, "generateNewData");

        Assert.Equal(2000, selector.levels.Count);
        foreach (LevelData level in selector.levels)
        {
            Assert.Equal(8, level.getPieces().Count);
            // Each piece's triangles cover its outline's area, and no two triangles of the board overlap.
            List<Vector2[]> triangles = new List<Vector2[]>();
            foreach (TangramPieceData piece in level.getPieces())
            {
                Vector3 centre = new Vector3(piece.getCenterIndex() % 10 + 0.5f, piece.getCenterIndex() / 10 + 0.5f);
                List<Vector2> corners = piece.getVertexs().ConvertAll(v => (Vector2)(v + centre));
                int[] t = piece.getTriangles();
                float area = 0;
                for (int i = 0; i < t.Length; i += 3)
                {
                    triangles.Add(new[] { corners[t[i]], corners[t[i + 1]], corners[t[i + 2]] });
                    area += Math.Abs(Area(triangles[triangles.Count - 1]));
                }
                Assert.Equal(Math.Abs(Area(corners)), area, 3);
            }
            for (int i = 0; i < triangles.Count; i++)
                for (int j = i + 1; j < triangles.Count; j++)
                    Assert.True(Overlap(triangles[i], triangles[j]) < 0.001f, "overlapping pieces");
        }
    }

    static float Cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }

    /// <summary>The signed area of a polygon, positive when counter-clockwise.</summary>
    static float Area(IList<Vector2> polygon)
    {
        float sum = 0;
        for (int i = 0; i < polygon.Count; i++) sum += Cross(polygon[i], polygon[(i + 1) % polygon.Count]);
        return sum / 2;
    }

    /// <summary>The area two triangles share: the first clipped by each edge of the second in turn.</summary>
    static float Overlap(Vector2[] a, Vector2[] b)
    {
        if (Area(b) < 0) b = new[] { b[2], b[1], b[0] };
        List<Vector2> clipped = new List<Vector2>(a);
        for (int i = 0; i < 3 && clipped.Count > 0; i++)
        {
            Vector2 p = b[i], q = b[(i + 1) % 3];
            List<Vector2> kept = new List<Vector2>();
            for (int j = 0; j < clipped.Count; j++)
            {
                Vector2 s = clipped[j], e = clipped[(j + 1) % clipped.Count];
                float ds = Cross(q - p, s - p), de = Cross(q - p, e - p);
                if (ds >= 0) kept.Add(s);
                if (ds * de < 0) kept.Add(s + (e - s) * (ds / (ds - de)));
            }
            clipped = kept;
        }
        return Math.Abs(Area(clipped));
    }

    /// <summary>Clicks the editor's grid nodes at (column, row) points in turn.</summary>
    static void ClickNodes(params int[] points)
    {
        for (int i = 0; i < points.Length; i += 2)
            Boot.Tap(TangramLevelGenerator2.instance.nodes[points[i + 1]][points[i]], "OnNodeClicked");
    }

    /// <summary>Presses and releases a mouse button at a point of the editor's grid.</summary>
    static void MouseClick(int button, Vector2 gridPoint)
    {
        Vector3[] corners = new Vector3[4];
        UnityEngine.Object.FindObjectOfType<TouchManager>().cellAreaPanel.GetComponent<RectTransform>().GetWorldCorners(corners);
        float cell = (corners[3].x - corners[0].x) / TangramAreaUtils.CELL_COUNT;
        Input.SetMousePosition(ScreenPoint(corners[0] + (Vector3)gridPoint * cell));
        Input.SetMouseButton(button, true);
        Host.Step();
        Input.SetMouseButton(button, false);
        Host.Step();
    }

    [Fact]
    public void ClosedPolygonsDrawnInTheEditorBecomeTheLevelsPiecesAndObstacles()
    {
        TangramLevelSelector selector = Editor();
        Boot.Type(selector.pieceCount, "4");
        Boot.Tap(selector, "generateNewData");
        Boot.Tap(selector.ScrollList.content.GetChild(0), "modifyButtonClicked");
        Host.Run(0.5f);
        TangramLevelGenerator2 editor = TangramLevelGenerator2.instance;
        // Each of the 11 x 11 grid's 220 edges is drawn once from each end.
        Assert.Equal(440, editor.cellLines.transform.childCount);

        // The left half drawn clockwise is stored counter-clockwise.
        ClickNodes(0, 0, 0, 10, 5, 10, 5, 0, 0, 0);
        TangramPieceData left = Assert.Single(editor.pieceDatas);
        Assert.Equal(new List<Vector3> { new Vector3(5, 0), new Vector3(5, 10), new Vector3(0, 10), new Vector3(0, 0) }, left.getVertexs());
        ClickNodes(5, 0, 10, 0, 10, 10, 5, 10, 5, 0);
        Assert.Equal(2, editor.pieceDatas.Count);

        // Right-click undoes the closing click, which reopens the right half; clicking it closed again.
        MouseClick(1, new Vector2(5, 0));
        Assert.Single(editor.pieceDatas);
        ClickNodes(5, 0);
        Assert.Equal(2, editor.pieceDatas.Count);

        // In obstacle mode a click inside the right half marks it.
        editor.zhangai.isOn = true;
        MouseClick(0, new Vector2(9, 3));
        Boot.Tap(editor, "save");

        LevelData level = selector.levels[0];
        Assert.Same(left, Assert.Single(level.getPieces()));
        Assert.Single(level.getObstaclePieces());
        Assert.Equal(5 * 10 + 8, level.getObstaclePieces()[0].getCenterIndex());
        Assert.False(selector.modifyPanel.activeSelf);
    }
}
