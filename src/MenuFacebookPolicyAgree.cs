/*
 * Opens the Facebook login prompt and fires PrivacyPolicyAgreed, which closes the privacy panel.
 */
using UnityEngine;

public class MenuFacebookPolicyAgree : MonoBehaviour
{
  private void OnClick()
  {
    UCFacebook.Instance.OpenLoginPrompt();
    GameManager.Instance.FireEvent(new GMEvent("PrivacyPolicyAgreed"));
  }
}
