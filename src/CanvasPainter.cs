/*
 * Draws a trail behind one pawn from a fixed pool of path sprites. InitializePainter fills the
 * pool and ReinitPainter hides every sprite. Update moves the next pooled sprite to the pawn once
 * it has moved far enough, wrapping round to reuse the oldest.
 */
using UnityEngine;

public class CanvasPainter : MonoBehaviour
{
    public float minDistance = 1f;
    public int PathsMax = 1000;
    [System.NonSerialized]
    public Pawn PaintingPawn;
    public GameObject PathContainer;
    public SpriteRenderer PathPrefab;

    private int currentIndex;
    private Vector3 lastPostion = Vector3.one;

    internal void InitializePainter()
    {
        var childCount = PathContainer.transform.childCount;
        // This only tops the pool up to PathsMax, so a second call creates nothing once the
        // container is full.
        for (var i = childCount; i < PathsMax; i++)
            Instantiate(PathPrefab, PathContainer.transform);

        currentIndex = 0;
    }

    internal void ReinitPainter()
    {
        currentIndex = 0;
        foreach (Transform child in PathContainer.transform)
            child.gameObject.SetActive(false);

        lastPostion = Vector3.one;
    }

    void Update()
    {
        if (PaintingPawn == null)
        {
            return;
        }
        // Calculate position to check
        var currPos = PaintingPawn.transform.position;
        var point = new Vector3(currPos.x, currPos.y, 0f);

        // lastPostion starts at (1,1,1), and its z of 1 skips this check, so the first point is
        // always placed.
        if (lastPostion.z == 0 && Vector3.Distance(point, lastPostion) < minDistance)
            return;

        if (!PaintingPawn.PlayerController.actionButtonDown)
        {
            // Instantiate sprite at position
            var childIndex = (currentIndex++) % PathsMax;
            var child = PathContainer.transform.GetChild(childIndex);
            child.transform.localPosition = point;
            child.gameObject.SetActive(true);
        }

        lastPostion = point;
    }
}
