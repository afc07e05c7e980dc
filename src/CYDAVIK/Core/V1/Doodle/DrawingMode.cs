namespace CYDAVIK.Core.V1.Doodle
{
	// Draw color with certain alpha.
	public enum DrawingMode
	{
		/// <summary>
		/// NORMAL is the default mode, with no mask.
		/// </summary>
		NORMAL, 
		// 遮罩上色
		MASKED_DRAWING, // shader

		// 纹理上色
		MASKED_FILLING, // shader, net

		// 遮罩上色，矩形纹理渲染
		MASKED_RECT,  // shader
	}
}
