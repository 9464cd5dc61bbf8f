using System.IO;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

public class CoreTests
{
    // Distinct achievements add fans at their milestones and are kept in the record.
    [Fact]
    public void DressupAchievementsGiveFansAtTenDistinctItems()
    {
        TestGame.Start(GameSceneID.Map);
        GameMainController main = GameMainController.Instance;
        GameData data = GameData.Instance;

        for (int i = 1; i <= 9; i++)
            main.SetDressupAchievements("dress_" + i);
        // A repeat of dress_1 is not counted, so nine distinct ids still give no fans.
        main.SetDressupAchievements("dress_1");
        Assert.Equal(0, data.CharacterFans);

        main.SetDressupAchievements("dress_10");
        Assert.Equal(5, data.CharacterFans);

        // A new record model reads from storage, so the list and the fans must have been saved.
        GameRecordStateModel reloaded = new GameRecordStateModel();
        Assert.Equal(10, reloaded.dressupAchievementsList.Count);
        Assert.Equal(5, reloaded.GetInt("character_fans"));
    }

    [Fact]
    public void RepeatedIdsNeverReachAMilestone()
    {
        GameRecordStateModel record = TestGame.Start(GameSceneID.Map).Get<GameRecordStateModel>();
        GameMainController main = GameMainController.Instance;
        GameData data = GameData.Instance;

        main.SetNailSalonAchievements("nail_1");
        // The repeated nail_1 counts once; nail_2, the second distinct id, already reaches the
        // nail salon's milestone.
        main.SetNailSalonAchievements("nail_1");
        Assert.Equal(0, data.CharacterFans);
        main.SetNailSalonAchievements("nail_2");
        Assert.Equal(5, data.CharacterFans);

        for (int i = 0; i < 3; i++)
            main.SetDanceMovesAchievements(7);
        Assert.Single(record.danceMovesAchievementsList);
        Assert.Equal(5, data.CharacterFans);
    }

    [Fact]
    public void LeagueTiersAreAwardedOnce()
    {
        TestGame.Start(GameSceneID.Map);
        GameMainController main = GameMainController.Instance;
        GameData data = GameData.Instance;

        // A rank of 81 earns nothing; 70 earns 5 fans, and 65 after it earns nothing more.
        Assert.False(main.SetLeagueAchievements(81));
        Assert.True(main.SetLeagueAchievements(70));
        Assert.Equal(5, data.CharacterFans);
        Assert.False(main.SetLeagueAchievements(65));
        // Rank 15 adds 1100 fans (5 to 1105); 1 and -1 after it earn nothing.
        Assert.True(main.SetLeagueAchievements(15));
        Assert.Equal(1105, data.CharacterFans);
        Assert.False(main.SetLeagueAchievements(1));
        Assert.False(main.SetLeagueAchievements(-1));
    }

    // The data tables the scenes look things up in, unknown keys included.
    [Fact]
    public void DataTablesAnswerKnownAndUnknownKeys()
    {
        TestGame.Start(GameSceneID.Map);
        GameData data = GameData.Instance;

        Assert.Equal(13, data.GetSceneStar(GameSceneID.Clinic));
        Assert.Equal(50, data.GetSceneStar(GameSceneID.CoverShoot, SceneStarState.Reward));
        // Scenes without a table use the shared row, which has no reward row.
        Assert.Equal(35, data.GetSceneStar(GameSceneID.Map, SceneStarState.RV));
        // The shared row has no reward value, so Reward gives 0 rather than throwing.
        Assert.Equal(0, data.GetSceneStar(GameSceneID.Map, SceneStarState.Reward));

        CCDressItemData bottom = new CCDressItemData(DressType.Girl, DressCategory.Bottom, 8, 1);
        Assert.Equal("dressup_color_red", data.ChangeColorBtnSpriteName(bottom, 2));
        Assert.Equal(CCColorType.Orange, data.GetDressColorType(bottom, 5));
        CCDressItemData glasses = new CCDressItemData(DressType.Girl, DressCategory.Glasses, 99, 1);
        // An item index with no colour entry gives the "none" sprite.
        Assert.Equal("dressup_color_none", data.ChangeColorBtnSpriteName(glasses, 2));

        Assert.Equal(1, data.GetItemCount("Feed_004"));
        // An unknown item gives -1, not 0.
        Assert.Equal(-1, data.GetItemCount("no_such_item"));

        Assert.Equal(12, DressData.Instance.GetCount(DressType.Girl, DressCategory.Dress));
        // A category absent from the girl's table gives 0.
        Assert.Equal(0, DressData.Instance.GetCount(DressType.Girl, DressCategory.Tie));
        Assert.NotEmpty(StoryData.Instance.GetStory(StoryData.guide_map_story_001));
        Assert.Null(StoryData.Instance.GetStory("no_such_story"));
        Assert.Equal(120, SceneGoldData.Instance.GetGoldData(GameSceneID.PersonalShopper).freePrice);
        Assert.Null(SceneGoldData.Instance.GetGoldData(GameSceneID.Dress_Girl));
    }

    // Repeat completions of a scene lower its stars until the last slot; leaving the scene resets
    // them. GetSceneStar reads the progress of the shared GameData.
    [Fact]
    public void CompletingASceneLowersItsStarsUntilTheVisitEnds()
    {
        TestGame.Start(GameSceneID.Clinic);
        GameData data = GameData.Instance;

        // Clear counts as one completion: 13 drops to 9, and after six completions to 4.
        data.GetSceneProcessData(GameSceneID.Clinic).Clear();
        Assert.Equal(9, data.GetSceneStar(GameSceneID.Clinic));
        for (int i = 0; i < 5; i++)
            data.GetSceneProcessData(GameSceneID.Clinic).Clear();
        Assert.Equal(4, data.GetSceneStar(GameSceneID.Clinic));

        // Ending the visit puts the stars back to 13.
        data.ClearSceneProcessData();
        Assert.Equal(13, data.GetSceneStar(GameSceneID.Clinic));
    }

    // The cover shoot saves its photo through the signal the context binds to SaveImageCommand.
    [Fact]
    public void SaveImageSignalCopiesThePhotoToTheGalleryAndReports()
    {
        GameContextView view = TestGame.Start(GameSceneID.CoverShoot);
        string photo = Path.Combine(Application.persistentDataPath, "shot_test.png");
        string copy = Path.Combine(Application.persistentDataPath, "Gallery", "shot_test.png");
        try
        {
            // A real PNG file, so the command has something to copy into Gallery.
            File.WriteAllBytes(photo, new Texture2D(4, 4).EncodeToPNG());
            SaveImageSignal signal = view.Get<SaveImageSignal>();

            bool? saved = null;
            // saved is read right after Dispatch, so the callback must run before Dispatch
            // returns.
            signal.Dispatch(photo, ok => saved = ok);
            Assert.True(saved);
            Assert.True(File.Exists(copy));

            // A path with no file must report false.
            signal.Dispatch(photo + ".missing", ok => saved = ok);
            Assert.False(saved);
        }
        finally
        {
            // Runs even when an assert fails, so no files stay in persistentDataPath for later
            // tests.
            File.Delete(photo);
            File.Delete(copy);
        }
    }
}
