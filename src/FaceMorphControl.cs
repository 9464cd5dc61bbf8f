/*
 * Applies face customisation to a character body by driving blend shapes and material colours. The
 * Morph methods take a one-based item index and make it zero-based. They pass it to
 * SetBlendShapeWeight, which zeroes every shape in the category's range on a renderer and sets
 * only the chosen one, so the items of a category exclude each other. ChangeColor tints the head
 * and body from a fixed palette.
 */
using UnityEngine;
using TabTale;

public class FaceMorphControl
{
	static CCCharacterBody m_Body;

	public static void ChangeColor(int pIndex, CCCharacterBody pBody) {

		// Reverses the order: 1 becomes 6 and 6 becomes 1, while 7 becomes 0, which falls to white
		// in GetColorByIndex.
		pIndex = 7 - pIndex;
		Color tCol = GetColorByIndex(pIndex);

        // Renderer.material gives each renderer its own material instance, so the tint leaves the
        // shared asset untouched.
        pBody.m_HeadMeshRenderer.material.color = tCol;
        pBody.m_bodyMeshRenderer.material.color = tCol;

    }
	
	static void SetBlendShapeWeight(SkinnedMeshRenderer pRenderer, FaceMorphType type, int pIndex, float pValue)
	{
		int tResetFirstIndex = type.GetMorphStartIndex();
		int tResetCount = type.GetItemCount();

		SetBlendShapeWeight(pRenderer, tResetFirstIndex, tResetCount, pIndex, pValue);
	}
		
	static void SetBlendShapeWeight(SkinnedMeshRenderer pRenderer, int pResetFirstIndex, int pResetCount, int pIndex, float pValue)
	{
		if(pRenderer == null)
		{
			Debug.LogError("Renderer no exist!");
			return ;
		}

		int tResetEndIndex = pResetFirstIndex + pResetCount;
		// The whole range must fit the mesh's blend shapes and pIndex must lie inside the range;
		// otherwise nothing is changed.
		if(pResetFirstIndex < 0 || tResetEndIndex > pRenderer.sharedMesh.blendShapeCount
		   || pIndex < 0 || pIndex >= pResetCount)
		{
			Debug.LogError(pRenderer.name + ": Shape index out of range["+pRenderer.sharedMesh.blendShapeCount+"]. (" + pResetFirstIndex + ", " + pResetCount + ", " + pIndex + ")");

			return ;
		}
			
		for(int i = pResetFirstIndex; i < tResetEndIndex; i ++)
		{
			pRenderer.SetBlendShapeWeight(i, 0.0f);
		}
		// Example: first 10, count 5, pIndex 2 zeroes shapes 10 to 14 and then sets shape 12.
		pRenderer.SetBlendShapeWeight(pResetFirstIndex + pIndex, pValue);
	}
	
	public static void MorphFace(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null) {

		// Falls back to the static m_Body when no body is passed.
		CCCharacterBody body = m_Body;
		if (pBody != null) {
			body = pBody;
		}

		pIndex -= 1;
		SetBlendShapeWeight(body.m_HeadMeshRenderer, pType, pIndex, 100);
    }

    public static void MorphEye(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null) {

		CCCharacterBody body = m_Body;
		if (pBody != null) {
			body = pBody;
		}

		pIndex -= 1;
        SetBlendShapeWeight(body.m_HeadMeshRenderer, pType, pIndex, 100);
        // On the eye and eyelash meshes the category's shapes are taken from index zero, with the
        // same count as on the head.
        SetBlendShapeWeight(body.m_EyeMeshRenderer, 0, pType.GetItemCount(), pIndex, 100);
        SetBlendShapeWeight(body.m_EyelashMeshRenderer, 0, pType.GetItemCount(), pIndex, 100);
    }

    public static void MorphNose(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null) {

		CCCharacterBody body = m_Body;
		if (pBody != null) {
			body = pBody;
		}

		pIndex -= 1;
        SetBlendShapeWeight(body.m_HeadMeshRenderer, pType, pIndex, 100);
    }

    public static void MorphMouth(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null) {

		CCCharacterBody body = m_Body;
		if (pBody != null) {
			body = pBody;
		}

        pIndex -= 1;
        SetBlendShapeWeight(body.m_HeadMeshRenderer, pType, pIndex, 100);
    }

    static Color GetColorByIndex(int pIndex)
    {
        Color tCol = Color.white;

        switch (pIndex)
        {
            case 1:
                tCol = CCTool.Color255To1(99, 84, 73, 255);
                break;
            case 2:
                tCol = CCTool.Color255To1(128, 107, 103, 255);
                break;
            case 3:
                tCol = CCTool.Color255To1(143, 125, 112, 255); 
                break;
            case 4:
                tCol = CCTool.Color255To1(135, 132, 132, 255); 
                break;
            case 5:
                tCol = CCTool.Color255To1(144, 144, 142, 255); 
                break;
            case 6:
                tCol = CCTool.Color255To1(154, 154, 154, 255);
                break;
            default:
                break;
        }

        return tCol;
    }
}
