namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A pair of whole numbers, such as files done and files in all.
    /// </summary>
    public class Point
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
