// Replacement for the Coco kit's data holders that the game binds for injection; nothing reads them.
public class CocoAssetData
{
}

public class CocoUICategoryData
{
}
