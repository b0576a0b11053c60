/*
 * Logs out a logged-in Facebook user; otherwise it fires PrivacyPolicyToggle so the policy prompt
 * appears before login.
 */
using UnityEngine;

public class MenuFacebookLoginButton : MonoBehaviour
{
  private void OnClick()
  {
    if (UCFacebook.Instance.LoggedIn)
    {
      UCFacebook.Instance.Logout();
    }
    else
    {
      GameManager.Instance.FireEvent(new GMEvent("PrivacyPolicyToggle"));
    }
  }
}
