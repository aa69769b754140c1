/*
 * Shows the success or failure sprite on its renderer and clears it after ShowDuration seconds (2
 * by default) through a coroutine; each show starts its own timer, and whichever timer ends first
 * clears the renderer.
 */
using System.Collections;
using UnityEngine;

public class PawnResponseInfo : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    public Sprite SuccessSprite;
    public Sprite FailureSprite;
    public float ShowDuration = 2f;

    internal void ShowSuccess()
    {
        show(SuccessSprite);
    }

    internal void ShowFailure()
    {
        show(FailureSprite);
    }

    void show(Sprite sprite)
    {
        SpriteRenderer.sprite = sprite;
        StartCoroutine(hide());
    }

    IEnumerator hide()
    {
        yield return new WaitForSeconds(ShowDuration);
        SpriteRenderer.sprite = null;
    }
}
