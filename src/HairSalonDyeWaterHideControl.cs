/*
 * Fades out the dye bubbles on the 3D hair one group at a time. Awake maps the keys 1 to 10 to
 * lists that each hold one of the renderers s16 to s25. hideByIndex tweens every renderer in a
 * group to transparent white over one second, and when the first one's tween completes,
 * clearWaterComplete sets every material in that group to transparent.
 */
using System.Collections.Generic;
using UnityEngine;

//挑选染发的阶段 清除染发泡泡的动画
public class HairSalonDyeWaterHideControl : MonoBehaviour
{
    public SkinnedMeshRenderer s16;
    public SkinnedMeshRenderer s17;
    public SkinnedMeshRenderer s18;
    public SkinnedMeshRenderer s19;
    public SkinnedMeshRenderer s20;
    public SkinnedMeshRenderer s21;
    public SkinnedMeshRenderer s22;
    public SkinnedMeshRenderer s23;
    public SkinnedMeshRenderer s24;
    public SkinnedMeshRenderer s25;

    /// <summary>
    /// Keys 1 to 10 only; any other index passed to hideByIndex throws KeyNotFoundException when
    /// the dictionary is read.
    /// </summary>
    private Dictionary<int, List<SkinnedMeshRenderer>> dic = new Dictionary<int, List<SkinnedMeshRenderer>>();

    private void Awake()
    {
        dic.Add(1, new List<SkinnedMeshRenderer>() { s16 });
        dic.Add(2, new List<SkinnedMeshRenderer>() { s17 });
        dic.Add(3, new List<SkinnedMeshRenderer>() { s18 });
        dic.Add(4, new List<SkinnedMeshRenderer>() { s19 });
        dic.Add(5, new List<SkinnedMeshRenderer>() { s20 });
        dic.Add(6, new List<SkinnedMeshRenderer>() { s21 });
        dic.Add(7, new List<SkinnedMeshRenderer>() { s22 });
        dic.Add(8, new List<SkinnedMeshRenderer>() { s23 });
        dic.Add(9, new List<SkinnedMeshRenderer>() { s24 });
        dic.Add(10, new List<SkinnedMeshRenderer>() { s25 });
    }

    public void hideByIndex(int index)
    {
        var ls = dic[index];
        var first = ls[0];

        Color transparent = Color.white;
        transparent.a = 0;
        for (int i = 0; i < ls.Count; i++)
        {
            if (i == 0)
            {
                // Only the first renderer's tween carries the completion callback, and it passes
                // the group index along so the callback can find the same list.
                LeanTween.color(first.gameObject, transparent, 1).setOnComplete(clearWaterComplete).setOnCompleteParam(index);
            }
            else
            {
                LeanTween.color(ls[i].gameObject, transparent, 1);
            }
        }
    }

    private void clearWaterComplete(object obj)
    {
        int index = (int)obj;
        Color transparent = Color.white;
        transparent.a = 0;

        List<SkinnedMeshRenderer> ls = dic[index];
        //说明所有的都没有颜色 就去掉
        for (int i = 0; i < ls.Count; i++)
        {
            // Sets the final transparent color directly on each renderer's material once the fade
            // has completed.
            ls[i].material.color = transparent;
        }
    }

    private void OnDestroy()
    {
        if (dic != null)
        {
            dic.Clear();
            dic = null;
        }
    }
}
