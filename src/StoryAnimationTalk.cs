using UnityEngine;

/// <summary>
/// One line of a story dialogue, queued in UIController.storyTalk and played by PlayStoryTalk:
/// after delay seconds the text shows in the bubble on side, with the speaker's name sprite, and
/// the voice plays; the bubble stays up for duration seconds. A voice-only line has no text and
/// shows no bubble.
/// </summary>
public class StoryAnimationTalk
{
    public enum Side
    {
        Left,
        Right,
    }

    public Side side;
    public string text;
    public string voicePath;
    /// <summary>
    /// A picture beside the name; every caller passes null and the dialogue view has no place for
    /// it.
    /// </summary>
    public Sprite headSprite;
    public Sprite nameSprite;
    public float delay;
    public float duration;

    public StoryAnimationTalk(Side side, string text, string voicePath, Sprite headSprite, Sprite nameSprite,
        float delay, float duration)
    {
        this.side = side;
        this.text = text;
        this.voicePath = voicePath;
        this.headSprite = headSprite;
        this.nameSprite = nameSprite;
        this.delay = delay;
        this.duration = duration;
    }

    public StoryAnimationTalk(string voicePath, float delay, float duration)
    {
        this.voicePath = voicePath;
        this.delay = delay;
        this.duration = duration;
    }
}
