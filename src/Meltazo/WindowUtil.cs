/*
 * Keeps one process-wide page position in a static field; each get returns the last value set,
 * initially (0, 0).
 */
using System.Windows;

namespace Meltazo
{
    public class WindowUtil
    {
        private static Point PagePosition = new Point(0, 0);

        public static Point GetPagePosition()
        {
            return PagePosition;
        }

        public static void SetPagePosition(Point APosition)
        {
            PagePosition = APosition;
        }
    }
}
