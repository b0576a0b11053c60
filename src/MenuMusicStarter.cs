/*
 * Starts a five-second fade to the menu music as soon as the object awakes.
 */
using UnityEngine;

public class MenuMusicStarter : MonoBehaviour
{
  void Awake()
  {
    MusicManager.Instance.FadeToMusic("Impact Moderato", 5.0f);
  }
}
