// Stand-in for the host program's drawing-item renderer (DrawingItemGraphics): draws the API's drawing items,
// rectangles in stage microns, as outlines with their numbers, and a 1 mm scale bar.
using System;
using System.Drawing;
using P3API;

namespace DrawingItemGraphics
{
    public class DIGraphics
    {
        public float startx, starty, boxx, boxy;        // the box drawn into, in pixels
        public float scalex = 1, scaley = 1;            // pixels per micron, divided by the zoom given
        public float graphicscenterx, graphicscentery;
        public bool drawItemNumber = true, drawScaleBar = true;
        readonly P3api api;

        public DIGraphics(P3api api) { this.api = api; }

        /// <summary>Draws the items that lie in the stage region (x, y, w, h), the region's corner at (startx, starty).</summary>
        public void DrawItemsOnStatic(Graphics g, float zoom, float x, float y, float w, float h)
        {
            float sx = scalex / zoom, sy = scaley / zoom;
            RectangleF region = new RectangleF(x, y, w, h);
            using (Pen pen = new Pen(Color.Lime, 2))
            {
                for (int i = 0; i < api.DrawingItems.Count; i++)
                {
                    RectangleF item = api.DrawingItems[i];
                    if (!item.IntersectsWith(region)) continue;
                    float px = startx + (item.X - x) * sx, py = starty + (item.Y - y) * sy;
                    g.DrawRectangle(pen, px, py, item.Width * sx, item.Height * sy);
                    if (drawItemNumber) g.DrawString((i + 1).ToString(), SystemFonts.DefaultFont, Brushes.Lime, px, py);
                }
                if (drawScaleBar) g.DrawLine(pen, startx + 5, starty + boxy - 5, startx + 5 + 1000 * sx, starty + boxy - 5);
            }
        }
    }
}
