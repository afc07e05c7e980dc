namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// NO_ROTATION is the default and leaves the texture unchanged.
    /// </summary>
    public enum FillingTextureRotation
    {
        NO_ROTATION, // 原样覆盖
        ROTATE_90, // 旋转90
        ROTATE_180, // 旋转180
        ROTATE_270, // 旋转270
        FLIP_VERTICALLY, // 竖直翻转
        FLIP_HORIZONTALLY, // 水平翻转
    }

}
