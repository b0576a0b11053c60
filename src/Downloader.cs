/*
 * Fetches one URL with Unity's WWW, optionally posting login fields or a custom form, and reports
 * the outcome through GameManager events. StartDownload sets up the request and enables the
 * component. Update then polls it, retries timeouts and moves the state to Completed or Error.
 * Asset bundles from .unity3d.PC or .unity3d.iOS URLs go into a static dictionary shared by every
 * Downloader, so a later request for the same URL skips straight to Completed. Calling
 * StartDownload again while a WWW request exists only logs a message.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

public class Downloader : MonoBehaviour
{
  public DownloadState State
  {
    get
    {
      return state;
    }
  }
  public float progress
  {
    get
    {
      return (downloader == null) ? 0.0f : downloader.progress;
    }
  }
  public string text
  {
    get
    {
      // Placeholder markup is returned before any request exists.
      return (downloader == null) ? "<not_downloaded />" : downloader.text;
    }
  }
  public Texture2D texture
  {
    get
    {
      return (downloader == null) ? null : downloader.texture;
    }
  }
  public AssetBundle assetBundle
  {
    get
    {
      // This is null when no bundle cache exists yet, no URL was given, or this URL was never
      // cached. URLs without a bundle suffix are never stored, so they always get null here.
      return (downloadedBundles == null || url == null) ? null : downloadedBundles.ContainsKey(url) ? downloadedBundles[url] : null;
    }
  }
  public string downloadUrl
  {
    get
    {
      return url;
    }
  }

  private static Dictionary<string, AssetBundle> downloadedBundles = null;
  private DownloadState state;
  private WWW downloader;
  private bool cached = false;
  private bool completionMessageFired;
  private int timeouts = 0;
  private string url;
  private WWWForm customForm;
  public void StartDownload(string _url)
  {
    if (downloader == null)
    {
      url = _url;
      if (downloadedBundles != null && downloadedBundles.ContainsKey(url))
      {
        Debug.Log("Asset is cached, skipping to completed state.");
        state = DownloadState.Completed;
        cached = true;
      }
      else
      {
        // Non-Player access levels, or a login in progress, send a POST carrying the form.
        // Everyone else uses a plain GET.
        if (LoginManager.Instance.LoginAccessLevel != AccessLevel.Player || LoginManager.Instance.IsLoggingIn)
        {
          // Add form parameters for login
          // Form parameters: 
          // form_username
          // form_password
          WWWForm wwwForm;
          // A form given through SetCustomForm replaces the credential fields entirely, so it must
          // be set before StartDownload to take effect.
          if (customForm != null)
          {
            wwwForm = customForm;
          }
          else
          {
            wwwForm = new WWWForm();
            wwwForm.AddField("form_username", LoginManager.Instance.Username);
            wwwForm.AddField("form_password", LoginManager.Instance.Password);
          }

          downloader = new WWW(url, wwwForm);
        }
        else
        {
          downloader = new WWW(url);
        }
        state = DownloadState.Downloading;
      }
      // Checking for new assetbundles downloaded from server requires update in active state
      enabled = true;
    }
    else
    {
      Debug.Log("Download already started.");
    }
  }
  public void SetCustomForm(WWWForm form)
  {
    customForm = form;
  }

  void Update()
  {
    // There is nothing to poll before StartDownload. A cache hit has no WWW but still has to reach
    // the Completed branch to fire its event.
    if (downloader == null && !cached)
    {
      return;
    }

    switch (state)
    {
      case DownloadState.Downloading:
        if (downloader.error != null)
        {
          // Retry downloading up to 5 times
          if (downloader.error.Contains("timed out") && timeouts < 5)
          {
            // The failed request is cleared first because StartDownload ignores calls while one
            // exists. Five retries are allowed; once timeouts reaches 5, the next timeout sets
            // Error.
            downloader.Dispose();
            downloader = null;
            StartDownload(url);
            timeouts++;
            print("Downloader timed out, trying again. Attempts: " + timeouts);
          }
          else
          {
            // something went wrong
            state = DownloadState.Error;
          }
        }
        else if (downloader.isDone)
        {
          // Only URLs with these bundle suffixes are cached; a URL fetched again replaces its entry.
          if (url.Contains(".unity3d.PC") || url.Contains(".unity3d.iOS"))
          {
            // The cache is created lazily when the first bundle download finishes.
            if (downloadedBundles == null)
            {
              downloadedBundles = new Dictionary<string, AssetBundle>();
            }
            downloadedBundles[url] = downloader.assetBundle;
          }
          state = DownloadState.Completed;
        }
        break;
      case DownloadState.Error:
        if (!completionMessageFired)
        {
          state = DownloadState.Error;
          print(downloader.error);
          print(downloader.url);
          GameManager.Instance.FireEvent(new GMEvent("xmlDownloadError", this));
          completionMessageFired = true;
          enabled = false;
        }
        break;
      case DownloadState.Completed:
        // Just making sure the event only fires once
        if (!completionMessageFired)
        {
          GameManager.Instance.FireEvent(
            new GMEvent("xmlDownloadComplete", this));
          completionMessageFired = true;
          enabled = false;
        }
        break;
      case DownloadState.NotStarted:
        // An instance that was never started switches itself off until StartDownload enables it.
        enabled = false;
        break;
    }
  }
}
