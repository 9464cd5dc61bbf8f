using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State of the spa steps: the spots each tool has to reach (texture coordinates on the head), the
/// pimples done, and the drag locks. One shared object, reached through Instance.
/// </summary>
public class SpaData
{
    private static SpaData s_Instance;

    public static SpaData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new SpaData();
            }
            return s_Instance;
        }
    }

    // Set by SpaCharacterControl.Init.
    public static SpaCharacterControl CharacterControl { get; set; }

    public static SpaParticleControl Particle
    {
        get { return Instance.m_Particle; }
    }

    /// <summary>
    /// The steps in the order they are played.
    /// </summary>
    public static List<SpaCategory> GetCategory()
    {
        return new List<SpaCategory>()
        {
            SpaCategory.Cleanser,
            SpaCategory.Steam,
            SpaCategory.Pimple,
            SpaCategory.Nosestrip,
            SpaCategory.Mask,
            SpaCategory.Concealer,
            SpaCategory.Pouch,
            SpaCategory.Perfume,
        };
    }

    // Forehead, both cheeks, nose and chin.
    private static readonly Vector2[] s_CleanserPos = new Vector2[]
    {
        new Vector2(0.5f, 0.78f), new Vector2(0.32f, 0.52f), new Vector2(0.68f, 0.52f),
        new Vector2(0.5f, 0.55f), new Vector2(0.5f, 0.28f),
    };

    // The mask also covers the temples and the jaw.
    private static readonly Vector2[] s_MaskPos = new Vector2[]
    {
        new Vector2(0.25f, 0.68f), new Vector2(0.75f, 0.68f), new Vector2(0.35f, 0.35f), new Vector2(0.65f, 0.35f),
    };

    // Where the water has to go, forehead down to chin.
    private static readonly Vector2[] s_NozzlePos = new Vector2[]
    {
        new Vector2(0.5f, 0.78f), new Vector2(0.3f, 0.55f), new Vector2(0.7f, 0.55f),
        new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.3f),
    };

    // Slots of the two cucumber slices over the eyes, in the local space of the slices' parent.
    private static readonly Vector3[] s_CucumberPos = new Vector3[]
    {
        new Vector3(-90f, 60f, 0f), new Vector3(90f, 60f, 0f),
    };

    public SpaParticleControl m_Particle;

    public bool canDrag = true;
    public bool isPasteMask;

    public List<Vector2> m_PaintPosList = new List<Vector2>();
    public List<Vector2> m_NozzlePos = new List<Vector2>();

    public Vector2[] m_PimplePos = new Vector2[]
    {
        new Vector2(0.42f, 0.76f), new Vector2(0.58f, 0.8f), new Vector2(0.3f, 0.5f), new Vector2(0.36f, 0.42f),
        new Vector2(0.7f, 0.48f), new Vector2(0.62f, 0.4f), new Vector2(0.5f, 0.26f),
    };
    // Pimples done by the needle and by the swab, by index into m_PimplePos.
    public List<int> m_PimpleData = new List<int>();
    public List<int> m_PimpleSwabData = new List<int>();

    // Dark spots under the eyes and on the cheeks.
    public SpaItemData m_ConcealerData = new SpaItemData(
        new Vector2(0.36f, 0.6f), new Vector2(0.64f, 0.6f), new Vector2(0.3f, 0.45f), new Vector2(0.7f, 0.45f));

    // Both eye bags, outer and inner end.
    public SpaItemData m_PouchData = new SpaItemData(
        new Vector2(0.33f, 0.6f), new Vector2(0.4f, 0.59f), new Vector2(0.6f, 0.59f), new Vector2(0.67f, 0.6f));

    public void InitCleanserData()
    {
        m_PaintPosList = new List<Vector2>(s_CleanserPos);
        m_NozzlePos = new List<Vector2>(s_NozzlePos);
    }

    /// <summary>
    /// Adds the mask's own spots to the cleanser's, which InitCleanserData has just set.
    /// </summary>
    public void InitMaskData()
    {
        m_PaintPosList.AddRange(s_MaskPos);
    }

    public bool IsCleaserFinished()
    {
        return m_PaintPosList.Count == 0;
    }

    /// <summary>
    /// True while a cucumber slice is on the eyes or held.
    /// </summary>
    public bool InCucumberState()
    {
        return isPasteMask;
    }

    public Vector3 GetCucumberNearPos(Vector3 localPos)
    {
        Vector3 nearest = s_CucumberPos[0];
        foreach (Vector3 pos in s_CucumberPos)
        {
            if (Vector3.Distance(pos, localPos) < Vector3.Distance(nearest, localPos))
            {
                nearest = pos;
            }
        }
        return nearest;
    }

    public bool ContainsPimpleZhen(int index)
    {
        return m_PimpleData.Contains(index);
    }

    public bool ContainsPimpleSwab(int index)
    {
        return m_PimpleSwabData.Contains(index);
    }

    public void AddPimple(int index)
    {
        if (!m_PimpleData.Contains(index))
        {
            m_PimpleData.Add(index);
        }
    }

    public void AddPimpleSwab(int index)
    {
        if (!m_PimpleSwabData.Contains(index))
        {
            m_PimpleSwabData.Add(index);
        }
    }
}
