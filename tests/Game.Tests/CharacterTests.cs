using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CharacterTests
{
    // The character manager of a fresh game standing in the scene, as the context hands it out.
    static CCCharacterManager Manager(GameSceneID scene)
    {
        return TestGame.Start(scene).Get<CCCharacterManager>();
    }

    /// <summary>
    /// Shorthand for a girl's item; item and color are indices within the category.
    /// </summary>
    static CCDressItemData Girl(DressCategory category, int item, int color)
    {
        return new CCDressItemData(DressType.Girl, category, item, color);
    }

    [Fact]
    public void DressItemIsWornReplacedRemovedAndTheOutfitComesBack()
    {
        CCCharacterManager manager = Manager(GameSceneID.Dress_Girl);
        CCCharacterDress dress = manager.MainCharacter.Dress;
        // The bride starts in the basic outfit, whose top is item 3.
        Assert.Equal(3, dress.GetDressItem(DressCategory.Top).itemIndex);

        // A dress takes the top and bottom slots.
        dress.AddDress(Girl(DressCategory.Dress, 5, 2));
        Assert.Equal(Girl(DressCategory.Dress, 5, 2), dress.GetDressItem(DressCategory.Dress));
        // An emptied slot still answers with an item, but its itemIndex is 0 and it has no dress
        // object.
        Assert.Equal(0, dress.GetDressItem(DressCategory.Top).itemIndex);
        Assert.Null(dress.GetDressObject(DressCategory.Bottom));

        dress.AddDress(Girl(DressCategory.Dress, 7, 1));
        Assert.Equal(7, dress.GetDressItem(DressCategory.Dress).itemIndex);
        // A second dress replaces the first rather than adding another Dress entry.
        Assert.Single(dress.GetDressData(), d => d.category == DressCategory.Dress);

        dress.AddDress(Girl(DressCategory.Earrings, 2, 3));
        // Saved while the dress and earrings are worn, so the load below must give them back, not
        // the basic outfit.
        manager.SaveCharacterDress(manager.MainCharacter);
        List<CCDressItemData> saved = dress.GetDressData();

        // Taken off, the basic top and bottom come back.
        dress.RemoveDress(Girl(DressCategory.Dress, 7, 1));
        // AddBasic puts the basic top 3 and bottom 1, in colour 1, back into the emptied slots.
        dress.AddBasic();
        Assert.Equal(0, dress.GetDressItem(DressCategory.Dress).itemIndex);
        Assert.Equal(Girl(DressCategory.Top, 3, 1), dress.GetDressItem(DressCategory.Top));
        Assert.Equal(Girl(DressCategory.Bottom, 1, 1), dress.GetDressItem(DressCategory.Bottom));

        CCCharacterControl loaded = manager.LoadCharacter(GameCharacterID.Girl);
        // Compared as sets, so the order GetDressData returns does not matter.
        Assert.Equal(new HashSet<CCDressItemData>(saved), new HashSet<CCDressItemData>(loaded.Dress.GetDressData()));
    }

    [Fact]
    public void GroomIsSavedApartFromTheBride()
    {
        CCCharacterManager manager = Manager(GameSceneID.Dress_Boy);
        CCCharacterControl groom = manager.LoadCharacter(GameCharacterID.Boy, null);
        Assert.Equal(GameCharacterID.Boy, groom.CharacterID);
        // The groom loads wearing suit 1.
        Assert.Equal(1, groom.Dress.GetDressItem(DressCategory.Suit).itemIndex);

        groom.Dress.AddDress(new CCDressItemData(DressType.Boy, DressCategory.Tie, 4, 2));
        manager.SaveCharacterDress(groom);

        // The main character's tie slot is still empty, so saving the groom did not write over the
        // bride.
        Assert.Equal(0, manager.MainCharacter.Dress.GetDressItem(DressCategory.Tie).itemIndex);
        CCCharacterControl again = manager.LoadCharacter(GameCharacterID.Boy);
        Assert.Equal(new CCDressItemData(DressType.Boy, DressCategory.Tie, 4, 2), again.Dress.GetDressItem(DressCategory.Tie));
    }

    [Fact]
    public void ColourChangeIsKeptPerItem()
    {
        CCCharacterManager manager = Manager(GameSceneID.Dress_Girl);
        CCCharacterDress dress = manager.MainCharacter.Dress;

        // The list button's item; a colour button writes its colour into the item it is handed.
        CCDressItemData listItem = Girl(DressCategory.Shoes, 4, 1);
        dress.AddDress(listItem);
        // CCDressItemData is copied on assignment, so changing handed leaves listItem at colour 1,
        // as the next assert checks.
        CCDressItemData handed = listItem;
        handed.colorIndex = 3;
        // The same item in another colour replaces the worn one rather than adding a second shoes
        // entry.
        dress.AddDress(handed);

        Assert.Equal(1, listItem.colorIndex);
        Assert.Equal(3, dress.GetDressItem(DressCategory.Shoes).colorIndex);
        // The list item is no longer the worn one, so tapping it puts colour 1 back on.
        Assert.NotEqual(listItem, dress.GetDressItem(DressCategory.Shoes));
        Assert.Contains(handed, dress.GetDressData());

        dress.AddDress(Girl(DressCategory.Top, 2, 4));
        dress.HairColor = new Color(0.25f, 0.5f, 0.75f, 1f);
        manager.SaveCharacterDress(manager.MainCharacter);
        CCCharacterDress loaded = manager.LoadCharacter(GameCharacterID.Girl).Dress;
        Assert.Equal(3, loaded.GetDressItem(DressCategory.Shoes).colorIndex);
        Assert.Equal(4, loaded.GetDressItem(DressCategory.Top).colorIndex);
        Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), loaded.HairColor);
        Material hair = loaded.GetDressObject(DressCategory.HairFront).GetComponentInChildren<SkinnedMeshRenderer>().material;
        // After a load, the hair colour must also reach the hair mesh's material, not only the
        // HairColor property.
        Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), hair.GetColor("Output_Color"));
    }

    [Fact]
    public void WearingTheEmptyItemOfAFreeSlotChangesNothing()
    {
        CCCharacterDress dress = Manager(GameSceneID.Dress_Girl).MainCharacter.Dress;
        int count = dress.GetDressData().Count;

        // A free slot hands out an item with itemIndex 0; wearing it must add neither an entry nor
        // an object.
        dress.AddDress(dress.GetDressItem(DressCategory.HeadDress));
        Assert.Equal(count, dress.GetDressData().Count);
        Assert.Null(dress.GetDressObject(DressCategory.HeadDress));
    }

    [Fact]
    public void FaceMorphIndexIsSavedAndReloaded()
    {
        CCCharacterManager manager = Manager(GameSceneID.Dress_Girl);
        CCCharacterBody body = manager.MainCharacter.Dress.body;
        // Before any morph, each type reads its default index.
        Assert.Equal(FaceMorphType.EyeColor.GetDefaultIndex(), body.m_MorphData.GetMorphIndex(FaceMorphType.EyeColor));

        body.Morph(FaceMorphType.EyeBrow, 7);
        body.Morph(FaceMorphType.a_Color, 3);
        manager.SaveCharacterDress(manager.MainCharacter);

        CCCharacterMorphData loaded = manager.LoadCharacter(GameCharacterID.Girl).Dress.body.m_MorphData;
        Assert.Equal(7, loaded.GetMorphIndex(FaceMorphType.EyeBrow));
        Assert.Equal(3, loaded.GetMorphIndex(FaceMorphType.a_Color));
        // A morph never touched keeps its default index through save and load.
        Assert.Equal(FaceMorphType.d_Nose.GetDefaultIndex(), loaded.GetMorphIndex(FaceMorphType.d_Nose));
    }

    [Fact]
    public void SceneEndPutsTheBrideBackInHerPose()
    {
        CCCharacterManager manager = Manager(GameSceneID.Dress_Girl);
        manager.InitMainCharacter();
        // SaveState records the pose InitMainCharacter gave; LoadState must put back local
        // position zero and scale one.
        manager.SaveState();
        Transform bride = manager.MainCharacter.transform;
        bride.position = new Vector3(0.69f, -0.15f, -2.65f);
        bride.localScale = Vector3.one * 0.6f;

        manager.LoadState();
        Assert.Equal(Vector3.zero, bride.localPosition);
        Assert.Equal(Vector3.one, bride.localScale);
    }

    [Fact]
    public void RefilledListIsLaidOutFromItsStart()
    {
        TestGame.Reset();
        GameObject list = new GameObject("list");
        list.AddComponent<ScrollRect>().horizontal = false;
        GameObject grid = new GameObject("grid");
        grid.transform.SetParent(list.transform, false);
        // The grid's resting place, which InitSize must bring it back to.
        grid.transform.localPosition = new Vector3(0f, 50f, 0f);
        ((RectTransform)grid.transform).sizeDelta = new Vector2(300f, 100f);
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        layout.padding = new RectOffset(0, 0, 0, 0);
        layout.cellSize = new Vector2(130f, 180f);
        CCScrollControl control = list.AddComponent<CCScrollControl>();
        Transform[] items = new Transform[5];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = new GameObject("item" + i).transform;
            items[i].SetParent(grid.transform, false);
        }

        // The list slides its grid away before it refills it.
        grid.transform.localPosition = new Vector3(0f, -768f, 0f);
        control.InitSize();

        Assert.Equal(new Vector3(0f, 50f, 0f), grid.transform.localPosition);
        // Two 130-wide cells fit in 300, so five items take three rows.
        Assert.Equal(540f, ((RectTransform)grid.transform).sizeDelta.y);
        // Cells are laid from the grid's top-left corner: x = -150 + 65 = -85, y = 270 - 90 = 180;
        // item 3 is row 1, column 1, so (-85 + 130, 180 - 180) = (45, 0).
        Assert.Equal(new Vector3(-85f, 180f, 0f), items[0].localPosition);
        Assert.Equal(new Vector3(45f, 0f, 0f), items[3].localPosition);
    }
}
