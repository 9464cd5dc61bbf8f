/*
 * Dress items grouped by category for one dress scene type.
 */
using System.Collections.Generic;

public class DressSortData
{
    public DressType SceneType;
    //dress数据
    public Dictionary<DressCategory, List<CCDressItemData>> SortData;
}
