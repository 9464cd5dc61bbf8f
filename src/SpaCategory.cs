using System.Collections.Generic;

/// <summary>
/// Spa steps and tools. None comes first so that no step is the default value. PimpleSwab is
/// the first tool of the Pimple step, not a step of its own.
/// </summary>
public enum SpaCategory
{
    None,
    Cleanser,
    Steam,
    Pimple,
    PimpleSwab,
    Nosestrip,
    Mask,
    Concealer,
    Pouch,
    Perfume,
}

public static class SpaCategoryExtensions
{
    /// <summary>
    /// The step after this one; the last step stays on itself.
    /// </summary>
    public static SpaCategory GetNext(this SpaCategory category)
    {
        List<SpaCategory> steps = SpaData.GetCategory();
        int index = steps.IndexOf(category);
        if (index < 0 || index == steps.Count - 1)
        {
            return category;
        }
        return steps[index + 1];
    }

    /// <summary>
    /// Prefab of the step's tool tray; empty for what is not a step.
    /// </summary>
    public static string GetPlantName(this SpaCategory category)
    {
        if (!SpaData.GetCategory().Contains(category))
        {
            return string.Empty;
        }
        return "Spa/spa_plant_" + category.ToString().ToLower();
    }

    /// <summary>
    /// Canvas layer of the paint kit that a tool paints on. The cleanser foam and the mask share
    /// the detail kit; the pimple tools, concealer and pouch paint on the main kit.
    /// </summary>
    public static int GetPaintLayer(this SpaCategory category)
    {
        switch (category)
        {
            case SpaCategory.Mask:
                return 1;
            case SpaCategory.PimpleSwab:
                return 1;
            case SpaCategory.Pimple:
                return 2;
            case SpaCategory.Concealer:
                return 3;
            case SpaCategory.Pouch:
                return 4;
            default:
                return 0;
        }
    }
}
