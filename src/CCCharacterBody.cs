/*
 * Applies appearance changes to a character's rendered parts: face morphs, brow and eye textures,
 * a body tattoo and makeup layers. UpdateMorh stores the given morph data and walks a fixed list
 * of face morph types. For each type it calls Morph with the index read from that data. Morph
 * passes the type and index to m_MorphData.SetGetMorph, then either hands off to FaceMorphControl
 * or loads a texture from Resources. SetTattoo and RemoveTatton manage a second material slot on
 * the body renderer. SetMakeup rebuilds the head renderer into three materials and fills texture
 * slots per saved makeup category.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 캐릭터의 바디를 설정하는 클래스
/// </summary>
public class CCCharacterBody : MonoBehaviour
{

    [SerializeField]
    public GameObject Body;
    [SerializeField]
    public GameObject Head;
    [SerializeField]
    public GameObject Eye;
    [SerializeField]
    public GameObject EyeBlow;
    [SerializeField]
    public GameObject Eyelash;
    [SerializeField]
    public SkinnedMeshRenderer m_bodyMeshRenderer;
    [SerializeField]
    public SkinnedMeshRenderer m_HeadMeshRenderer;
    public SkinnedMeshRenderer m_EyeMeshRenderer;
    public SkinnedMeshRenderer m_EyelashMeshRenderer;

    public Transform m_ShotHeadPosition;
    /// <summary>
    /// Created up front so Morph can call SetGetMorph even when InitWithoutEye or Morph runs before
    /// any UpdateMorh.
    /// </summary>
    public CCCharacterMorphData m_MorphData = new CCCharacterMorphData();

    /// <summary>
    /// 외모를 변형 시키는 함수
    /// </summary>
    public void UpdateMorh(CCCharacterMorphData morphData)
    {
        // Assigned before the loop, so every SetGetMorph call inside Morph writes into the passed
        // object rather than into the previous data.
        m_MorphData = morphData;        
        // Seven types, including the brow and eye colour textures that InitWithoutEye leaves out.
        FaceMorphType[] arrayTypes = new FaceMorphType[] {
            FaceMorphType.a_Color,
            FaceMorphType.b_Face,
            FaceMorphType.c_Eye,
            FaceMorphType.d_Nose,
            FaceMorphType.e_Mouth,
            FaceMorphType.EyeBrow,
            FaceMorphType.EyeColor
        };

        foreach (FaceMorphType type in arrayTypes)
        {
            int index = morphData.GetMorphIndex(type);
            this.Morph(type, index);
        }
    }

    /// <summary>
    /// Unlike UpdateMorh this keeps the current m_MorphData, so each index read here is copied into
    /// that object through Morph, and the brow and eye colour stay as they were.
    /// </summary>
    public void InitWithoutEye(CCCharacterMorphData morphData)
    {
        FaceMorphType[] arrayTypes = new FaceMorphType[] {
            FaceMorphType.a_Color,
            FaceMorphType.b_Face,
            FaceMorphType.c_Eye,
            FaceMorphType.d_Nose,
            FaceMorphType.e_Mouth
        };

        foreach (FaceMorphType type in arrayTypes)
        {
            int index = morphData.GetMorphIndex(type);
            this.Morph(type, index);
        }
    }

    public void Morph(FaceMorphType pType, int pIndex)
    {
        // Runs before the switch, so the stored index is updated even for a type that has no case
        // below.
        m_MorphData.SetGetMorph(pType, pIndex);
        switch(pType)
        {
            case FaceMorphType.a_Color:
                FaceMorphControl.ChangeColor(pIndex, this);
                break;
            case FaceMorphType.b_Face:
                FaceMorphControl.MorphFace(pType, pIndex, this);
                break;
            case FaceMorphType.c_Eye:
                FaceMorphControl.MorphEye(pType, pIndex, this);
                break;
            case FaceMorphType.d_Nose:
                FaceMorphControl.MorphNose(pType, pIndex, this);
                break;
            case FaceMorphType.e_Mouth:
                FaceMorphControl.MorphMouth(pType, pIndex, this);
                break;
            case FaceMorphType.EyeBrow:
                // Takes the first SkinnedMeshRenderer under the EyeBlow object; in Unity,
                // Renderer.material gives this renderer its own material instance, so other
                // objects sharing the material are unaffected.
                SkinnedMeshRenderer eyeBrow = this.EyeBlow.GetComponentInChildren<SkinnedMeshRenderer>();
                
                Texture eyeBrowTexture = Resources.Load<Texture>(MorphTypeExtensions.GetTexturePath(FaceMorphType.EyeBrow, pIndex));
                eyeBrow.material.SetTexture("_MainTex", eyeBrowTexture);
                break;
            case FaceMorphType.EyeColor:
                SkinnedMeshRenderer eyeColor = this.Eye.GetComponentInChildren<SkinnedMeshRenderer>();
                Texture eyeColorTexture = Resources.Load<Texture>(MorphTypeExtensions.GetTexturePath(FaceMorphType.EyeColor, pIndex));
                eyeColor.material.SetTexture("_MainTex", eyeColorTexture);
                break;
        }
    }

    /// <summary>
    /// 몸에 문신을 넣는다.
    /// </summary>
    public void SetTattoo(int index)
    {
        // Index 7 gives "tattoo/tattoo_007"; D3 pads to at least three digits, so 1234 gives
        // "tattoo_1234".
        string path = string.Format("tattoo/tattoo_{0:D3}", index);
        Texture texure = Resources.Load<Texture>(path);
        Material mat;

        // Slot 1 is reused as the tattoo material if it exists; otherwise a new material is built
        // from the named shader.
        Material[] materials = m_bodyMeshRenderer.materials;
        if (materials.Length > 1)
        {
            mat = materials[1];
        }
        else
        {
            Shader shader;
            shader = Shader.Find("CUSTOM/Toon/Transparent_Cutout/HSVDiscolor");
            mat = new Material(shader);
        }
        mat.mainTexture = texure;
        mat.color = Color.white;
        // Rebuilt with only slot 0 and the tattoo, so any material past index 1 is dropped; slot 0
        // must exist.
        m_bodyMeshRenderer.materials = new Material[] { materials[0], mat };
    }

    /// <summary>
    /// 문신을 제거합니다.
    /// </summary>
    public void RemoveTatton()
    {
        Material[] materials = m_bodyMeshRenderer.materials;
        // Keeps only the first material, which removes the tattoo slot and anything after it.
        m_bodyMeshRenderer.materials = new Material[] { materials[0] };
    }


    public void loadColor(DressCategory type, CCCharacterDress dress)
    {
        //머리카락 일때만 색을 변경하듯 한다.
        if (type != DressCategory.Hair) return;

        GameObject hair = dress.GetDressObject(type);
        if (hair != null)
        {
            CCDressItemData data = dress.GetDressItem(type);
            SkinnedMeshRenderer renderer = hair.GetComponentInChildren<SkinnedMeshRenderer>();
            Material material = renderer.materials[0];
        }
      
    }

    /// <summary>
    /// 메이크업을 적용한다.
    /// </summary>
    public void SetMakeup(CCCharacterMakeupData saveData)
    {
        MakeupData instance = MakeupData.Instance;

        List<MakeupCategoryTypeData> lst = instance.CategoryList;
        //key: 메이크업종류, value:index
        Material headMat = m_HeadMeshRenderer.material;
        // Both extra layers start as copies of the head material tinted black, then sit in slots 1
        // and 2 after headMat.
        Material paintMat = new Material(headMat);
        Material highLightMat = new Material(headMat);

        Color c = Color.black;
        paintMat.SetColor("_Color", c);
        highLightMat.SetColor("_Color", c);
        // headMat is the same reference placed in slot 0, so textures set on it in the loop below
        // still reach the renderer.
        m_HeadMeshRenderer.materials = new Material[] { headMat, paintMat, highLightMat };

        foreach (KeyValuePair<MakeupCategoryType, int> pair in saveData.m_SaveDict)
        {
            int index = pair.Value;
            MakeupCategoryType typeKey = pair.Key;
            MakeupCategoryTypeData dataList = instance.GetCategoryData(typeKey);
            MakeupItemData data = dataList.GetItemData(index);
           
            if (typeKey == MakeupCategoryType.Eyeshadow)
            {
                //눈화장
                Texture2D texture = Resources.Load<Texture2D>(data.texturePath);
                // Eyeshadow and Eyeline both use _DetailTex2, but on different materials: the head
                // and the paint layer.
                headMat.SetTexture("_DetailTex2", texture);
            }
            else if (typeKey == MakeupCategoryType.Eyeline)
            {
                //아이라인
                Texture2D texture = Resources.Load<Texture2D>(data.texturePath);
                paintMat.SetTexture("_DetailTex2", texture);
            }
            else if (typeKey == MakeupCategoryType.Eyelash)
            {
                //속눈썹
                Texture2D texture = Resources.Load<Texture2D>(data.texturePath);
                //mesh은 다른 프리팹으로 관리한다. EyeLash
                m_EyelashMeshRenderer.material.SetTexture("_MainTex", texture);
            }
            else if (typeKey == MakeupCategoryType.Painting)
            {
                //낙서 0
                Texture2D texture = Resources.Load<Texture2D>(data.texturePath);
                headMat.SetTexture("_DetailTex1", texture);
            }
            else if (typeKey == MakeupCategoryType.Cheek)
            {
                //볼터치
                Texture2D texture = Resources.Load<Texture2D>(data.texturePath);
                paintMat.SetTexture("_MainTex", texture);    
            }
            else if (typeKey == MakeupCategoryType.Lipgloss || typeKey == MakeupCategoryType.Lipstick)
            {
                //입술 스타일
                Texture2D texture = Resources.Load<Texture2D>(data.texturePath);
                // Lipgloss and Lipstick write the same slot; SetItem keeps only one of the two in
                // the saved dictionary.
                headMat.SetTexture("_DetailTex3", texture);
            }
        }
    }
    
}
