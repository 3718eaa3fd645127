/*
 * Turns the RGBA bytes inherited from ok_image into a Unity Texture2D and Sprite. The synchronous
 * path creates a new RGBA32 texture and fills it pixel by pixel. Passing a MonoBehaviour instead
 * runs the fill as a coroutine, so the sprite is returned before its pixels are applied. The
 * PngImage path borrows a texture from a shared static pool keyed by the image data name, loads
 * raw bytes into it and hands the sprite to the PngImage. Destroy gives that pooled texture back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Nortetec {
	public class Image : ok_image {

		private Texture2D texture;

		/// <summary>
		/// Static, so every Image borrows from one pool; Destroy returns what
		/// GetSpriteFromImageDataAsync took.
		/// </summary>
		public static TexturePool texturePool = new TexturePool(6, 2048, 2048);
		/// <summary>
		/// Pool key set by GetSpriteFromImageDataAsync and reused by Destroy when recycling.
		/// </summary>
		private string id;

		public Image() {}

		public Image(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public static void Init() {
		}

		public Sprite GetSpriteFromImageData() {
			return GetSpriteFromImageData(new Vector2(0.5f, 0.5f));
		}

		public Sprite GetSpriteFromImageData(Vector2 pivot) {
			return GetSpriteFromImageData(pivot, null);
		}

		public IEnumerator GetSpriteFromImageDataAsync(Vector2 pivot, PngImage go) {

			yield return new WaitForEndOfFrame();

			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			timer.Reset();
			timer.Start();

			id = go.data.name;
			// Stored in the field rather than a local so Destroy can later hand it back to the
			// pool under id.
			texture = texturePool.getTexture(id, width, height);

			Debug.Log("Getting new Texture in:" + timer.ElapsedMilliseconds + "ms");

			int method = 1;

			if (method == 0) {

				Debug.Log("Loading Method 0");

				timer.Reset();
				timer.Start();

				bool b = texture.LoadImage(go.imageData);

				Debug.Log("Loading Texture in:" + timer.ElapsedMilliseconds + "ms " + b);

			} else if (method == 1) {

				Debug.Log("Loading Method 1");

				//wait 3 frames
				for (int i = 0; i < 3; i++)
					yield return new WaitForEndOfFrame();

				timer.Reset();
				timer.Start();

				// Copies data as-is, so its length and byte layout must match the pooled texture's
				// format and size.
				texture.LoadRawTextureData(data);

				Debug.Log("Loading Texture in:" + timer.ElapsedMilliseconds + "ms ");

				//wait 3 frames
				for (int i = 0; i < 3; i++)
					yield return new WaitForEndOfFrame();

				timer.Reset();
				timer.Start();

				// Uploads to the GPU without recalculating mipmaps.
				texture.Apply(false);

				Debug.Log("Apply Texture in:" + timer.ElapsedMilliseconds + "ms ");

			} else {

				Debug.Log("Loading Method 2");

				int lines = 0;
				int total = 2048 * 2048;

				int k = 0;

				Color color = new Color();
				timer.Reset();
				timer.Start();

				for (int x = 0; x < width; ++x) {
					for (int y = 0; y < height; ++y) {

						color.a = data[k++] / 255.0f;
						color.r = data[k++] / 255.0f;
						color.g = data[k++] / 255.0f;
						color.b = data[k++] / 255.0f;

						texture.SetPixel(y, x, color);

						lines++;

						if (timer.ElapsedMilliseconds > 4) {

							total -= lines;
							lines = 0;

							yield return new WaitForEndOfFrame();

							timer.Reset();
							timer.Start();
						}
					}
				}

				//wait 3 frames
				for (int i = 0; i < 3; i++)
					yield return new WaitForEndOfFrame();

				timer.Reset();
				timer.Start();

				texture.Apply(false);

				Debug.Log("apply in:" + timer.ElapsedMilliseconds + "ms");
			}

			// The rect spans width by height from the origin, so the texture from getTexture must
			// be at least that large.
			Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, width, height), pivot);

			go.SetSprite(sprite);
		}

		public Sprite GetSpriteFromImageData(Vector2 pivot, MonoBehaviour go) {
			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			timer.Reset();
			timer.Start();

			// A fresh texture per call that is not pooled, so Destroy does not track it.
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);

			texture.filterMode = FilterMode.Point;

			Debug.Log("Getting new Texture in:" + timer.ElapsedMilliseconds + "ms");

			timer.Reset();
			timer.Start();

			if (go == null) {
				FillTextureWithData(texture);
			} else {
				// StartCoroutine runs only up to the first yield before returning, so the sprite
				// below wraps a texture whose Apply happens frames later, and the timer measures
				// only that first slice.
				go.StartCoroutine(FillTextureWithDataAsync(texture));
			}

			Debug.Log("Filling Texture in:" + timer.ElapsedMilliseconds + "ms");

			timer.Reset();
			timer.Start();

			Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, width, height), pivot);

			Debug.Log("Sprite in:" + timer.ElapsedMilliseconds + "ms");

			return sprite;
		}


		public IEnumerator FillTextureWithDataAsync(Texture2D texture) {
			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();

			timer.Start();

			int k = 0;
			Color c = new Color();
			// Rows run from height-1 down to 0, so the first bytes of data land on the texture's
			// top row, because Texture2D y counts from the bottom; x is the row and y the column
			// here.
			for (int x = height - 1; x >= 0; --x) {
				for (int y = 0; y < width; ++y) {

					// Four bytes per pixel in R, G, B, A order; data must hold width*height*4
					// bytes, e.g. 16 for a 2×2 image.
					c.r = data[k++] / 255.0f;
					c.g = data[k++] / 255.0f;
					c.b = data[k++] / 255.0f;
					c.a = data[k++] / 255.0f;

					texture.SetPixel(y, x, c);

					// After 4 ms of pixels the rest waits for the next frame.
					if (timer.ElapsedMilliseconds > 4) {
						yield return new WaitForEndOfFrame();
						timer.Reset();
						timer.Start();
					}
				}
			}

			yield return new WaitForSeconds(0.25f);

			timer.Reset();
			timer.Start();
			texture.Apply();
			Debug.Log("apply in:" + timer.ElapsedMilliseconds + "ms");
		}

		public void FillTextureWithData(Texture2D texture) {
			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();

			timer.Reset();
			timer.Start();


			int k = 0;
			Color c = new Color();
			// Same top-row-first order and byte layout as FillTextureWithDataAsync, but all in one
			// call followed by a single Apply.
			for (int x = height - 1; x >= 0; --x) {
				for (int y = 0; y < width; ++y) {

					c.r = data[k++] / 255.0f;
					c.g = data[k++] / 255.0f;
					c.b = data[k++] / 255.0f;
					c.a = data[k++] / 255.0f;

					texture.SetPixel(y, x, c);
				}
			}

			Debug.Log("setpixel in:" + timer.ElapsedMilliseconds + "ms");

			timer.Reset();
			timer.Start();
			// Apply all SetPixel calls
			texture.Apply();
			Debug.Log("apply in:" + timer.ElapsedMilliseconds + "ms");
		}

		public void FillTextureWithData2(Texture2D texture) {
			// GetPixels returns mip 0 flattened from the bottom row up, so here the first bytes of
			// data land on the bottom row, unlike FillTextureWithData.
			Color[] pixels = texture.GetPixels(0);

			int k = 0;
			for (var i = 0; i < pixels.Length; i++) {
				pixels[i].r = data[k++] / 255.0f;
				pixels[i].g = data[k++] / 255.0f;
				pixels[i].b = data[k++] / 255.0f;
				pixels[i].a = data[k++] / 255.0f;
			}

			texture.SetPixels(pixels, 0);
			texture.Apply();
		}

		/// <summary>
		/// Static, so all Image instances share one 2048×2048 array.
		/// </summary>
		private static Color[] cols = new Color[2048 * 2048];

		public void FillTextureWithData3(Texture2D texture) {
			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();

			timer.Reset();
			timer.Start();
			int k = 0;
			// Runs over the whole shared array, reading 4 bytes per entry, 16,777,216 bytes in
			// all, whatever width and height are.
			for (var i = 0; i < cols.Length; i++) {
				Color c = new Color();
				c.r = data[k++] / 255.0f;
				c.g = data[k++] / 255.0f;
				c.b = data[k++] / 255.0f;
				c.a = data[k++] / 255.0f;
				cols[i] = c;
			}

			Debug.Log("Filling array in:" + timer.ElapsedMilliseconds + "ms");
			timer.Reset();
			timer.Start();
			texture.SetPixels(cols, 0);
			Debug.Log("Set pixels in:" + timer.ElapsedMilliseconds + "ms");
			timer.Reset();
			timer.Start();
			texture.Apply();
			Debug.Log("Apply in:" + timer.ElapsedMilliseconds + "ms");
		}


		public void Destroy() {
			// The field is set only by GetSpriteFromImageDataAsync, so textures made by the
			// synchronous path are not recycled here.
			if (texture != null) {
				texturePool.Recycle(texture, id);
			}
		}

	}
}
