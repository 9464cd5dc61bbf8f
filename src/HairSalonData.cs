using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of one visit to the hair salon, shared by its tools and style panel: the fake hair worn
/// until a hairstyle is picked, the curler and scissors zones done, the bugs caught, the hair colour
/// and the style steps done. One shared object, reached through Instance.
/// </summary>
public class HairSalonData
{
    private static HairSalonData s_Instance;

    public static HairSalonData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new HairSalonData();
            }
            return s_Instance;
        }
    }

    // The dye swatches hair_dye_01..21; the first is the hair's own colour (no tint).
    private static readonly Color32[] s_HairColors = new Color32[]
    {
        new Color32(255, 255, 255, 255),
        new Color32(40, 30, 25, 255),
        new Color32(100, 60, 35, 255),
        new Color32(160, 100, 55, 255),
        new Color32(230, 190, 120, 255),
        new Color32(250, 230, 170, 255),
        new Color32(200, 70, 40, 255),
        new Color32(160, 30, 40, 255),
        new Color32(230, 110, 60, 255),
        new Color32(255, 150, 190, 255),
        new Color32(240, 80, 150, 255),
        new Color32(190, 120, 220, 255),
        new Color32(130, 60, 170, 255),
        new Color32(120, 170, 240, 255),
        new Color32(50, 90, 200, 255),
        new Color32(90, 210, 200, 255),
        new Color32(110, 200, 110, 255),
        new Color32(190, 190, 200, 255),
        new Color32(120, 120, 130, 255),
        new Color32(255, 215, 90, 255),
        new Color32(20, 20, 30, 255),
    };

    // Set by the scene; the style panel destroys it when the first hairstyle is picked.
    public GameObject fakeHair;

    public GameObject oil { get; set; }

    // The curler zones ("hair_01".."hair_03") and strands cut ("hair_01".."hair_04") so far.
    public List<string> curlyAnimList = new List<string>();
    public List<string> cutHairList = new List<string>();

    public int hitBugs;

    public Color currentHairColor = Color.white;

    // The style panel's steps done in this visit.
    public List<HairSalonStepType> finishStepList = new List<HairSalonStepType>();

    /// <summary>
    /// The colour of swatch 1..21.
    /// </summary>
    public Color GetChangeColorByIndex(int index)
    {
        return s_HairColors[index - 1];
    }

    /// <summary>
    /// How many items the style panel lists for a tab; 0 for the tool steps.
    /// </summary>
    public int GetHairTypeItemCounts(HairSalonStepType step)
    {
        switch (step)
        {
            case HairSalonStepType.HairFront:
            case HairSalonStepType.HairBack:
            case HairSalonStepType.HeadDress:
                return 8;
        }
        return 0;
    }

    /// <summary>
    /// Starts a new visit with the bride's hair colour.
    /// </summary>
    public void Reset(Color hairColor)
    {
        fakeHair = null;
        oil = null;
        curlyAnimList.Clear();
        cutHairList.Clear();
        hitBugs = 0;
        currentHairColor = hairColor;
        finishStepList.Clear();
    }
}
