/*
 * Pushes a colour or a selection value into each procedural material in mats and rebuilds that
 * material's textures so the new input shows.
 */
using UnityEngine;

public class DefaultHairMatCtrl : MonoBehaviour {

	public Material[] mats;

    public ParticleSystem hairPar;

    public void InitDefaultHaitMat(Color color)
    {
        for (int i = 0; i < mats.Length; i++)
        {

            ProceduralMaterial pm = mats[i] as ProceduralMaterial;

            pm.SetProceduralColor("Output_Color", color);

            // New input values take effect on the generated textures only after a rebuild.
            pm.RebuildTextures();
        }
    }

    public void ChangeLightEffect(int index)
    {
        for(int i=0; i < mats.Length;i++)
        {

            ProceduralMaterial pm = mats[i] as ProceduralMaterial;

            pm.SetProceduralFloat("Input_Selection", index);

            pm.RebuildTextures();
        }
    }

}
