/*
 * Opens the privacy policy page in the browser when clicked.
 */
using UnityEngine;

public class MenuFacebookViewPolicy : MonoBehaviour
{
  private void OnClick()
  {
    Application.OpenURL("http://studio.example/masterthief/mt-privacypolicy.html");
  }
}
