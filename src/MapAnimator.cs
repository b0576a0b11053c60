/*
 * Scrolls map pieces left at 0.1 units per second and wraps each one that passes its own width
 * left of x = 0 forward by the row's full length.
 */
using UnityEngine;

public class MapAnimator : MonoBehaviour {

  public GameObject[] mapPieces;

	// Update is called once per frame
	void Update () {
    for (int i = 0; i < mapPieces.Length; i++)
    {
      mapPieces[i].transform.position += new Vector3(-0.1f * Time.deltaTime, 0.0f, 0.0f);
      // For example, with 3 pieces of width 2, a piece at x = -2.01 jumps by 6 to x = 3.99.
      if (mapPieces[i].transform.position.x < -mapPieces[i].transform.lossyScale.x)
      {
        mapPieces[i].transform.position += new Vector3(mapPieces[i].transform.lossyScale.x * mapPieces.Length, 0.0f, 0.0f);
      }
    }
	}
}
