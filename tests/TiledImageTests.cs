/*
 * Tests the tiled-image path of the movement-tools control. A drag on slide A's overview, with
 * mosaic enabled, selects an area and pops a menu. Taking the tile saves a TIFF with an XML
 * metadata file, draws the API's drawing items onto it and shows it, returns the stage and ends
 * mosaic. Cancelling, an empty area or a too-large area leave no TIFF. AddImageOverlayAndMeta is
 * also called on its own, and the last test checks that the stage position is read back per slide
 * except in simulation.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MovementTools.Tests
{
    public class TiledImageTests
    {
        /// <summary>Slide A chosen, mosaic on, a press at from, a move to to unless it is the same point, and a release there.</summary>
        static void Select(Host host, Point from, Point to)
        {
            host.Click("buttonSlide1");
            host.Api.EnableMosaic(true);
            host.Mouse("pictureBoxRoadmap1", "OnMouseDown", MouseButtons.Left, from.X, from.Y);
            if (to != from) host.Mouse("pictureBoxRoadmap1", "OnMouseMove", MouseButtons.Left, to.X, to.Y);
            host.Mouse("pictureBoxRoadmap1", "OnMouseUp", MouseButtons.Left, to.X, to.Y);
        }

        /// <summary>
        /// Only every second pixel in each direction is sampled; drawn overlays are expected to
        /// span more than one pixel.
        /// </summary>
        static bool HasLime(string file)
        {
            using (Bitmap bmp = new Bitmap(file))
                for (int y = 0; y < bmp.Height; y += 2)
                    for (int x = 0; x < bmp.Width; x += 2)
                        if (bmp.GetPixel(x, y).ToArgb() == Color.Lime.ToArgb()) return true;
            return false;
        }

        [Fact]
        public void ATiledImageOfTheSelectedAreaIsSavedWithItsItemsAndShownAndTheStageReturns()
        {
            using (Host host = new Host())
            {
                // the selection (40, 40)-(60, 55) covers stage x 40714-43571, y 17500-19750 on slide A
                host.Api.DrawingItems.Add(new RectangleF(41500, 18000, 1000, 800));
                Select(host, new Point(40, 40), new Point(60, 55));
                Assert.Same(host.Get<ContextMenu>("contextMenuTiledImage"), host.Menus[0]);
                PointF before = host.Stage();

                // The first tile is numbered 0001. Its metadata starts at the selection's left
                // stage x, a temporary mosaic file is left beside it, and the item is drawn in
                // lime.
                host.Get<MenuItem>("menuItemTakeTile").PerformClick();

                string image = Path.Combine(host.Folder, "Image0001.tif");
                Assert.Contains("DisplayStaticImage " + image, host.Output);
                Assert.Contains("<stagex>40714", File.ReadAllText(image + ".xml"));
                Assert.True(File.Exists(Path.Combine(host.Folder, "TiledImageTemp.tif")));
                Assert.True(HasLime(image));
                Assert.Equal(before, host.Stage());
                Assert.False(host.Api.MosaicEnabled());
            }
        }

        [Fact]
        public void AnEmptyOrTooLargeAreaIsRefusedAndCancelEndsMosaic()
        {
            // The low byte limit makes the larger selection fail the memory check and name its
            // tile count in the message.
            using (Host host = new Host(api => api.MaxImageBytes = 1000000))
            {
                Select(host, new Point(40, 40), new Point(90, 80));
                host.Get<MenuItem>("menuItemTakeTile").PerformClick();
                Select(host, new Point(40, 40), new Point(40, 40));
                host.Get<MenuItem>("menuItemTakeTile").PerformClick();
                Select(host, new Point(40, 40), new Point(60, 55));
                // Cancel writes nothing and, like a taken tile, switches mosaic off.
                host.Get<MenuItem>("menuItemCancelTile").PerformClick();

                Assert.Equal(new[] { "Not enough memory for an image of 9 tiles. Select a smaller area.", "The selected area is empty." }, host.Messages);
                Assert.Empty(Directory.GetFiles(host.Folder, "*.tif"));
                Assert.False(host.Api.MosaicEnabled());
            }
        }

        [Fact]
        public void AddImageOverlayAndMetaTurnsAnImageFileIntoATiffWithMetadata()
        {
            using (Host host = new Host())
            {
                string input = Path.Combine(host.Folder, "in.bmp"), output = Path.Combine(host.Folder, "out.tif");
                using (Bitmap bmp = new Bitmap(400, 300)) bmp.Save(input, ImageFormat.Bmp);
                host.Api.DrawingItems.Add(new RectangleF(10500, 20500, 400, 400));

                // The source file is deleted after conversion. The item at (10500, 20500) lies
                // inside the 10000–12000 by 20000–21500 area, so it appears in lime, and the
                // metadata keeps the given stage y.
                host.Form.Tools.AddImageOverlayAndMeta(input, output, 10000, 20000, 2000, 1500, 0.2f);

                Assert.False(File.Exists(input));
                Assert.True(HasLime(output));
                Assert.Contains("<stagey>20000</stagey>", File.ReadAllText(output + ".xml"));

                // The input was deleted by the first call, so this call creates no output.
                host.Form.Tools.AddImageOverlayAndMeta(input, Path.Combine(host.Folder, "none.tif"), 0, 0, 10, 10, 0.2f);
                Assert.False(File.Exists(Path.Combine(host.Folder, "none.tif")));
            }
        }

        [Fact]
        public void TheStagePositionIsReadBackAndRememberedForTheSlideUnlessSimulating()
        {
            using (Host host = new Host())
            {
                host.Click("buttonSlide1");
                string err;
                // Moving through the hardware API, not the control, shows that the control reads
                // the stage position back. With the scales implied by the other tests, (50000 −
                // 35000) / 142.86 = 105 and (20000 − 11500) / 150 ≈ 56.7, which the expected 57
                // matches when rounded.
                host.Api.hardware.MoveStage(CommonTypesParms.stageMoveType.POS_ABSOLUTE, 50000, 20000, null, out err, true, true);
                int cap, slide, x, y, w, h;
                host.Form.Tools.GetCapSlideInfo(out cap, out slide, out x, out y, out w, out h);
                Assert.Equal(new Point(105, 57), new Point(x, y));

                // Leaving slide A and returning goes to the read-back point, so it was stored for
                // that slide.
                host.Click("buttonSlide2");
                host.Click("buttonSlide1");
                Assert.Equal(new PointF(50000, 20000), host.Stage());

                // In simulation the second move is not reflected in the reported point, which
                // stays at (105, 57).
                host.Api.simulation = true;
                host.Api.hardware.MoveStage(CommonTypesParms.stageMoveType.POS_ABSOLUTE, 40000, 15000, null, out err, true, true);
                host.Form.Tools.GetCapSlideInfo(out cap, out slide, out x, out y, out w, out h);
                Assert.Equal(new Point(105, 57), new Point(x, y));
            }
        }
    }
}
