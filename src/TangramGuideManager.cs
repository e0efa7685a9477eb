/*
 * Runs the guide-level tutorial: a hand animation from a piece's selection-area position to its
 * correct position, plus a flashing outline of that piece's shape at its target. init supplies the
 * piece list, and currentIndex walks it in order. increaseIndex advances the index and rebuilds
 * the outline, while playAnim starts the hand. skipGuide sets isSkipNewbie, which isInGuideLevel
 * checks, so guidance stops for the rest of the level. The static instance is set in Awake and
 * cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TangramGuideManager : MonoBehaviour
{
    public static TangramGuideManager instance;

    public MeshFilter meshFilter;

    public MeshRenderer meshRenderer;

    /// <summary>
    /// Position in controllers of the piece the player should place next.
    /// </summary>
    private int currentIndex = 0;

    public GameObject GuidePiecePanel;

    public TangramLevelLoader levelLoader;

    List<PieceController> controllers = new List<PieceController>();

    //[必选]将手指预制件拖给这个参数
    public GameObject fingerIns;
    public GuideHand guideHand;

    private Sequence tweenSequence;
    private Sequence shineSequence;

    private bool isSkipNewbie;

    void Awake()
    {
        instance = this;
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    void OnDestroy()
    {
        instance = null;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void init(List<PieceController> controllers)
    {
        this.controllers = controllers;
    }

    public void playAnim()
    {
        if (!isInGuideLevel() || currentIndex >= controllers.Count || isSkipNewbie)
        {
            return;
        }

        PieceController controller = controllers[currentIndex];
        Vector3 startPos = controller.getSelectAreaPos();
        // A running hand animation is left alone rather than restarted.
        if (guideHand.IsAnimRunning())
        {
            return;
        }
        // The finger's own z is kept so the hand stays at its depth while moving in x and y.
        Vector3 from = new Vector3(startPos.x, startPos.y, fingerIns.transform.position.z);
        Vector3 pieceCorrectPos = controller.getCorrectPos();
        Vector3 to = new Vector3(pieceCorrectPos.x, pieceCorrectPos.y, fingerIns.transform.position.z);

        guideHand.StartMoveAnimCoroutine(new Vector3[] { from, to }, 1, 1);
        // The outline is built here only on the first play; afterwards increaseIndex rebuilds it.
        if (shineSequence == null)
        {
            generatePieceAnim();
        }
    }

    public void increaseIndex()
    {
        currentIndex++;
        if (!isInGuideLevel() || currentIndex >= controllers.Count || isSkipNewbie)
        {
            return;
        }
        generatePieceAnim();
    }

    private void generatePieceAnim()
    {
        Mesh mesh = meshFilter.mesh;
        // Clearing first lets the new vertex array differ in size without clashing with the old
        // triangle indices.
        mesh.Clear();
        // Past the last piece the mesh stays empty, hiding the outline.
        if (currentIndex >= controllers.Count)
        {
            return;
        }
        PieceController controller = controllers[currentIndex];
        TangramPieceData data = controller.getPieceData();
        mesh.vertices = data.getVertexs().ToArray();
        mesh.triangles = data.getTriangles();
        GuidePiecePanel.transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
        this.GuidePiecePanel.transform.position = controller.getCorrectPos();
        // The previous loop is killed so only one fade tween drives the material.
        if (shineSequence != null)
        {
            shineSequence.Kill();
        }
        shineSequence = DOTween.Sequence();
        Color shadowColor = levelLoader.shadowColors[levelLoader.colorsIndex[currentIndex]];
        // Alpha is forced to 1 so the fade starts from a fully opaque shadow colour of this piece.
        meshRenderer.material.color = new Color(shadowColor.r, shadowColor.g, shadowColor.b, 1);
        // Fades alpha to 0 over one second and back, looping without end until killed.
        shineSequence.Append(
            meshRenderer.material.DOFade(0, 1).SetLoops(-1, LoopType.Yoyo)
        ).SetLoops(-1, LoopType.Yoyo);
    }

    public bool isInGuideLevel()
    {
        return LevelManager.isGuideLevel() && !isSkipNewbie;
    }

    public bool isCurrentPiece(int pieceIndex)
    {
        // Once every piece is done, no piece counts as current.
        if (currentIndex >= controllers.Count)
        {
            return false;
        }
        PieceController controller = controllers[currentIndex];
        return controller.getIndex() == pieceIndex;
    }

    public void stopAnim()
    {
        if (!isInGuideLevel())
        {
            return;
        }
        guideHand.StopGuideAnim();
    }

    public void skipGuide()
    {
        if (isInGuideLevel())
        {
            stopAnim();
            isSkipNewbie = true;
            if (shineSequence != null)
            {
                shineSequence.Kill();
            }
            // Transparent white hides the outline after the tween is stopped.
            meshRenderer.material.color = new Color(1, 1, 1, 0);
        }
    }
}
