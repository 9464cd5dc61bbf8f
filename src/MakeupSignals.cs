using UnityEngine;
using strange.extensions.signal.impl;

public class MakeupCategoryChangeSignal : Signal<MakeupCategoryTypeData>
{
}

/// <summary>
/// Null when the held tool is put back.
/// </summary>
public class MakeupCategoryItemChangeSignal : Signal<MakeupItemData>
{
}

/// <summary>
/// Screen position of the tool tip.
/// </summary>
public class MakeupPaintSignal : Signal<Vector2>
{
}

/// <summary>
/// Name of the item button whose stroke ended.
/// </summary>
public class MakeupPaintEndSignal : Signal<string>
{
}

public class MakeupClearSignal : Signal
{
}
