using UnityEngine;

/// <summary>
/// Tweens of position, rotation and scale over LeanTween, each with its ease.
/// </summary>
public static class CCAction
{
    public static void Stop(GameObject pObj)
    {
        // Cancels every tween on the object, including ones not started through this class.
        LeanTween.cancel(pObj);
    }

    public static LTDescr Move(GameObject pObj, Vector3 pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.move(pObj, pTo, pTime).setEase(pEase);
    }

    public static LTDescr MoveX(GameObject pObj, float pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.moveX(pObj, pTo, pTime).setEase(pEase);
    }

    public static LTDescr MoveY(GameObject pObj, float pTo, float pTime, LeanTweenType pEase)
    {
        Transform trans = pObj.transform;
        // The start height is read now, at the call, not when the tween first runs, so a delay
        // added later still starts from this height.
        return LeanTween.value(pObj, y => trans.Set_Y(y), trans.position.y, pTo, pTime).setEase(pEase);
    }

    public static LTDescr MoveLocal(GameObject pObj, Vector3 pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.moveLocal(pObj, pTo, pTime).setEase(pEase);
    }

    public static LTDescr MoveLocalX(GameObject pObj, float pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.moveLocalX(pObj, pTo, pTime).setEase(pEase);
    }

    /// <summary>
    /// Only this method defaults to linear; the others need an ease.
    /// </summary>
    public static LTDescr MoveLocalY(GameObject pObj, float pTo, float pTime, LeanTweenType pEase = LeanTweenType.linear)
    {
        return LeanTween.moveLocalY(pObj, pTo, pTime).setEase(pEase);
    }

    public static LTDescr RotateTo(GameObject pObj, Vector3 pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.rotate(pObj, pTo, pTime).setEase(pEase);
    }

    public static LTDescr RotateToX(GameObject pObj, float pTo, float pTime, LeanTweenType pEase)
    {
        Transform trans = pObj.transform;
        // The angles are read once, here: y and z are held at these values for the whole tween and
        // overwrite any other rotation of those axes meanwhile.
        Vector3 angles = trans.eulerAngles;
        // The value tween goes straight from angles.x to pTo, not the short way round: from 350 to
        // 10 it turns through 340 degrees.
        return LeanTween.value(pObj, x => trans.eulerAngles = new Vector3(x, angles.y, angles.z), angles.x, pTo, pTime).setEase(pEase);
    }

    public static LTDescr RotateToZ(GameObject pObj, float pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.rotateZ(pObj, pTo, pTime).setEase(pEase);
    }

    public static LTDescr ScaleTo(GameObject pObj, Vector3 pTo, float pTime, LeanTweenType pEase)
    {
        return LeanTween.scale(pObj, pTo, pTime).setEase(pEase);
    }
}
