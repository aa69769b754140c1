/*
 * Places a pawn's label at a menu or small offset, mirrored when the sprite is flipped. The label
 * shows X when ready, otherwise the score.
 */
using UnityEngine;

public class PawnInfo : MonoBehaviour
{
    public TextMesh TextMesh;
    public Vector3 LocalPositionMenu;
    public Vector3 LocalPositionSmall;
    public Vector3 LocalPositionSmallFlip;

    bool isSmall = false;

    private void Start()
    {
        UpdateLocalPosition(isSmall);
    }

    internal void UpdateLocalPosition(bool small)
    {
        isSmall = small;
        transform.localPosition = small ? LocalPositionSmall : LocalPositionMenu;
    }

    internal void SetReadyState()
    {
        TextMesh.text = "X";
    }

    internal void UpdatePoints(int score)
    {
        TextMesh.text = score.ToString();
    }

    internal void UpdateLocalPositionFlip(bool flipX)
    {
        // This always picks a small offset, whatever isSmall holds.
        transform.localPosition = flipX ? LocalPositionSmallFlip : LocalPositionSmall;
    }
}
