// Stand-in for b.g, the program's hidden picture resources. The art is missing, so the two pictures
// that the window shows are blank placeholders.
using System.Drawing;

namespace b
{
    internal static class g
    {
        internal static Bitmap loading
        {
            get { return new Bitmap(1, 1); }
        }
        internal static Bitmap PlsWait
        {
            get { return new Bitmap(1, 1); }
        }
    }
}
