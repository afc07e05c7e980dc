using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace CYDAVIK.Core.V1.UI
{
	public class TextureSwap : MonoBehaviour {

		private AssetBundle bundle;

		/// <summary>
		/// Waits one frame so images instantiated in the same frame exist before the sweep.
		/// </summary>
		private IEnumerator Start(){

			// Give the game time to finish instatiatiing images.. kind of a hack, but should work for now
			yield return null;

			TextureSweep (transform);
		}


		/// <summary>
		/// Recursive depth-first walk over t and all descendants; an image is replaced only when
		/// LoadTexture returns a texture, and the new sprite uses the full texture with a centred
		/// pivot.
		/// </summary>
		private void TextureSweep( Transform t ){
			Image image = t.GetComponent<Image> ();
			if (image!=null && image.sprite!=null) {
				Texture2D texture = LoadTexture(image.sprite.texture.name);
				if(texture!=null){
					image.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
				}
			}
			foreach(Transform child in t){
				TextureSweep(child);
			}
		}

		private Texture2D LoadTexture( string n ){
			return null;
		}
	}

}
