/*
 * On opening, pauses the game, captures and saves a screenshot, shows it in the popup and
 * dispatches the saved path; PlayEnd resumes the game.
 */
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class PartyEntranceShoot : CCPopupView
{
    [SerializeField]
    private Image m_Picture;

    [Inject]
    public SaveImageSignal m_SavePhotoSingal{ get;set;}

    protected override void Start()
    {
        base.Start();
        Shoot();
    }

    private void Shoot()
    {
        m_MainCtrl.PauseGame();
        // Width keeps a 700:525 ratio to the screen height; for example, a height of 1080 gives
        // 1440.
        Rect rect = new Rect(0, 0, Screen.height * 700f / 525f, Screen.height);
        Texture2D texture = CCLoad.GetScreenShotWithRect(rect, null, TextureFormat.RGB24);
        string path = CCLoad.SaveTexture("PartyEntrance_Photo",texture);
        m_Picture.sprite = CCTool.TextureToSprite(texture);
        m_SavePhotoSingal.Dispatch(path,t=> { });
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
        m_MainCtrl.ResumeGame();
    }
}
