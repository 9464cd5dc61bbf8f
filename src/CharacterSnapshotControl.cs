/*
 * Captures parts of the rendered scene to PNG files under Application.persistentDataPath and
 * builds the file paths they use. Scene shots either spawn a camera from the snapshot prefab at a
 * fixed pose or use the main camera, grab a screen rectangle through CCLoad, encode it and write
 * it. The two Shot overloads capture the same view over black and then white backgrounds and
 * rebuild per-pixel transparency from the difference. Every capture ends by destroying the
 * textures it made, unloading unused assets and forcing a garbage collection.
 */
using System;
using System.IO;
using TabTale;
using UnityEngine;

public static class CharacterSnapshotControl
{
    /// <summary>
    /// Resource name passed to CCLoad.LoadGameObject by every method that spawns a shot camera.
    /// </summary>
    private static string _PrefabName = "CharacterSnapshotPrefab";

    public static string WeddingBookSnapPath(GameSceneID pScenedID, SnapShotPathModel pModel)
    {
        return string.Format("{0}{1}/WeddingBook_{2}.png", string.Empty, Application.persistentDataPath, pScenedID.GetSceneName());
    }

    public static string WeddingBookCovershotTempPath(int pIndex, SnapShotPathModel pModel)
    {
        // The index is zero-padded to three digits, so index 7 gives a name ending in _007.png;
        // ShotCoverShotScene writes this file and SaveCoverShootScene reads it.
        return string.Format("{0}{1}/WeddingBook_{2}_{3:D3}.png", new object[] { string.Empty, Application.persistentDataPath, GameSceneID.CoverShoot.GetSceneName(), pIndex });
    }

    public static string SnapShotPath(SnapshotPath pPath)
    {
        // SnapshotPath.None yields an empty string instead of a path.
        if (pPath == SnapshotPath.None)
        {
            return string.Empty;
        }
        return string.Format("{0}{1}/SnapShot_{2}.png", string.Empty, Application.persistentDataPath, CCEnum.Get(pPath));
    }

    public static string PlayerDesignIconPath(int index, SnapShotPathModel pModel)
    {
        return string.Format("{0}{1}/playerdesign_{2}.png", string.Empty, Application.persistentDataPath, index);
    }

    public static void ShotHead(CCCharacterBody pBody, string pPath)
    {
        Shot(pBody, pBody.m_ShotHeadPosition, pPath, false);
    }

