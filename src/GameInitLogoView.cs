/*
 * Shows or hides this logo by scale, according to the language and IsChinese. Start fixes
 * curLanguage to ChineseSimplified, so the first branch always runs. Objects with IsChinese set
 * keep their scale, and the others shrink to zero. The register overrides only call the base.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TabTale;
using TabTale.Zenmenia;

public class GameInitLogoView : GameView
{
    public bool IsChinese = false;
    
    Vector3 recordScale;
    
	protected override void OnRegister()
	{
		base.OnRegister();
	}
	
	
	protected override void OnUnRegister()
	{
		base.OnUnRegister();
	}

    void Start()
    {
        // The scale is saved before any change, so a visible logo keeps its authored size.
        recordScale = transform.localScale;
        var curLanguage = GameLanguage.ChineseSimplified;
        if(curLanguage == GameLanguage.ChineseSimplified || curLanguage == GameLanguage.ChineseTraditional)
        {
            if(IsChinese == true)
            {
                transform.localScale = recordScale;
            }
            else
            {
                transform.localScale = Vector3.zero;
            }
        }
        else
        {
            if(IsChinese == true)
            {
                transform.localScale = Vector3.zero;
            }
            else
            {
                transform.localScale = recordScale;
            }
        }
    }

}
