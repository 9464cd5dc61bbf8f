using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads prefabs, sprites and materials from Resources, takes screenshots and saves textures as
/// PNG files.
/// </summary>
public static class CCLoad
{
    /// <summary>
    /// Instantiates the prefab under the parent, keeping the prefab's local transform; with
    /// pResetLocal the copy sits at the parent's origin with unit scale.
    /// </summary>
    public static GameObject LoadGameObject(string pPath, Transform pParent, bool pResetLocal = false)
    {
        GameObject prefab = Resources.Load<GameObject>(pPath);
        if (prefab == null)
        {
            Debug.LogError("CCLoad: no prefab " + pPath);
            return null;
        }
        return Place(Object.Instantiate(prefab, pParent, false), prefab.name, pResetLocal);
    }

    public static GameObject LoadGameObject(string pPath, Vector3 pPosition)
    {
        GameObject go = LoadGameObject(pPath, null);
        if (go != null)
            go.transform.position = pPosition;
        return go;
    }

    // A prefab whose root has the component, placed at the parent's origin.
    public static T Load<T>(string pPath, Transform pParent = null) where T : Component
    {
        return Load<T>(pPath, pParent, true);
    }

    public static T LoadResource<T>(string pPath, Transform pParent) where T : Component
    {
        return Load<T>(pPath, pParent, false);
    }

    static T Load<T>(string pPath, Transform pParent, bool pResetLocal) where T : Component
    {
        T prefab = Resources.Load<T>(pPath);
        if (prefab == null)
        {
            Debug.LogError("CCLoad: no prefab " + pPath + " with " + typeof(T).Name);
            return null;
        }
        T copy = Object.Instantiate(prefab, pParent, false);
        Place(copy.gameObject, prefab.name, pResetLocal);
        return copy;
    }

    static GameObject Place(GameObject pObj, string pName, bool pResetLocal)
    {
        pObj.name = pName;
        if (pResetLocal)
        {
            pObj.transform.localPosition = Vector3.zero;
            pObj.transform.localRotation = Quaternion.identity;
            pObj.transform.localScale = Vector3.one;
        }
        return pObj;
    }

    public static Sprite LoadSprite(string pPath)
    {
        return Resources.Load<Sprite>(pPath);
    }

    public static void SetSprite(this Image pImage, string pPath, bool pNativeSize = false)
    {
        pImage.sprite = LoadSprite(pPath);
        if (pNativeSize)
            pImage.SetNativeSize();
    }

    public static void SetSpriteWithRealPath(this Image pImage, string pPath, bool pNativeSize)
    {
        SetSprite(pImage, pPath, pNativeSize);
    }

    public static void SetMaterialWithRealPath(this Image pImage, string pPath, bool pNativeSize)
    {
        pImage.material = Resources.Load<Material>(pPath);
        if (pNativeSize)
            pImage.SetNativeSize();
    }

    /// <summary>
    /// Reads the rect of what the camera renders, or of the screen when no camera is given.
    /// </summary>
    public static Texture2D GetScreenShotWithRect(Rect pRect, Camera pCamera, TextureFormat pFormat)
    {
        RenderTexture target = null;
        if (pCamera != null)
        {
            target = new RenderTexture(Screen.width, Screen.height, 24);
            pCamera.targetTexture = target;
            pCamera.Render();
            RenderTexture.active = target;
        }

        Texture2D texture = new Texture2D((int)pRect.width, (int)pRect.height, pFormat, false);
        texture.ReadPixels(pRect, 0, 0);
        texture.Apply();

        if (pCamera != null)
        {
            pCamera.targetTexture = null;
            RenderTexture.active = null;
            Object.Destroy(target);
        }
        return texture;
    }

    public static Texture2D GetScreenShotWithRectaa(Rect pRect, Camera pCamera)
    {
        return GetScreenShotWithRect(pRect, pCamera, TextureFormat.RGB24);
    }

    /// <summary>
    /// A square of the given width from the middle of the screen.
    /// </summary>
    public static Texture2D GetScreenShotWithWidth(int pWidth, Camera pCamera, TextureFormat pFormat)
    {
        Rect rect = new Rect((Screen.width - pWidth) / 2f, (Screen.height - pWidth) / 2f, pWidth, pWidth);
        return GetScreenShotWithRect(rect, pCamera, pFormat);
    }

    /// <summary>
    /// Writes the texture as "name.png" under persistentDataPath and returns the file's path.
    /// </summary>
    public static string SaveTexture(string pName, Texture2D pTexture)
    {
        string path = Path.Combine(Application.persistentDataPath, pName + ".png");
        File.WriteAllBytes(path, pTexture.EncodeToPNG());
        return path;
    }

    /// <summary>
    /// Writes the texture as PNG under persistentDataPath with exactly the given file name, which is
    /// how the video list reads it back.
    /// </summary>
    public static void SaveTextureToPersistentDataPath(Texture2D pTexture, string pFileName)
    {
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, pFileName), pTexture.EncodeToPNG());
    }
}
