using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads loose PNGs from the streaming assets folder. It declares no Start, Awake or Init, since
/// subclasses declare their own.
/// </summary>
public class BaseLoad : MonoBehaviour
{
    /// <summary>
    /// path is relative to the streaming assets folder, e.g. "UI/LoadingView/loading.png". The
    /// texture is named after its file without extension and belongs to the caller. onLoaded gets
    /// null when the file is missing or not an image.
    /// </summary>
    public IEnumerator LoadTexture(string path, Action<Texture2D> onLoaded)
    {
        string fullPath = Application.streamingAssetsPath + "/" + path;
        // The load always takes at least one frame, so callers never get the texture in the frame
        // they asked for it.
        yield return null;

        Texture2D texture = null;
        if (File.Exists(fullPath))
        {
            texture = new Texture2D(2, 2);
            if (texture.LoadImage(File.ReadAllBytes(fullPath)))
            {
                texture.name = Path.GetFileNameWithoutExtension(fullPath);
            }
            else
            {
                Destroy(texture);
                texture = null;
            }
        }
        if (texture == null)
        {
            Debug.LogWarning("BaseLoad: cannot load " + fullPath);
        }

        if (onLoaded != null)
        {
            onLoaded(texture);
        }
    }

    /// <summary>
    /// The image gets a sprite over the whole texture, and with setNativeSize its size becomes the
    /// texture's before done runs. When loading fails the image keeps its sprite and done is not
    /// called.
    /// </summary>
    public IEnumerator LoadSpriteAndReplace(string path, Image img, bool setNativeSize, Action<Texture2D> done = null)
    {
        Texture2D texture = null;
        yield return StartCoroutine(LoadTexture(path, (t) => { texture = t; }));
        if (texture == null)
        {
            yield break;
        }

        img.sprite = CreateSprite(texture);
        if (setNativeSize)
        {
            img.SetNativeSize();
        }

        if (done != null)
        {
            done(texture);
        }
    }

    /// <summary>
    /// Same as the Image form, for a sprite in the world.
    /// </summary>
    public IEnumerator LoadSpriteAndReplace(string path, SpriteRenderer sr, Action<Texture2D> done = null)
    {
        Texture2D texture = null;
        yield return StartCoroutine(LoadTexture(path, (t) => { texture = t; }));
        if (texture == null)
        {
            yield break;
        }

        sr.sprite = CreateSprite(texture);

        if (done != null)
        {
            done(texture);
        }
    }

    private Sprite CreateSprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
