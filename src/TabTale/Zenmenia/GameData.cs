/*
 * Holds the game's shared runtime state and fixed design tables behind a singleton, Instance,
 * which is created on first access. Init builds the tables in a fixed order: role data, the phone
 * message, star, store, item-count and dress-lock data, button animation data, dress colors and
 * rate-us scenes. The item-count step reads and writes the injected recordStateModel, so that
 * property must be set before Init runs. Lookups such as the dress color, star and lock queries
 * only read the tables Init built. Item counts, character name and fans are persisted through
 * recordStateModel. Scene progress, temporary releases, the pending phone message and rate-us
 * tracking live only in memory.
 */
using System.Collections.Generic;
using LitJson;
using thelab;
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Instance builds one with the parameterless constructor. GetSceneStar and SetCurSceneID read
    /// through Instance rather than this, so on any other object they still see the singleton's
    /// scene data.
    /// </summary>
    public class GameData
    {
        #region DressColorConfig
        /// <summary>
        /// Maps an item key of the form category_NNN to five palette slots. Each slot holds a code
        /// from 0 to 8, which the methods below turn into a sprite name or a CCColorType. Every
        /// entry's first slot is 0, so slot 0 always resolves to none.
        /// </summary>
        Dictionary<string, int[]> mDressColorConfig;

        /// <summary>
        /// Creates a new dictionary on each call, so running Init again replaces the table instead
        /// of adding to it. A key repeated inside this method would make Dictionary.Add throw.
        /// </summary>
        void InitDressColorData()
        {
            mDressColorConfig = new Dictionary<string, int[]>();
            mDressColorConfig.Add("bottom_008", new int[] { 0, 1, 5, 6, 8 });
            mDressColorConfig.Add("bottom_006", new int[] { 0, 6, 2, 3, 8 });
            mDressColorConfig.Add("bottom_001", new int[] { 0, 1, 4, 6, 7 });
            mDressColorConfig.Add("bottom_004", new int[] { 0, 2, 5, 4, 8 });
            mDressColorConfig.Add("bottom_007", new int[] { 0, 5, 7, 4, 2 });
            mDressColorConfig.Add("bottom_002", new int[] { 0, 1, 6, 5, 3 });
            mDressColorConfig.Add("bottom_005", new int[] { 0, 5, 1, 3, 8 });
            mDressColorConfig.Add("bottom_003", new int[] { 0, 1, 2, 3, 8 });
            mDressColorConfig.Add("choker_011", new int[] { 0, 3, 5, 8, 2 });
            mDressColorConfig.Add("choker_006", new int[] { 0, 6, 5, 3, 7 });
            mDressColorConfig.Add("choker_012", new int[] { 0, 6, 5, 7, 4 });
            mDressColorConfig.Add("choker_010", new int[] { 0, 5, 7, 2, 4 });
            mDressColorConfig.Add("choker_003", new int[] { 0, 5, 2, 3, 4 });
            mDressColorConfig.Add("choker_009", new int[] { 0, 6, 2, 7, 8 });
            mDressColorConfig.Add("choker_007", new int[] { 0, 6, 8, 5, 7 });
            mDressColorConfig.Add("choker_002", new int[] { 0, 6, 1, 2, 7 });
            mDressColorConfig.Add("choker_008", new int[] { 0, 2, 5, 7, 4 });
            mDressColorConfig.Add("choker_005", new int[] { 0, 5, 2, 7, 4 });
            mDressColorConfig.Add("choker_004", new int[] { 0, 1, 5, 6, 7 });
            mDressColorConfig.Add("choker_001", new int[] { 0, 1, 2, 5, 6 });
            mDressColorConfig.Add("headdress_010", new int[] { 0, 5, 8, 1, 2 });
            mDressColorConfig.Add("headdress_002", new int[] { 0, 1, 6, 2, 3 });
            mDressColorConfig.Add("headdress_011", new int[] { 0, 8, 6, 2, 5 });
            mDressColorConfig.Add("headdress_003", new int[] { 0, 1, 5, 7, 2 });
            mDressColorConfig.Add("headdress_012", new int[] { 0, 4, 6, 5, 7 });
            mDressColorConfig.Add("headdress_001", new int[] { 0, 1, 5, 7, 2 });
            mDressColorConfig.Add("headdress_004", new int[] { 0, 6, 2, 7, 4 });
            mDressColorConfig.Add("headdress_006", new int[] { 0, 1, 6, 5, 4 });
            mDressColorConfig.Add("headdress_008", new int[] { 0, 1, 6, 5, 2 });
            mDressColorConfig.Add("headdress_007", new int[] { 0, 6, 5, 2, 8 });
            mDressColorConfig.Add("headdress_005", new int[] { 0, 2, 6, 7, 4 });
            mDressColorConfig.Add("headdress_009", new int[] { 0, 1, 6, 2, 3 });
            mDressColorConfig.Add("dress_001", new int[] { 0, 2, 6, 8, 5 });
            mDressColorConfig.Add("dress_003", new int[] { 0, 1, 2, 3, 6 });
            mDressColorConfig.Add("dress_004", new int[] { 0, 6, 1, 3, 5 });
            mDressColorConfig.Add("dress_012", new int[] { 0, 3, 4, 5, 7 });
            mDressColorConfig.Add("dress_009", new int[] { 0, 1, 6, 8, 7 });
            mDressColorConfig.Add("dress_008", new int[] { 0, 1, 5, 3, 2 });
            mDressColorConfig.Add("dress_010", new int[] { 0, 1, 3, 6, 8 });
            mDressColorConfig.Add("dress_005", new int[] { 0, 6, 2, 7, 8 });
            mDressColorConfig.Add("dress_011", new int[] { 0, 7, 5, 6, 8 });
            mDressColorConfig.Add("dress_002", new int[] { 0, 6, 2, 3, 1 });
            mDressColorConfig.Add("dress_006", new int[] { 0, 5, 4, 7, 2 });
            mDressColorConfig.Add("dress_007", new int[] { 0, 1, 5, 8, 6 });
            mDressColorConfig.Add("glass_004", new int[] { 0, 1, 5, 4, 2 });
            mDressColorConfig.Add("glass_005", new int[] { 0, 6, 5, 3, 4 });
            mDressColorConfig.Add("glass_001", new int[] { 0, 2, 8, 4, 7 });
            mDressColorConfig.Add("glass_009", new int[] { 0, 6, 2, 3, 4 });
            mDressColorConfig.Add("glass_006", new int[] { 0, 1, 6, 2, 7 });
            mDressColorConfig.Add("glass_012", new int[] { 0, 5, 3, 1, 2 });
            mDressColorConfig.Add("glass_010", new int[] { 0, 2, 3, 4, 5 });
            mDressColorConfig.Add("glass_007", new int[] { 0, 5, 3, 4, 6 });
            mDressColorConfig.Add("glass_011", new int[] { 0, 1, 7, 6, 2 });
            mDressColorConfig.Add("glass_008", new int[] { 0, 1, 2, 3, 4 });
            mDressColorConfig.Add("glass_003", new int[] { 0, 1, 2, 7, 6 });
            mDressColorConfig.Add("glass_002", new int[] { 0, 6, 8, 7, 4 });
            mDressColorConfig.Add("shoes_011", new int[] { 0, 6, 5, 7, 8 });
            mDressColorConfig.Add("shoes_001", new int[] { 0, 6, 7, 5, 3 });
            mDressColorConfig.Add("shoes_009", new int[] { 0, 1, 2, 7, 8 });
            mDressColorConfig.Add("shoes_002", new int[] { 0, 1, 6, 2, 7 });
            mDressColorConfig.Add("shoes_003", new int[] { 0, 5, 3, 2, 4 });
            mDressColorConfig.Add("shoes_008", new int[] { 0, 1, 6, 5, 7 });
            mDressColorConfig.Add("shoes_004", new int[] { 0, 6, 5, 2, 7 });
            mDressColorConfig.Add("shoes_005", new int[] { 0, 1, 5, 7, 4 });
            mDressColorConfig.Add("shoes_007", new int[] { 0, 1, 6, 3, 8 });
            mDressColorConfig.Add("shoes_010", new int[] { 0, 6, 3, 7, 2 });
            mDressColorConfig.Add("shoes_012", new int[] { 0, 6, 2, 7, 4 });
            mDressColorConfig.Add("shoes_006", new int[] { 0, 5, 3, 4, 8 });
            mDressColorConfig.Add("top_002", new int[] { 0, 5, 1, 2, 8 });
            mDressColorConfig.Add("top_004", new int[] { 0, 7, 5, 2, 6 });
            mDressColorConfig.Add("top_006", new int[] { 0, 1, 5, 2, 8 });
            mDressColorConfig.Add("top_008", new int[] { 0, 6, 5, 7, 1 });
            mDressColorConfig.Add("top_005", new int[] { 0, 1, 3, 5, 6 });
            mDressColorConfig.Add("top_003", new int[] { 0, 1, 5, 7, 2 });
            mDressColorConfig.Add("top_007", new int[] { 0, 1, 3, 5, 7 });
            mDressColorConfig.Add("top_001", new int[] { 0, 1, 5, 2, 6 });
        }
        /// <summary>
        /// Takes a raw item key and a zero-based slot. An unknown key leaves the code at 0 and
        /// gives dressup_color_none without reading a slot. A known key with pIndex outside 0 to 4
        /// throws IndexOutOfRangeException. Example: top_004 with pIndex 1 reads {0,7,5,2,6}[1] = 7
        /// and returns dressup_color_young.
        /// </summary>
        public string ChangeColorBtnSpriteName(string pName, int pIndex)
        {
            int colorIndex = 0;
            // Guarding with ContainsKey is what lets unknown items fall through to the none sprite
            // instead of throwing KeyNotFoundException.
            if (mDressColorConfig.ContainsKey(pName))
            {
                colorIndex = mDressColorConfig[pName][pIndex];
            }
            // Codes outside 0 to 8 cannot come from the table as built, but they would also reach
            // the none sprite after the switch.
            switch (colorIndex)
            {
                case 0:
                    return "dressup_color_none";

                case 1:
                    return "dressup_color_red";

                case 2:
                    return "dressup_color_blue";

                case 3:
                    return "dressup_color_green";

                case 4:
                    return "dressup_color_yellow";

                case 5:
                    return "dressup_color_purple";

                case 6:
                    return "dressup_color_powder";

                case 7:
                    return "dressup_color_young";

                case 8:
                    return "dressup_color_naturals";
            }
            return "dressup_color_none";
        }
        /// <summary>
        /// Does the same translation as the string overload, but colorIndex is one-based and the
        /// key is built from the item data. Example: if CCEnum.Get gives "shoes" and itemIndex is
        /// 3, the key is shoes_003. colorIndex 2 becomes slot 1, which reads {0,5,3,2,4}[1] = 5, so
        /// the purple sprite comes back.
        /// </summary>
        public string ChangeColorBtnSpriteName(CCDressItemData data, int colorIndex)
        {
            // Turns the one-based button position into an array slot. A colorIndex of 0 becomes -1
            // and throws for any known item; an unknown item never reads the array, so it still
            // returns none.
            colorIndex--;
            int curColorIndex = 0;
            // D3 pads the index to three digits, so 7 matches keys ending in _007. An index of
            // 1000 or more prints four digits and matches no key, which gives none.
            string itemName = string.Format("{0}_{1:D3}", CCEnum.Get(data.category), data.itemIndex);
            if (mDressColorConfig.ContainsKey(itemName))
            {
                curColorIndex = mDressColorConfig[itemName][colorIndex];
            }
            switch (curColorIndex)
            {
                case 0:
                    return "dressup_color_none";

                case 1:
                    return "dressup_color_red";

                case 2:
                    return "dressup_color_blue";

                case 3:
                    return "dressup_color_green";

                case 4:
                    return "dressup_color_yellow";

                case 5:
                    return "dressup_color_purple";

                case 6:
                    return "dressup_color_powder";

                case 7:
                    return "dressup_color_young";

                case 8:
                    return "dressup_color_naturals";
            }
            return "dressup_color_none";
        }
        /// <summary>
        /// Returns the enum counterpart of the sprite lookup. It uses the same one-based index, key
        /// format and unknown-item fallback as ChangeColorBtnSpriteName(CCDressItemData,int), and
        /// an unknown item gives CCColorType.None.
        /// </summary>
        public CCColorType GetDressColorType(CCDressItemData data, int index)
        {
            index--;
            string itemName = string.Format("{0}_{1:D3}", CCEnum.Get(data.category), data.itemIndex);
            int curColorIndex = 0;
            // An item missing from the table keeps code 0, so it maps to None without any bounds
            // check on index.
            if (mDressColorConfig.ContainsKey(itemName))
            {
                curColorIndex = mDressColorConfig[itemName][index];
            }
            switch (curColorIndex)
            {
                case 0:
                    return CCColorType.None;

                case 1:
                    return CCColorType.Red;

                case 2:
                    return CCColorType.Blue;

                case 3:
                    return CCColorType.Green;

                case 4:
                    return CCColorType.Yellow;

                case 5:
                    return CCColorType.Purple;

                case 6:
                    return CCColorType.Powder;

                case 7:
                    return CCColorType.Young;

                case 8:
                    return CCColorType.Orange;
            }
            return CCColorType.None;
        }
        #endregion

        #region Animation Data

        /// <summary>
        /// Each GameData object builds its own set of these descriptors. Several fields pass
        /// identical constructor arguments, such as the pet, puppy, kitty and bunny like and
        /// dislike pairs. Some pairs differ only by the WrapMode.Loop argument, for example
        /// CA_Salon_Zhayanjing and CA_Salon_Zhayanjing_noloop.
        /// </summary>
        public CCAnimationData CA_Basic_Pose_01 = new CCAnimationData("pose01", "2.01");
        public CCAnimationData CA_Basic_Pose_02 = new CCAnimationData("pose02", "2.02");
        public CCAnimationData CA_Basic_Pose_03 = new CCAnimationData("pose03", "2.03");
        public CCAnimationData CA_Basic_Pose_04 = new CCAnimationData("pose04", "2.04");
        public CCAnimationData CA_Basic_Standby = new CCAnimationData("standby");
        public CCAnimationData CA_Basic_Standby_01 = new CCAnimationData("standby_01");
        public CCAnimationData CA_Basic_Standby_02 = new CCAnimationData("standby_02", "2.08");
        public CCAnimationData CA_Hit_Head = new CCAnimationData("hit_head", "2.01");
        public CCAnimationData CA_Hit_Foot_L = new CCAnimationData("hit_foot_l", "2.01");
        public CCAnimationData CA_Hit_Foot_R = new CCAnimationData("hit_foot_r", "2.01");
        public CCAnimationData CA_Touch = new CCAnimationData("touch");
        public CCAnimationData CA_Walk = new CCAnimationData("walk", "", WrapMode.Loop);
        public CCAnimationData CA_Walk_Wan = new CCAnimationData("walk_wan", "", WrapMode.Loop);
        public CCAnimationData CA_Walk_Ti = new CCAnimationData("walk_ti", "", WrapMode.Loop);
        public CCAnimationData CA_Pose_01 = new CCAnimationData("pose_01", "pose_01");
        public CCAnimationData CA_Dress_Bottom = new CCAnimationData("du_bottoms", "player01@du_bottoms");
        public CCAnimationData CA_Dress_Shoes = new CCAnimationData("du_shoes");
        public CCAnimationData CA_Dress_Jewelry = new CCAnimationData("du_jewelry", "player01@du_jewelry");
        public CCAnimationData CA_Dress_Top = new CCAnimationData("du_top", "player01@du_top");
        public CCAnimationData CA_Dress_Satisfy = new CCAnimationData("du_satisfy", "player01@du_satisfy");
        public CCAnimationData CA_Dress_UnSatisfy = new CCAnimationData("du_unsatisfy", "player01@du_unsatisfy");
        public CCAnimationData CA_DressBoy_Pants = new CCAnimationData("du_pants", "player02@du_pants");
        public CCAnimationData CA_DressBoy_Shoe = new CCAnimationData("du_shoe");
        public CCAnimationData CA_DressBoy_Standby = new CCAnimationData("du_standby");
        public CCAnimationData CA_DressBoy_Top = new CCAnimationData("du_top");
        public CCAnimationData CA_DressBoy_Satisfy = new CCAnimationData("du_satisfy", "player02@du_satisfy");
        public CCAnimationData CA_DressBoy_UnSatisfy = new CCAnimationData("du_unsatisfy", "player02@du_unsatisfy");
        public CCAnimationData CA_Makeup_face_closeeyes = new CCAnimationData("face_closeeye");
        public CCAnimationData CA_Makeup_face_openeyes = new CCAnimationData("face_openeye");
        public CCAnimationData CA_Makeup_face_pain = new CCAnimationData("face_pain", "FG2.11");
        public CCAnimationData CA_Makeup_face_standby = new CCAnimationData("face_standby");
        public CCAnimationData CA_Makeup_face_standby_loop = new CCAnimationData("face_standby", "", WrapMode.Loop);
        public CCAnimationData CA_Makeup_face_stay = new CCAnimationData("face_stay", "", WrapMode.Loop);
        public CCAnimationData CA_Face_Still = new CCAnimationData("face_still", "", WrapMode.Loop);
        public CCAnimationData CA_Makeup_face_eyeblack_left = new CCAnimationData("face_eyeblack_left0");
        public CCAnimationData CA_Makeup_face_eyeblack_right = new CCAnimationData("face_eyeblack_right0");
        public CCAnimationData CA_Makeup_face_see = new CCAnimationData("face_see", "FG2.13");
        public CCAnimationData CA_Makeup_face_hi = new CCAnimationData("face_hi", "FG2.07");
        public CCAnimationData CA_Makeup_face_look = new CCAnimationData("face_look", "FG2.08");
        public CCAnimationData CA_Makeup_face_happylook = new CCAnimationData("face_happylook", "FG2.06");
        public CCAnimationData CA_Makeup_face_sing = new CCAnimationData("face_sing", "FG2.14");
        public CCAnimationData CA_CS_Pose = new CCAnimationData("photography");
        public CCAnimationData CA_Salon_Smile = new CCAnimationData("salon_standby_01", "2.24");
        public CCAnimationData CA_Salon_Look = new CCAnimationData("salon_mirror_01", "2.27");
        public CCAnimationData CA_Salon_Standby = new CCAnimationData("salon_standby_01");
        public CCAnimationData CA_Salon_Standby_loop = new CCAnimationData("salon_standby_01", "", WrapMode.Loop);
        public CCAnimationData CA_Salon_Win = new CCAnimationData("salon_win", "2.25");
        public CCAnimationData CA_Salon_Zhaojingzi = new CCAnimationData("salon_mirror_02", "2.27");
        public CCAnimationData CA_Salon_Zhayanjing = new CCAnimationData("salon_standby_02", "", WrapMode.Loop);
        public CCAnimationData CA_Salon_Zhayanjing_noloop = new CCAnimationData("salon_standby_02");
        public CCAnimationData CA_Cover_Left = new CCAnimationData("cover_l", "", WrapMode.Loop);
        public CCAnimationData CA_Cover_Right = new CCAnimationData("cover", "", WrapMode.Loop);
        public CCAnimationData CA_FlowerGirl_StandBy = new CCAnimationData("standby");
        public CCAnimationData CA_FlowerGirl_Pose3 = new CCAnimationData("pose_03", "2.33");
        public CCAnimationData CA_FlowerGirl_Pose4 = new CCAnimationData("pose_04", "2.34");
        public CCAnimationData CA_Groom_Dress_Standby = new CCAnimationData("du_standby");
        public CCAnimationData CA_Groom_Dress_Pose_02 = new CCAnimationData("pose2");
        public CCAnimationData CA_Photo_StandBy = new CCAnimationData("cover_shot");
        public CCAnimationData CA_Spa_Standby = new CCAnimationData("face_standby");
        public CCAnimationData CA_Spa_CloseEyes = new CCAnimationData("face_closeeye");
        public CCAnimationData CA_Spa_Openeyes = new CCAnimationData("face_openeye");
        public CCAnimationData CA_Spa_Standby_Loop = new CCAnimationData("face_standby", "", WrapMode.Loop);
        public CCAnimationData CA_Face_Pain = new CCAnimationData("face_pain", "2.44");
        public CCAnimationData CA_Face_Perfume = new CCAnimationData("face_perfume", "2.43");
        public CCAnimationData CA_Dance_001 = new CCAnimationData("dance_01");
        public CCAnimationData CA_Dance_008 = new CCAnimationData("dance_08");
        public CCAnimationData CA_Dance_010 = new CCAnimationData("dance_10");
        public CCAnimationData CA_Coverpage_transtion = new CCAnimationData("dance_transition");
        public CCAnimationData CA_Wedding_Princess_Crown_03 = new CCAnimationData("crown_03");
        public CCAnimationData CA_Wedding_Princess_Crown_05 = new CCAnimationData("crown_05");
        public CCAnimationData CA_Wedding_Princess_Crown_050 = new CCAnimationData("crown_050");
        public CCAnimationData CA_Wedding_Princess_Crown_051 = new CCAnimationData("crown_051");
        public CCAnimationData CA_Wedding_Princess_Crown_06 = new CCAnimationData("crown_06");
        public CCAnimationData CA_Wedding_Princess_Crown_07 = new CCAnimationData("crown_07");
        public CCAnimationData CA_Wedding_Princess_Crown_070 = new CCAnimationData("crown_070");
        public CCAnimationData CA_Wedding_Princess_Crown_08 = new CCAnimationData("crown_08");
        public CCAnimationData CA_Wedding_Princess_Crown_09 = new CCAnimationData("crown_09");
        public CCAnimationData CA_Wedding_Princess_Crown_10 = new CCAnimationData("crown_10");
        public CCAnimationData CA_Wedding_Princess_Crown_11 = new CCAnimationData("crown_11");
        public CCAnimationData CA_Wedding_Princess_Crown_110 = new CCAnimationData("crown_110");
        public CCAnimationData CA_Wedding_Princess_Crown_111 = new CCAnimationData("crown_111");
        public CCAnimationData CA_Wedding_Princess_Crown_12 = new CCAnimationData("crown_12");
        public CCAnimationData CA_Wedding_Prince_Crown_04 = new CCAnimationData("crown_04");
        public CCAnimationData CA_Wedding_Prince_Crown_06 = new CCAnimationData("crown_06");
        public CCAnimationData CA_Wedding_Prince_Crown_07 = new CCAnimationData("crown_07");
        public CCAnimationData CA_Wedding_Prince_Crown_070 = new CCAnimationData("crown_070");
        public CCAnimationData CA_Wedding_Prince_Crown_08 = new CCAnimationData("crown_08");
        public CCAnimationData CA_Wedding_Prince_Crown_09 = new CCAnimationData("crown_09");
        public CCAnimationData CA_Wedding_Prince_Crown_10 = new CCAnimationData("crown_10");
        public CCAnimationData CA_Wedding_Prince_Crown_11 = new CCAnimationData("crown_11");
        public CCAnimationData CA_Wedding_Prince_Crown_110 = new CCAnimationData("crown_110");
        public CCAnimationData CA_Wedding_Prince_Crown_111 = new CCAnimationData("crown_111");
        public CCAnimationData CA_Wedding_Prince_Crown_12 = new CCAnimationData("crown_12");
        public CCAnimationData CA_Wedding_Pet_DisLike = new CCAnimationData("pose01");
        public CCAnimationData CA_Wedding_Pet_Like = new CCAnimationData("pose02");
        public CCAnimationData CA_Wedding_Puppy_DisLike = new CCAnimationData("pose01");
        public CCAnimationData CA_Wedding_Puppy_Like = new CCAnimationData("pose02");
        public CCAnimationData CA_Wedding_Kitty_DisLike = new CCAnimationData("pose01");
        public CCAnimationData CA_Wedding_Kitty_Like = new CCAnimationData("pose02");
        public CCAnimationData CA_Wedding_Bunny_DisLike = new CCAnimationData("pose01");
        public CCAnimationData CA_Wedding_Bunny_Like = new CCAnimationData("pose02");
        public CCAnimationData CA_Entrance_Boy_Wait = new CCAnimationData("prom_camera_01");
        public CCAnimationData CA_Entrance_Girl_HorseEnter = new CCAnimationData("prom_camera_01_horse");
        public CCAnimationData CA_Entrance_Girl_HorseDown = new CCAnimationData("prom_camera_02_horse");
        public CCAnimationData CA_Entrance_04 = new CCAnimationData("prom_camera_04");
        public CCAnimationData CA_Entrance_05 = new CCAnimationData("prom_camera_05");
        public CCAnimationData CA_Entrance_06 = new CCAnimationData("prom_camera_06");
        public CCAnimationData CA_Entrance_Girl_07 = new CCAnimationData("prom_camera_07", "entrance_character", WrapMode.Loop);
        public CCAnimationData CA_Entrance_Boy_07 = new CCAnimationData("prom_camera_07", "", WrapMode.Loop);
        #endregion

        #region 产品进度
        /// <summary>
        /// Per-scene progress, added on demand by GetSceneProcessData and emptied only by
        /// ClearSceneProcessData. Nothing in this class saves it to storage.
        /// </summary>
        public Dictionary<GameSceneID, SceneProcessData> m_SceneProcessData = new Dictionary<GameSceneID, SceneProcessData>();
        /// <summary>
        /// Names of items released for now through AddTempRelease. Only ClearRvRelease empties it.
        /// </summary>
        List<string> m_ReleaseItemList = new List<string>();
        #endregion

        #region Item相关
        static string mItemPrefix = "game_item_id_";
        public GameCharacterID m_SaveCharaterID;
        /// <summary>
        /// Star number per item, filled by InitStarData. GetItemStar returns 0 for any item not
        /// listed.
        /// </summary>
        Dictionary<GameItemID, int> m_ItemStar;
        /// <summary>
        /// For each scene, one row of four star numbers per SceneStarState. GetSceneStar picks the
        /// row by state and the column by the scene's completion count.
        /// </summary>
        Dictionary<GameSceneID, List<SceneStarValue>> m_SceneStarValue;
        /// <summary>
        /// Item counts keyed by the GameItemID name text, copied to storage by SaveCount after each
        /// change. An item present here counts as countable, which changes what AddTempRelease does
        /// with it.
        /// </summary>
        Dictionary<string, int> m_ItemCountDic;
        /// <summary>
        /// Maps each product to the items it contains. GetItemPruductID searches it from item to
        /// product.
        /// </summary>
        Dictionary<GameProductID, List<GameItemID>> m_StoreSlot;
        /// <summary>
        /// Item indices per dress category that GetDressItemLockStatus reports as locked.
        /// </summary>
        Dictionary<DressCategory, List<int>> m_DressItemLock;

        /// <summary>
        /// Public lists filled from outside this class; nothing here adds to them or clears them.
        /// </summary>
        public List<GameItemChildID> m_ClinicXrayFinishedChildItem = new List<GameItemChildID>();

        public List<GameItemChildID> m_ClinicWormFinishedChildItem = new List<GameItemChildID>();
        /// <summary>
        /// InitItemCount loads from recordStateModel, so this step fails if that property has not
        /// been assigned.
        /// </summary>
        void InitConsumeData()
        {
            InitStarData();
            InitStoreData();
            InitItemCount();

            InitDressItemLock();
        }
        void InitStarData()
        {
            m_ItemStar = new Dictionary<GameItemID, int>();
            //Clinic
            m_ItemStar.Add(GameItemID.Clinic_Clip, 14);
            m_ItemStar.Add(GameItemID.Clinic_Spary, 14);
            m_ItemStar.Add(GameItemID.Clinic_Xray, 20);
            m_ItemStar.Add(GameItemID.Clinic_Temp, 8);
            m_ItemStar.Add(GameItemID.Clinic_Heart, 8);
            m_ItemStar.Add(GameItemID.Clinic_Inject, 8);
            m_ItemStar.Add(GameItemID.Clinic_Pill, 8);
            m_ItemStar.Add(GameItemID.Clinic_Zoom, 20);
            //Spa
            m_ItemStar.Add(GameItemID.spa_brush, 16);
            m_ItemStar.Add(GameItemID.spa_soap, 25);
            m_ItemStar.Add(GameItemID.spa_nozzle, 25);
            m_ItemStar.Add(GameItemID.spa_towel, 18);
            m_ItemStar.Add(GameItemID.spa_perfume, 16);


            // Every row listed has four values. Scenes with no entry of their own fall back to the
            // GameSceneID.None rows, which have no Reward row, so a Reward query for such a scene
            // gives 0. Clinic, ScrubApron and Spa have only a Released row, so an RV query for
            // them also gives 0.
            m_SceneStarValue = new Dictionary<GameSceneID, List<SceneStarValue>>();
            //Clinic
            m_SceneStarValue.Add(GameSceneID.Clinic, new List<SceneStarValue>() { new SceneStarValue(SceneStarState.Released, new int[] { 13, 9, 6, 4 }) });
            //ScrubApron
            m_SceneStarValue.Add(GameSceneID.ScrubApron, new List<SceneStarValue>() { new SceneStarValue(SceneStarState.Released, new int[] { 13, 13, 13, 13 }) });
            //Spa
            m_SceneStarValue.Add(GameSceneID.Spa, new List<SceneStarValue>() { new SceneStarValue(SceneStarState.Released, new int[] { 18, 18, 18, 18 }) });
            //CoverShoot
            m_SceneStarValue.Add(GameSceneID.CoverShoot, new List<SceneStarValue>(){new SceneStarValue(SceneStarState.Released,new int[] { 35, 25, 25, 25}),
                                                                                         new SceneStarValue(SceneStarState.RV,new int[] { 35, 35, 35, 35}),
                                                                                         new SceneStarValue(SceneStarState.Reward,new int[] { 50, 35, 25, 20})});
            //All Other scene
            m_SceneStarValue.Add(GameSceneID.None, new List<SceneStarValue>(){new SceneStarValue(SceneStarState.Released,new int[] { 35, 25, 25, 25}),
                                                                                         new SceneStarValue(SceneStarState.RV,new int[] { 35, 35, 35, 35})});

        }
        /// <summary>
        /// A category not added here reports every index as unlocked.
        /// </summary>
        void InitDressItemLock()
        {
            m_DressItemLock = new Dictionary<DressCategory, List<int>>();
            m_DressItemLock.Add(DressCategory.Top, new List<int>() { 2, 4, 6, 7, 8 });
            m_DressItemLock.Add(DressCategory.Bottom, new List<int>() { 2, 4, 6, 7, 8 });
            m_DressItemLock.Add(DressCategory.Glasses, new List<int>() { 2, 4, 6, 7, 8, 10, 11, 12 });
            m_DressItemLock.Add(DressCategory.Shoes, new List<int>() { 2, 4, 6, 7, 8, 10, 11, 12 });
            m_DressItemLock.Add(DressCategory.Tattoo, new List<int>() { 2, 4, 6, 7, 8, 10, 11, 12 });
            m_DressItemLock.Add(DressCategory.Dress, new List<int>() { 2, 4, 6, 7, 8, 10, 11, 12 });
        }
        /// <summary>
        /// Only one product is defined, so GetItemPruductID can return only AllItems or None. The
        /// inner braces just limit the scope of lst.
        /// </summary>
        void InitStoreData()
        {
            m_StoreSlot = new Dictionary<GameProductID, List<GameItemID>>();
            {
                List<GameItemID> lst = new List<GameItemID> { 
                                                            GameItemID.Homeplay_Xiezi,GameItemID.Homeplay_Phone,GameItemID.Homeplay_Baozhi,
                                                            GameItemID.Homeplay_Penhu,GameItemID.Homeplay_Juanzhi,
                                                            GameItemID.Feed_001,GameItemID.Feed_002,GameItemID.Feed_003,
                                                            GameItemID.Feed_004,GameItemID.Feed_005,GameItemID.Feed_006,
                                                            GameItemID.Feed_007,GameItemID.Feed_008,GameItemID.Feed_009
                                                  };
                m_StoreSlot.Add(GameProductID.AllItems, lst);
            }

        }
        /// <summary>
        /// Writes the counts as a JSON array of "name,count" strings under GameItem_Count; for
        /// example, Feed_004 with count 1 becomes the element "Feed_004,1". InitItemCount parses
        /// exactly this shape back, so a change here needs the same change there.
        /// </summary>
        void SaveCount()
        {
            int i = 0;
            JsonData jd = new JsonData();
            foreach (KeyValuePair<string, int> pair in m_ItemCountDic)
            {
                string value = string.Format("{0},{1}", pair.Key.ToString(), pair.Value.ToString());
                jd.Add(value);
                i++;
            }
            recordStateModel.SetData("GameItem_Count", jd.ToJson());
        }
        /// <summary>
        /// Resets the counts to the nine Feed items with their starting values. Other items are
        /// counted only if a saved record added them.
        /// </summary>
        void InitDefalutCount()
        {
            m_ItemCountDic.Clear();
            m_ItemCountDic.Add(GameItemID.Feed_001.ToString(), 0);
            m_ItemCountDic.Add(GameItemID.Feed_002.ToString(), 0);
            m_ItemCountDic.Add(GameItemID.Feed_003.ToString(), 0);
            m_ItemCountDic.Add(GameItemID.Feed_004.ToString(), 1);
            m_ItemCountDic.Add(GameItemID.Feed_005.ToString(), 1);
            m_ItemCountDic.Add(GameItemID.Feed_006.ToString(), 1);
            m_ItemCountDic.Add(GameItemID.Feed_007.ToString(), 0);
            m_ItemCountDic.Add(GameItemID.Feed_008.ToString(), 1);
            m_ItemCountDic.Add(GameItemID.Feed_009.ToString(), 0);
        }
        /// <summary>
        /// Rebuilds the dictionary from storage. When the stored text does not parse to a JSON
        /// array, the defaults are written and saved at once, so the next load finds an array.
        /// </summary>
        public void InitItemCount()
        {
            m_ItemCountDic = new Dictionary<string, int>();
            string countstr = recordStateModel.GetString("GameItem_Count");
            // Anything other than an array, such as an object or a single value, takes the default
            // path below.
            JsonData countjson = JsonMapper.ToObject(countstr);
            if (!countjson.IsArray)
            {
                InitDefalutCount();
                SaveCount();
                return;
            }
            int c = countjson.Count;
            for (int i = 0; i < c; i++)
            {
                // ToJson writes the string element out again with its quotes, which the next line
                // strips. For example, the quoted text "Feed_004,1" becomes Feed_004,1 and then
                // splits into the name and the count.
                string entry = countjson[i].ToJson();
                entry = entry.Replace("\"", string.Empty);
                string[] parts = entry.Split(',');
                // Entries without exactly one comma are skipped. A count that is not a number
                // makes int.Parse throw, and a repeated name makes Add throw; either one stops the
                // load partway.
                if (parts.Length != 2)
                    continue;
                int count = int.Parse(parts[1]);
                m_ItemCountDic.Add(parts[0], count);
            }
        }
        /// <summary>
        /// Returns the first product whose item list contains the ID, or None. With one product
        /// defined, this gives AllItems for the fourteen listed items.
        /// </summary>
        public GameProductID GetItemPruductID(GameItemID ID)
        {
            foreach (var item in m_StoreSlot)
            {
                if (item.Value.Contains(ID))
                    return item.Key;
            }
            return GameProductID.None;
        }
        /// <summary>
        /// Gives 0 for items with no star entry, so callers cannot tell a missing item from one set
        /// to 0.
        /// </summary>
        public int GetItemStar(GameItemID ID)
        {
            if (m_ItemStar.ContainsKey(ID))
                return m_ItemStar[ID];
            return 0;
        }
        /// <summary>
        /// Drops every temporary release. Counted items keep the counts AddTempRelease gave them.
        /// </summary>
        public void ClearRvRelease()
        {
            m_ReleaseItemList.Clear();
        }
        public void AddTempRelease(GameItemID ID)
        {
            AddTempRelease(ID.ToString());
        }
        /// <summary>
        /// A counted item gains one unit, which is saved; any other name joins the release list
        /// once, and later duplicates are ignored. Counted items never enter the list, so
        /// IsTempReleased stays false for them.
        /// </summary>
        public void AddTempRelease(string pStr)
        {
            if (m_ItemCountDic.ContainsKey(pStr))
                AddItemCount(pStr, 1);
            else if (!m_ReleaseItemList.Contains(pStr))
                m_ReleaseItemList.Add(pStr);
        }
        public bool IsTempReleased(GameItemID ID)
        {
            return m_ReleaseItemList.Contains(ID.ToString());
        }
        public bool IsTempReleased(string pStr)
        {
            return m_ReleaseItemList.Contains(pStr);
        }
        /// <summary>
        /// Reading the completion count through Instance also creates that scene's progress entry
        /// if it is missing. The count is clamped to the last column. Example: Clinic with
        /// CompleteTime 6 in the Released state clamps to 3 and returns 4. CoverShoot in the Reward
        /// state with CompleteTime 0 returns 50. A state with no row for the scene returns 0.
        /// </summary>
        public int GetSceneStar(GameSceneID ID, SceneStarState _state = SceneStarState.Released)
        {
            int CompleteTime = Instance.GetSceneProcessData(ID).CompleteTime;
            if (!m_SceneStarValue.ContainsKey(ID))
                ID = GameSceneID.None;
            List<SceneStarValue> rows = m_SceneStarValue[ID];
            foreach (var row in rows)
            {
                if (row.state == _state)
                {
                    int slotCount = row.starValue.Count;
                    // Completing a scene more times than it has columns keeps returning the last
                    // column's value.
                    if (CompleteTime >= slotCount)
                        CompleteTime = slotCount - 1;
                    return row.starValue[CompleteTime];
                }
            }
            return 0;
        }
        /// <summary>
        /// -1 marks an item that is not counted, which keeps it apart from a counted item at 0.
        /// </summary>
        public int GetItemCount(string pStr)
        {
            if (m_ItemCountDic.ContainsKey(pStr))
                return m_ItemCountDic[pStr];
            return -1;
        }
        /// <summary>
        /// Counts never drop below 0: a count of 1 with -3 added becomes 0. Unknown names are
        /// ignored and nothing is saved for them.
        /// </summary>
        public void AddItemCount(string pStr, int count)
        {
            if (m_ItemCountDic.ContainsKey(pStr))
            {
                count = Mathf.Max(0, m_ItemCountDic[pStr] + count);
                m_ItemCountDic[pStr] = count;
                SaveCount();
            }
        }
        public bool GetDressItemLockStatus(DressCategory pType, int pIndex)
        {
            // True only when the category has a list and that list contains the index.
            if (m_DressItemLock.ContainsKey(pType) && m_DressItemLock[pType].Contains(pIndex))
                return true;
            return false;
        }
        #endregion

        /// <summary>
        /// Storage for item counts, character name and fans. Nothing in this class assigns it, so
        /// it must be set from outside before Init runs or before those properties are used.
        /// </summary>
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }
        private static GameData _this;
        /// <summary>
        /// Built on first access with the parameterless constructor and kept for the rest of the
        /// run.
        /// </summary>
        public static GameData Instance
        {
            get
            {
                if (_this == null)
                    _this = new GameData();
                return _this;
            }
        }
        public static bool TestMode = false;
        /// <summary>
        /// The order matters for the item-count step, which needs recordStateModel. Each step
        /// builds fresh tables, and the lookup methods throw NullReferenceException if they are
        /// called before their step has run.
        /// </summary>
        public void Init()
        {
            InitRoleData();
            InitMesssageData();
            InitConsumeData();
            initItemsData();
            InitDressColorData();
            InitRateUsData();
        }
        public bool AppIsNewInstalled { get; set; }

        public bool ShouldShowSessionStart = false;

        /// <summary>
        /// Static shortcut to the singleton's current character, which starts as Girl.
        /// </summary>
        public static GameCharacterID CurCharaterID
        {
            get { return Instance.m_CurCharaterID; }
            set { Instance.m_CurCharaterID = value; }
        }
        GameCharacterID m_CurCharaterID = GameCharacterID.Girl;
        string m_CharacterName;
        /// <summary>
        /// Loaded from character_name on first read and then cached. An empty stored value falls
        /// back to a fixed default name, which the getter does not save. The setter treats null or
        /// empty as that same default and writes to storage only when the value changes.
        /// </summary>
        public string CharacterName
        {
            get
            {
                if (string.IsNullOrEmpty(m_CharacterName))
                {
                    m_CharacterName = recordStateModel.GetString("character_name");
                    if (string.IsNullOrEmpty(m_CharacterName))
                    {
                        m_CharacterName = "艾米";
                    }
                }
                return m_CharacterName;
            }
            set
            {
                if (m_CharacterName != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        m_CharacterName = "艾米";
                    }
                    else
                    {
                        m_CharacterName = value;
                    }
                    recordStateModel.SetData("character_name", m_CharacterName);
                }
            }
        }
        int m_CharacterFans = -1;
        /// <summary>
        /// -1 means not yet loaded: the first read pulls character_fans from storage and caches it.
        /// The setter saves only when the value changes.
        /// </summary>
        public int CharacterFans
        {
            get
            {
                if (m_CharacterFans == -1)
                {
                    m_CharacterFans = recordStateModel.GetInt("character_fans");
                }
                return m_CharacterFans;
            }
            set
            {
                if (m_CharacterFans != value)
                {
                    m_CharacterFans = value;
                    recordStateModel.SetData("character_fans", m_CharacterFans);
                }
            }
        }
        int m_CharacterLastFans = -1;
        /// <summary>
        /// Loads on first read from the same character_fans key as CharacterFans, but its setter
        /// changes only memory. After CharacterFans changes, this keeps whatever value it last
        /// held.
        /// </summary>
        public int CharacterLastFans
        {
            get
            {
                if (m_CharacterLastFans == -1)
                {
                    m_CharacterLastFans = recordStateModel.GetInt("character_fans");
                }
                return m_CharacterLastFans;
            }
            set
            {
                m_CharacterLastFans = value;
            }
        }
        public GameSceneID lastSceneId { get; set; }
        GameSceneID m_CurSceneID;
        /// <summary>
        /// While the field is None, the getter works out the scene from the loaded level name
        /// through GetSceneID and caches it. A level that maps to None is looked up again on every
        /// read.
        /// </summary>
        public GameSceneID CurSceneID
        {
            get
            {
                if (m_CurSceneID == GameSceneID.None)
                {
                    m_CurSceneID = UnityEngine.Application.loadedLevelName.GetSceneID();
                }
                return m_CurSceneID;
            }
            set
            {
                m_CurSceneID = value;
            }
        }
        /// <summary>
        /// Copies the current scene into lastSceneId before switching. Reading CurSceneID first may
        /// resolve it from the loaded level.
        /// </summary>
        public void SetCurSceneID(GameSceneID ID)
        {
            lastSceneId = Instance.CurSceneID;
            CurSceneID = ID;
        }
        public void ClearSceneProcessData()
        {
            m_SceneProcessData.Clear();
        }
        /// <summary>
        /// Never returns null: a missing scene gets a new SceneProcessData, which is added and
        /// returned. Because of this, plain reads also make the dictionary grow.
        /// </summary>
        public SceneProcessData GetSceneProcessData(GameSceneID ID)
        {
            if (!m_SceneProcessData.ContainsKey(ID))
            {
                m_SceneProcessData.Add(ID, new SceneProcessData(ID));
            }
            return m_SceneProcessData[ID];
        }
        /// <summary>
        /// This and SetCurSceneItemFinish both act on CurSceneID, so they record against whichever
        /// scene is current when they run.
        /// </summary>
        public bool GetCurSceneItemFinish(GameItemID pID)
        {
            return GetSceneProcessData(CurSceneID).IsItemCompleted(pID);
        }
        public void SetCurSceneItemFinish(GameItemID pID)
        {
            GetSceneProcessData(CurSceneID).AddItem(pID);
        }
        /// <summary>
        /// Writes SceneValue, creating the scene's entry first if needed.
        /// </summary>
        public void SetStatusCount(GameSceneID ID, int Count)
        {
            SceneProcessData data = GetSceneProcessData(ID);
            data.SceneValue = Count;
        }
        public string categoryName;
        Dictionary<GameItemID, CCButtonAniData> mButtonAniData = new Dictionary<GameItemID, CCButtonAniData>();
        Dictionary<GameItemID, CCButtonAniData> mBedRoomAniData = new Dictionary<GameItemID, CCButtonAniData>();

        public bool canRotate = true;

        /// <summary>
        /// Clears the button data before filling it again, so a repeated Init does not hit
        /// duplicate-key errors in AddAniData.
        /// </summary>
        void initItemsData()
        {
            mButtonAniData.Clear();
            initFeedItemsData();
            InitHomeplayItemsData();
        }
        /// <summary>
        /// Returns null when no animation data was registered for the item.
        /// </summary>
        public CCButtonAniData GetButtonAniData(GameItemID pID)
        {
            if (mButtonAniData.ContainsKey(pID))
                return mButtonAniData[pID];
            return null;
        }
        void InitHomeplayItemsData()
        {
        }
        void initFeedItemsData()
        {
        }
        /// <summary>
        /// Wraps the item name and animation in a new CCButtonAniData. Adding the same ID twice
        /// throws, because Dictionary.Add rejects duplicate keys.
        /// </summary>
        void AddAniData(GameItemID ID, string itemName, CCAnimationData data)
        {
            CCButtonAniData mData = new CCButtonAniData();
            mData.itemName = itemName;
            mData.charactor_data = data;
            mButtonAniData.Add(ID, mData);
        }

        /// <summary>
        /// Starts with no pending phone message.
        /// </summary>
        void InitMesssageData()
        {
            _CurMsg = PhoneMsgType.None;
        }
        PhoneMsgType _CurMsg;
        public bool hasMsg
        {
            get
            {
                if (_CurMsg != PhoneMsgType.None)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// The setter never lowers the message's numeric value, except that inside the 100 to 199
        /// band any message replaces any other. Examples: current 150 and new 120 replaces it;
        /// current 50 and new 20 is ignored; current 150 and new 20 is ignored; current 20 and new
        /// 150 replaces it.
        /// </summary>
        public PhoneMsgType curMsg
        {
            set
            {
                if ((int)value >= 100 && (int)value < 200 && (int)_CurMsg >= 100 && (int)_CurMsg < 200)
                    _CurMsg = value;
                else if ((int)_CurMsg <= (int)value)
                    _CurMsg = value;
            }
            get
            {
                return _CurMsg;
            }
        }
        /// <summary>
        /// Reading consumes the message: it returns the pending value and resets it to None, so a
        /// second read gives None.
        /// </summary>
        public PhoneMsgType useCurMsg
        {
            get
            {
                PhoneMsgType retMsg = _CurMsg;
                _CurMsg = PhoneMsgType.None;
                return retMsg;
            }
        }

        /// <summary>
        /// Number of distinct qualifying scenes needed before the rate-us limit counts as reached.
        /// </summary>
        static int rateusSceneNumberLimit = 3;
        bool mRateUsShowed = false;
        /// <summary>
        /// Scenes that count toward the limit; any other scene is ignored.
        /// </summary>
        List<GameSceneID> rateusLimitId;
        /// <summary>
        /// Distinct qualifying scenes recorded so far, kept only in memory.
        /// </summary>
        List<GameSceneID> RateusSceneList;
        void InitRateUsData()
        {
            rateusLimitId = new List<GameSceneID>();
            RateusSceneList = new List<GameSceneID>();

            rateusLimitId.Add(GameSceneID.MakeUp);
            rateusLimitId.Add(GameSceneID.CoverShoot);
            rateusLimitId.Add(GameSceneID.Dress_Girl);
            rateusLimitId.Add(GameSceneID.Spa);
            rateusLimitId.Add(GameSceneID.Dress_Boy);
            rateusLimitId.Add(GameSceneID.HairSalon);
            rateusLimitId.Add(GameSceneID.FaceMorph);
        }
        /// <summary>
        /// Returns true once three distinct listed scenes are recorded. After ClearRateusLimitData
        /// has run, it returns false for the life of this object.
        /// </summary>
        public bool FinishRateusShowedLimit()
        {
            if (mRateUsShowed)
                return false;
            if (RateusSceneList.Count >= rateusSceneNumberLimit)
                return true;
            return false;
        }
        /// <summary>
        /// Ignores scenes outside rateusLimitId and scenes already recorded, so the count grows
        /// only with new qualifying scenes.
        /// </summary>
        public void AddRateusSceneList(GameSceneID pSceneID)
        {
            if (!rateusLimitId.Contains(pSceneID))
                return;
            if (RateusSceneList.Contains(pSceneID))
                return;
            RateusSceneList.Add(pSceneID);
        }
        /// <summary>
        /// Marks the prompt as shown, which makes FinishRateusShowedLimit return false from now on,
        /// and empties the scene list.
        /// </summary>
        public void ClearRateusLimitData()
        {
            mRateUsShowed = true;
            RateusSceneList.Clear();
        }

        Dictionary<GameCharacterID, List<GameItemID>> mUnlikeEat;

        #region 查游戏内主角色信息

        GameCharacterTypes mCurRole = GameCharacterTypes.Ada;
        public GameCharacterTypes curRole { get { return mCurRole; } set { mCurRole = value; } }
        /// <summary>
        /// With pIsCur true, returns the current role's name. Otherwise it draws Random.Range(1,
        /// 5), whose int overload gives 1 to 4, and draws again while the result is Ada or the
        /// current role. It returns the name of the first other role drawn.
        /// </summary>
        public string CurRoleName(bool pIsCur)
        {
            if (pIsCur)
                return mCurRole.ToString();
            GameCharacterTypes tmpRole = GameCharacterTypes.Ada;
            while (tmpRole == GameCharacterTypes.Ada || tmpRole == mCurRole)
                tmpRole = (GameCharacterTypes)Random.Range(1, 5);
            return tmpRole.ToString();
        }

        /// <summary>
        /// Builds the facelift, skin color and part-mapping tables that the lookups below read.
        /// </summary>
        void InitRoleData()
        {
            InitDesignfaceliftFata();
            InitDesignColorInfos();
            InitMegaMapping();
        }

        #region 查游戏内每个角色配置相应的衣服信息

        Dictionary<GameCharacterTypes, string[]> mGameDesignDressInfos;
        /// <summary>
        /// For a role with no entry, logs an error and returns a new empty array, so callers never
        /// get null.
        /// </summary>
        public string[] GameDesignDressInfos(GameCharacterTypes pTypes)
        {
            if (mGameDesignDressInfos.ContainsKey(pTypes))
                return mGameDesignDressInfos[pTypes];
            Debug.LogError("can't find " + pTypes);
            return new string[0];
        }
        /// <summary>
        /// Scans every role's dress list and returns true on the first exact match of the ID
        /// string.
        /// </summary>
        public bool IsDefaultDress(string pDressId)
        {
            var enu = mGameDesignDressInfos.GetEnumerator();
            while (enu.MoveNext())
            {
                for (int i = 0; i < enu.Current.Value.Length; i++)
                {
                    if (enu.Current.Value[i] == pDressId)
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region 查游戏内每个角色配置相应的脸型信息

        Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>> mGameDesignFaceliftInfos;

        /// <summary>
        /// For a missing role, logs an error and returns a new empty dictionary that is not shared
        /// with the table.
        /// </summary>
        public Dictionary<RoleMegaTypes, float[]> GameDesignFaceliftInfos(GameCharacterTypes pTypes)
        {
            if (mGameDesignFaceliftInfos.ContainsKey(pTypes))
                return mGameDesignFaceliftInfos[pTypes];
            Debug.LogError("can't find " + pTypes);
            return new Dictionary<RoleMegaTypes, float[]>();
        }

        /// <summary>
        /// Each role maps the same four parts to a three-value array. Ada's values are all 0, and
        /// each of the other three roles has 100 in a different position: Bella first, Kelly
        /// second, Regina third.
        /// </summary>
        void InitDesignfaceliftFata()
        {
            mGameDesignFaceliftInfos = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>>();
            Dictionary<RoleMegaTypes, float[]> dic = new Dictionary<RoleMegaTypes, float[]>();
            dic.Add(RoleMegaTypes.Head, new float[3] { 0f, 0f, 0f });
            dic.Add(RoleMegaTypes.Eyecolor, new float[3] { 0f, 0f, 0f });
            dic.Add(RoleMegaTypes.Eyebrow, new float[3] { 0f, 0f, 0f });
            dic.Add(RoleMegaTypes.Eyelash, new float[3] { 0f, 0f, 0f });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Ada, dic);
            dic = new Dictionary<RoleMegaTypes, float[]>();
            dic.Add(RoleMegaTypes.Head, new float[3] { 100f, 0f, 0f });
            dic.Add(RoleMegaTypes.Eyecolor, new float[3] { 100f, 0f, 0f });
            dic.Add(RoleMegaTypes.Eyebrow, new float[3] { 100f, 0f, 0f });
            dic.Add(RoleMegaTypes.Eyelash, new float[3] { 100f, 0f, 0f });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Bella, dic);
            dic = new Dictionary<RoleMegaTypes, float[]>();
            dic.Add(RoleMegaTypes.Head, new float[3] { 0f, 100f, 0f });
            dic.Add(RoleMegaTypes.Eyecolor, new float[3] { 0f, 100f, 0f });
            dic.Add(RoleMegaTypes.Eyebrow, new float[3] { 0f, 100f, 0f });
            dic.Add(RoleMegaTypes.Eyelash, new float[3] { 0f, 100f, 0f });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Kelly, dic);
            dic = new Dictionary<RoleMegaTypes, float[]>();
            dic.Add(RoleMegaTypes.Head, new float[3] { 0f, 0f, 100f });
            dic.Add(RoleMegaTypes.Eyecolor, new float[3] { 0f, 0f, 100f });
            dic.Add(RoleMegaTypes.Eyebrow, new float[3] { 0f, 0f, 100f });
            dic.Add(RoleMegaTypes.Eyelash, new float[3] { 0f, 0f, 100f });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Regina, dic);
        }

        #endregion

        #region 查游戏内每个角色配置相应的默认肤色

        Dictionary<GameCharacterTypes, Color> mGameDesignColorInfosByColor;
        Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>> mGameDesignColorInfosByTexture;

        /// <summary>
        /// A missing role logs an error and gets Color.white.
        /// </summary>
        public Color GameDesignSkinColorByColor(GameCharacterTypes pType)
        {
            if (mGameDesignColorInfosByColor.ContainsKey(pType))
                return mGameDesignColorInfosByColor[pType];
            Debug.LogError("can't find");
            return Color.white;
        }
        /// <summary>
        /// Unlike the color lookup, this returns null for a missing role, so callers must check for
        /// null.
        /// </summary>
        public Dictionary<RoleMegaTypes, string> GameDesignSkinColorByTexture(GameCharacterTypes pType)
        {
            if (mGameDesignColorInfosByTexture.ContainsKey(pType))
                return mGameDesignColorInfosByTexture[pType];
            Debug.LogError("can't find");
            return null;
        }
        /// <summary>
        /// Each of the four roles gets one color, plus Body and Head texture paths numbered 000 to
        /// 003 in role order.
        /// </summary>
        void InitDesignColorInfos()
        {
            mGameDesignColorInfosByColor = new Dictionary<GameCharacterTypes, Color>();
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Ada, Color.black);
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Bella, Color.red);
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Kelly, Color.green);
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Regina, Color.blue);
            mGameDesignColorInfosByTexture = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>>();
            Dictionary<RoleMegaTypes, string> dic = new Dictionary<RoleMegaTypes, string>();
            dic.Add(RoleMegaTypes.Body, "Skin/body_000");
            dic.Add(RoleMegaTypes.Head, "Skin/head_000");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Ada, dic);
            dic = new Dictionary<RoleMegaTypes, string>();
            dic.Add(RoleMegaTypes.Body, "Skin/body_001");
            dic.Add(RoleMegaTypes.Head, "Skin/head_001");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Bella, dic);
            dic = new Dictionary<RoleMegaTypes, string>();
            dic.Add(RoleMegaTypes.Body, "Skin/body_002");
            dic.Add(RoleMegaTypes.Head, "Skin/head_002");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Kelly, dic);
            dic = new Dictionary<RoleMegaTypes, string>();
            dic.Add(RoleMegaTypes.Body, "Skin/body_003");
            dic.Add(RoleMegaTypes.Head, "Skin/head_003");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Regina, dic);
        }

        #endregion

        #region 查游戏内每个部位调色matine的映射
        Dictionary<RoleMegaTypes, string> mMegaMapping;
        /// <summary>
        /// Returns the part's prefix in lower case, such as head_ for Head. An unmapped part logs
        /// an error and returns string.Empty.
        /// </summary>
        public string MegaMapping(RoleMegaTypes pType)
        {
            if (mMegaMapping.ContainsKey(pType))
                return mMegaMapping[pType].ToLower();
            Debug.LogError("can't find");
            return string.Empty;
        }

        /// <summary>
        /// Only Head, Eyecolor, Eyebrow and Eyelash are mapped, so other RoleMegaTypes values such
        /// as Body take the error path.
        /// </summary>
        void InitMegaMapping()
        {
            mMegaMapping = new Dictionary<RoleMegaTypes, string>();
            mMegaMapping.Add(RoleMegaTypes.Head, "head_");
            mMegaMapping.Add(RoleMegaTypes.Eyecolor, "eyecolor_");
            mMegaMapping.Add(RoleMegaTypes.Eyebrow, "eyebrow_");
            mMegaMapping.Add(RoleMegaTypes.Eyelash, "eyelash_");
        }

        #endregion

        /// <summary>
        /// Every role counts as released; the ID is not read.
        /// </summary>
        public bool IsRoleReleased(GameCharacterID ID)
        {
            return true;
        }
        #endregion
    }
}