    /// <summary>
    /// Spawns the prefab camera at the given transform's pose, captures a 300 by 300 rectangle
    /// twice to recover transparency, then cuts the result to a circle before writing the PNG.
    /// </summary>
    private static void Shot(CCCharacterBody pBody, Transform pCameraTrans, string pPath, bool pHideBody = false)
    {
        Texture2D blackShot;
        Texture2D whiteShot = null;
        GameObject cameraObject = CCLoad.LoadGameObject(_PrefabName, pCameraTrans.position);
        cameraObject.transform.rotation = pCameraTrans.rotation;
        Camera camera = cameraObject.GetComponentInChildren<Camera>();
        if (pHideBody)
        {
            pBody.gameObject.SetActive(false);
        }
        camera.backgroundColor = Color.black;
        blackShot = CCLoad.GetScreenShotWithRect(new Rect(0f, 0f, 300f, 300f), camera, TextureFormat.ARGB32);
        camera.backgroundColor = Color.white;
        whiteShot = CCLoad.GetScreenShotWithRect(new Rect(0f, 0f, 300f, 300f), camera, TextureFormat.ARGB32);
        // The body is reactivated once both captures exist, whether or not pHideBody hid it.
        pBody.gameObject.SetActive(true);
        for (int i = 0; i < whiteShot.width; i++)
        {
            for (int m = 0; m < whiteShot.height; m++)
            {
                Color pixel = blackShot.GetPixel(i, m);
                Color pColorWhenWhite = whiteShot.GetPixel(i, m);
                // Pixels fully clear in the black capture keep the white capture's value; all
                // others get colour and alpha rebuilt by GetColor.
                if (pixel != Color.clear)
                {
                    whiteShot.SetPixel(i, m, GetColor(pixel, pColorWhenWhite));
                }
            }
        }
        for (int j = 0; j < whiteShot.width; j++)
        {
            for (int m = 0; m < whiteShot.height; m++)
            {
                // 22500 is 150 squared, so every pixel farther than 150 pixels from the texture
                // centre becomes transparent; on a 300 by 300 texture this leaves a disc touching
                // all four edges.
                if (Vector2.SqrMagnitude(new Vector2(whiteShot.width * 0.5f, whiteShot.height * 0.5f) - new Vector2(j, m)) > 22500f)
                {
                    Color pixel = whiteShot.GetPixel(j, m);
                    pixel.a = 0f;
                    whiteShot.SetPixel(j, m, pixel);
                }
            }
        }
        // Encode and write before destroying the textures, since the PNG comes from whiteShot.
        byte[] bytes = whiteShot.EncodeToPNG();
        File.WriteAllBytes(pPath, bytes);
        UnityEngine.Object.Destroy(camera.gameObject);
        UnityEngine.Object.Destroy(blackShot);
        UnityEngine.Object.Destroy(whiteShot);
        blackShot = null;
        whiteShot = null;
        bytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Over black the capture holds colour times alpha, so dividing by the recovered alpha restores
    /// the colour. Example: red 0.8 at alpha 0.5 reads 0.4 over black and 0.9 over white; alpha is
    /// 1 + 0.4 - 0.9 = 0.5 and red is 0.4 / 0.5 = 0.8.
    /// </summary>
    private static Color GetColor(Color pColorWhenBlack, Color pColorWhenWhite)
    {
        float alpha = GetAlpha(pColorWhenBlack.r, pColorWhenWhite.r);
        return new Color(pColorWhenBlack.r / alpha, pColorWhenBlack.g / alpha, pColorWhenBlack.b / alpha, alpha);
    }

    private static float GetAlpha(float pColorWhenZero, float pColorWhenOne)
    {
        // Only the red channel is used. An opaque pixel reads the same on both backgrounds and
        // gives 1; a fully transparent one reads 0 and 1 and gives 0.
        return ((1f + pColorWhenZero) - pColorWhenOne);
    }

    public static void ShotGroomDressScene()
    {
        Vector3 pPosition = new Vector3(0.45f, 1.35f, 0.2f);
        Vector3 pAngle = new Vector3(12f, -180f, 0f);
        string pPath = WeddingBookSnapPath(GameSceneID.Dress_Boy, SnapShotPathModel.Write);
        Camera camera = ShotCamera(pPosition, pAngle, 0x7fffffff);
        // A ratio of 1 makes the capture square, half the screen height on each side.
        ShotByRatio(camera, pPath, 1f);
    }

    public static void ShotBrideDressScene()
    {
        Vector3 pPosition = new Vector3(0.4f, 1.28f, -0.035f);
        Vector3 pAngle = new Vector3(12f, -180f, 0f);
        string pPath = WeddingBookSnapPath(GameSceneID.Dress_Girl, SnapShotPathModel.Write);
        Camera camera = ShotCamera(pPosition, pAngle, 0x7fffffff);
        ShotByRatio(camera, pPath, 1f);
    }

    public static void ShotCoverShotScene(int pIndex)
    {
        Vector3 pPosition = new Vector3(-0.1f, 1.5f, 2.8f);
        Vector3 pAngle = new Vector3(12f, -180f, 0f);
        string pPath = WeddingBookCovershotTempPath(pIndex, SnapShotPathModel.Write);
        Camera camera = ShotCamera(pPosition, pAngle, 0x7fffffff);
        // 0.7222222 is 130 / 180, the same width-to-height ratio the spa and makeup crops use; on
        // a 768-pixel-high screen the capture is about 277 by 384.
        ShotByRatio(camera, pPath, 0.7222222f);
    }

    public static void SaveCoverShootScene(int pIndex)
    {
        string sourceFileName = WeddingBookCovershotTempPath(pIndex, SnapShotPathModel.Read);
        string destFileName = WeddingBookSnapPath(GameSceneID.CoverShoot, SnapShotPathModel.Read);
        // With no temp file for pIndex nothing changes. The destination is deleted first because
        // File.Move throws when the target already exists.
        if (File.Exists(sourceFileName))
        {
            if (File.Exists(destFileName))
            {
                File.Delete(destFileName);
            }
            File.Move(sourceFileName, destFileName);
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }

    public static void ShotSpaScene()
    {
        string pPath = WeddingBookSnapPath(GameSceneID.Spa, SnapShotPathModel.Write);
        Texture2D shot;
        float width = Screen.width;
        float height = Screen.height;
        // The crop centre, width * centreShare, is the screen middle shifted left by 85 * height /
        // 768 pixels. At 1024 by 768: centreShare is about 0.417, the centre 427, the crop width
        // 554.7, so the rect starts near x = 149.7 and spans the full height.
        float centreShare = (1f - (((170f * Screen.height) / 768f) / Screen.width)) / 2f;
        // Crop width is 130/180 of the screen height, keeping that aspect ratio on any screen.
        float cropWidth = (height * 130f) / 180f;
        float widthShare = cropWidth / width;
        shot = CCLoad.GetScreenShotWithRectaa(new Rect((width * centreShare) - ((width * widthShare) / 2f), 0f, cropWidth, height), Camera.main);
        byte[] bytes = shot.EncodeToPNG();
        File.WriteAllBytes(pPath, bytes);
        bytes = null;
        UnityEngine.Object.Destroy(shot);
        shot = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static void ShotMakeupScene()
    {
        string pPath = WeddingBookSnapPath(GameSceneID.MakeUp, SnapShotPathModel.Write);
        Texture2D shot;
        float width = Screen.width;
        float height = Screen.height;
        // Same crop as ShotSpaScene with 340 in place of 170, moving the centre twice as far left;
        // at 1024 by 768 the rect starts near x = 64.7.
        float centreShare = (1f - (((340f * Screen.height) / 768f) / Screen.width)) / 2f;
        float cropWidth = (height * 130f) / 180f;
        float widthShare = cropWidth / width;
        shot = CCLoad.GetScreenShotWithRectaa(new Rect((width * centreShare) - ((width * widthShare) / 2f), 0f, cropWidth, height), Camera.main);
        byte[] bytes = shot.EncodeToPNG();
        File.WriteAllBytes(pPath, bytes);
        UnityEngine.Object.Destroy(shot);
        shot = null;
        bytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static void ShotHairSalonScene()
    {
        string pPath = WeddingBookSnapPath(GameSceneID.HairSalon, SnapShotPathModel.Write);
        ShotByRatio(Camera.main, pPath, 0.7222222f);
    }

    public static void ShotGownDesignDress(string pPath)
    {
        Vector3 pCameraPos = new Vector3(0.96f, 1f, 0.25f);
        Vector3 pCameraAngle = new Vector3(14.2f, 180f, 0f);
        // 0x200 asks for a 512-pixel-wide capture and the mask 0x400 renders only layer 10.
        Shot(pCameraPos, pCameraAngle, pPath, 0x200, 0x400);
    }

    private static void ShotByRatio(Camera pCamera, string pPath, float pRatio)
    {
        float halfHeight = Screen.height / 2f;
        Texture2D shot = CCLoad.GetScreenShotWithRect(new Rect(0f, 0f, halfHeight * pRatio, halfHeight), pCamera, TextureFormat.RGB24);
        byte[] bytes = shot.EncodeToPNG();
        File.WriteAllBytes(pPath, bytes);
        // Only the shot cameras made by ShotCamera are removed; the scene's main camera stays.
        if (pCamera != Camera.main)
        {
            UnityEngine.Object.Destroy(pCamera.gameObject);
        }
        UnityEngine.Object.Destroy(shot);
        shot = null;
        bytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    private static Camera ShotCamera(Vector3 pPosition, Vector3 pAngle, int pMask = 0x7FFFFFFF)
    {
        GameObject cameraObject = CCLoad.LoadGameObject(_PrefabName, Vector3.zero);
        cameraObject.transform.position = pPosition;
        cameraObject.transform.eulerAngles = pAngle;
        Camera camera = cameraObject.GetComponentInChildren<Camera>();
        // 0x7fffffff renders every layer except 31.
        camera.cullingMask = 0x7fffffff;
        return camera;
    }

    /// <summary>
    /// Two-background capture with an explicit pose, layer mask and width; unlike the private
    /// overload it applies no circular mask, never hides a body and destroys the whole spawned
    /// prefab object.
    /// </summary>
    public static void Shot(Vector3 pCameraPos, Vector3 pCameraAngle, string pPath, int pWidth, int pLayer)
    {
        GameObject cameraObject = CCLoad.LoadGameObject(_PrefabName, Vector3.zero);
        cameraObject.transform.position = pCameraPos;
        cameraObject.transform.eulerAngles = pCameraAngle;
        Camera camera = cameraObject.GetComponentInChildren<Camera>();
        camera.cullingMask = pLayer;
        camera.backgroundColor = Color.black;
        Texture2D blackShot = CCLoad.GetScreenShotWithWidth(pWidth, camera, TextureFormat.ARGB32);
        camera.backgroundColor = Color.white;
        Texture2D whiteShot = CCLoad.GetScreenShotWithWidth(pWidth, camera, TextureFormat.ARGB32);
        for (int i = 0; i < whiteShot.width; i++)
        {
            for (int m = 0; m < whiteShot.height; m++)
            {
                Color pixel = blackShot.GetPixel(i, m);
                Color pColorWhenWhite = whiteShot.GetPixel(i, m);
                if (pixel != Color.clear)
                {
                    whiteShot.SetPixel(i, m, GetColor(pixel, pColorWhenWhite));
                }
            }
        }
        byte[] bytes = whiteShot.EncodeToPNG();
        File.WriteAllBytes(pPath, bytes);
        UnityEngine.Object.Destroy(cameraObject);
        UnityEngine.Object.Destroy(blackShot);
        blackShot = null;
        UnityEngine.Object.Destroy(whiteShot);
        whiteShot = null;
        bytes = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
