/*
 * Runs in both edit and play mode. It gives this object's Graphic a material built from the
 * "CYDAVIK/UIImageMask" shader and feeds that material the MaskObject's sprite texture along with
 * size ratios. RebuildMask repeats the whole setup on every Update and every inspector change,
 * reading the sprite textures and rect sizes afresh each time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	[ExecuteInEditMode]
	public class ImageMask : MonoBehaviour
	{
		public Transform MaskObject;

		private RectTransform m_rect;
		private Material m_mat;

		private Texture m_maskImage;
		private Texture m_maskedImage;

		private Vector2 m_alphaUV;
		private Vector2 m_minCrop;
		private Vector2 m_maxCrop = Vector2.one;

		private Rect m_maskedRect;
		private Rect m_maskRect;

		private Graphic m_graphic;
		private Graphic graphic
		{
			get
			{
				if (m_graphic == null)
				{
					m_graphic = GetComponent<Graphic>();
				}
				return m_graphic;
			}
		}

		void Update()
		{
			RebuildMask();
		}
		
		void OnValidate()
		{
			RebuildMask();
		}

		public void RebuildMask()
		{
			m_rect = GetComponent<RectTransform>();
			m_maskedRect = m_rect.rect;

			if (GetComponent<Graphic>() != null)
			{
				// The material is created once and reused by every later rebuild.
				if (m_mat == null) m_mat = new Material(Shader.Find("CYDAVIK/UIImageMask"));
				m_graphic = GetComponent<Graphic>();
				m_graphic.material = m_mat;
			}

			m_maskedImage = GetComponent<Image>().sprite.texture;

			m_maskImage = MaskObject.GetComponent<Image>().sprite.texture;
			m_maskRect = MaskObject.GetComponent<RectTransform>().rect;

			SetMask();

			m_graphic.canvasRenderer.isMask = true;
			m_graphic.SetMaterialDirty();
		}

		void SetMask()
		{
			m_maskedRect = new Rect(0, 0, m_maskImage.width, m_maskImage.height);

			// This is the masked sprite's texture size in pixels divided by the mask's rect size,
			// computed in float because the rect width is a float. For example, a 512-pixel-wide
			// texture over a 256-unit-wide mask rect gives 2.
			float maskWidthRatio = m_maskedImage.width / m_maskRect.width;
			float maskHeightRatio = m_maskedImage.height / m_maskRect.height;

			m_alphaUV = new Vector2(maskWidthRatio, maskHeightRatio);

			m_minCrop = new Vector2(0, 0);
			m_maxCrop = new Vector2(1, 1);

			m_mat.SetVector("_Min", m_minCrop);
			m_mat.SetVector("_Max", m_maxCrop);
			m_mat.SetTexture("_AlphaMask", m_maskImage);
			m_mat.SetVector("_AlphaUV", m_alphaUV);
		}
	}
}
