/*
 * Holds one avatar slot's sprite, sounds and text, and remembers the scene sprite as its default.
 */
using UnityEngine;

public class AvatarPlace : MonoBehaviour {

	public SpriteRenderer SpriteRenderrer;
    public AudioSource ConfirmSource;
    public AudioSource SelectSource;
    public Sprite ArrowsSprite;
    public TextMesh PlayerInfo;

    public Sprite DefaultSprite { get; internal set; }

	// Use this for initialization
	void Awake () {
        DefaultSprite = SpriteRenderrer.sprite;
        PlayerInfo.text = string.Empty;
	}
}
