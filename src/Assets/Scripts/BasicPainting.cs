/*
 * Copies originalTexture into a new texture at start, overwrites every row except the top 40 with
 * targetTexture's pixels, and shows the result through this object's SpriteRenderer material.
 */
using UnityEngine;

public class BasicPainting : MonoBehaviour {
	public Texture2D targetTexture,originalTexture,tmpTexture;

	// Use this for initialization
	void Start () {

		// The new texture takes originalTexture's size. Both source textures are read pixel by
		// pixel, so both must be readable.
		tmpTexture = new Texture2D (originalTexture.width, originalTexture.height);

		for (int y = 0; y < tmpTexture.height; ++y) {
			for (int x = 0; x < tmpTexture.width; ++x) {

				tmpTexture.SetPixel (x, y,originalTexture.GetPixel(x,y));
			}
		}
		print (tmpTexture.height);
		// Texture rows count up from the bottom. With a height of 200, rows 0–159 come from
		// targetTexture and rows 160–199 keep the original pixels.
		for (int y = 0; y < tmpTexture.height-40; ++y) {
			for (int x = 0; x < tmpTexture.width; ++x) {

				tmpTexture.SetPixel (x, y,targetTexture.GetPixel(x,y));
			}
		}
		// Apply uploads the SetPixel changes; without it the material shows unwritten pixels.
		tmpTexture.Apply ();
		GetComponent<SpriteRenderer> ().material.mainTexture = tmpTexture;

	}		

}
