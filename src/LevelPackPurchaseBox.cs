/*
 * Holds one level pack's details and shows its name, description and a thumbnail loaded from
 * Resources. It starts the store purchase for its stored purchase id when asked.
 */
using UnityEngine;

public class LevelPackPurchaseBox : MonoBehaviour
{
  private int packId;
  private string packName;
  private string packDescription;
  private string imagePath;
  private string purchaseId;

  public UILabel nameLabel;
  public UILabel descriptionLabel;
  public UITexture imageTexture;
	
	public void Populate(int packId, string packName, string packDescription, string imagePath, string purchaseId)
	{
    this.packId = packId;
    this.packName = packName;
    this.packDescription = packDescription;
    this.imagePath = imagePath;
    this.purchaseId = purchaseId;
		
    // Resources.Load gives null when nothing exists at imagePath, and the as-cast gives null for a
    // non-texture; either way the current texture is kept.
    Texture2D loadedThumbnail = Resources.Load(imagePath, typeof(Texture2D)) as Texture2D;
    
    // A null name or description leaves the label's existing text in place.
    if (packName != null)
    {
      nameLabel.text = packName;
    }
    if (packDescription != null)
    {
      descriptionLabel.text = packDescription;
    }
    if (loadedThumbnail != null)
    {
      imageTexture.mainTexture = loadedThumbnail;
    }
	}

  /// <summary>
  /// Uses the id stored by Populate, so Populate must run first.
  /// </summary>
  public void PurchaseButtonPressed()
  {
    UnibillManager.Instance.InitiatePurchase(purchaseId);
  }
}
