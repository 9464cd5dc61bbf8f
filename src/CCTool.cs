using System;
using System.IO;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the scenes: injection look-up, screen and UI positions, colours,
/// sprites from files and time stamps for file names.
/// </summary>
public static class CCTool
{
    /// <summary>
    /// The instance that the first context binds for T; a scene object (such as the sound manager)
    /// that is not bound is looked up in the scene instead.
    /// </summary>
    public static T GetInstance<T>()
    {
        MVCSContext context = MVCSContext.firstContext;
        if (context != null && context.injectionBinder.GetBinding(typeof(T)) != null)
            return context.injectionBinder.GetInstance<T>();

        if (typeof(UnityEngine.Object).IsAssignableFrom(typeof(T)))
            return (T)(object)UnityEngine.Object.FindObjectOfType(typeof(T));

        return default(T);
    }

    public static T GetEnmu<T>(string pName)
    {
        return (T)Enum.Parse(typeof(T), pName);
    }

    public static Color Color255To1(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// World position on the UI canvas plane under a screen point, for dragging UI objects with
    /// the pointer.
    /// </summary>
    public static Vector3 GetScreenToUIWorldPos(Vector3 pScreenPos)
    {
        Camera camera = GameMainController.UICamera;
        GameObject canvas = GameMainController.Canvas_UI;
        float depth = canvas != null ? camera.WorldToScreenPoint(canvas.transform.position).z : camera.nearClipPlane;
        return camera.ScreenToWorldPoint(new Vector3(pScreenPos.x, pScreenPos.y, depth));
    }

    /// <summary>
    /// Screen point of a UI object's world position, to test it against 3D colliders.
    /// </summary>
    public static Vector3 GetUIToScreenPos(this Vector3 pWorldPos)
    {
        return GameMainController.UICamera.WorldToScreenPoint(pWorldPos);
    }

    /// <summary>
    /// The uv rect that shows a texture in a frame without stretching it: the longer side is
    /// cropped evenly on both ends.
    /// </summary>
    public static Rect AutoAdaptImage(RectTransform pFrame, Texture pTexture)
    {
        float frameRatio = pFrame.rect.width / pFrame.rect.height;
        float textureRatio = (float)pTexture.width / pTexture.height;
        if (textureRatio > frameRatio)
        {
            float w = frameRatio / textureRatio;
            return new Rect((1f - w) / 2f, 0f, w, 1f);
        }
        float h = textureRatio / frameRatio;
        return new Rect(0f, (1f - h) / 2f, 1f, h);
    }

    public static void SetImageAlpha(Image pImage, float pAlpha)
    {
        Color color = pImage.color;
        color.a = pAlpha;
        pImage.color = color;
    }

    /// <summary>
    /// Shows a PNG file (a saved snapshot) in the image at the given size. False when the file is
    /// missing or cannot be read; the image is left as it was.
    /// </summary>
    public static bool SetImageSprite(Image pImage, string pFilePath, Vector2 pSize)
    {
        if (string.IsNullOrEmpty(pFilePath) || !File.Exists(pFilePath))
            return false;

        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(pFilePath)))
            return false;

        pImage.sprite = TextureToSprite(texture);
        pImage.rectTransform.sizeDelta = pSize;
        return true;
    }

    public static Sprite TextureToSprite(Texture2D pTexture)
    {
        return Sprite.Create(pTexture, new Rect(0, 0, pTexture.width, pTexture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Length in seconds of a clip of the object's Animation, 0 when it has no such clip.
    /// </summary>
    public static float GetAnimLength(GameObject pObj, string pClipName)
    {
        Animation animation = pObj.GetComponent<Animation>();
        if (animation == null)
            return 0f;
        AnimationClip clip = animation.GetClip(pClipName);
        return clip == null ? 0f : clip.length;
    }

    // Time stamps that keep file names apart.
    public static string GetTime()
    {
        return DateTime.Now.ToString("yyyyMMddHHmmssfff");
    }

    public static string RecordCurTime()
    {
        return DateTime.Now.ToString("yyyyMMddHHmmss");
    }
}
