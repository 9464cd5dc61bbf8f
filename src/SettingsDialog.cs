/*
 * Settings panel that hides its terms-of-use, privacy-policy and privacy-settings objects on
 * Awake. Its privacy-settings click handler does nothing.
 */
using UnityEngine;

public class SettingsDialog : MonoBehaviour 
{
    [SerializeField]
    private GameObject mTermsOfUse;

    [SerializeField]
    private GameObject mPrivacyPolicy;

    [SerializeField]
    private GameObject mPrivacySettings;

    public void OnPrivacySettingsButtonClicked()
    {

    }

    void Awake()
	{
        UpdateView();
    }

	void UpdateView()
    {
        mTermsOfUse.SetActive(false);
        mPrivacyPolicy.SetActive(false);
        mPrivacySettings.SetActive(false);
    }
}
