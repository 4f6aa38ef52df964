/*
 * Drives the slide overview box of the movement-tools control and checks where the simulated stage
 * ends up. The checks cover slide buttons that first go to a slide's centre and later to a
 * remembered point, a press on the overview that maps a pixel to a stage point, re-acquiring and
 * zooming the overview, and the menu that saves settings. The Host records refusals and
 * confirmations as message texts, and the last test reads the control's query methods directly.
 * The stage is always read back through the API, so each expected point comes from the hardware
 * layer rather than from the control's own state.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MovementTools.Tests
{
    public class OverviewTests
    {
        /// <summary>
        /// The stage points the slide A and slide B buttons go to on a slide's first visit.
        /// </summary>
        static readonly PointF CentreA = new PointF(64000, 22500), CentreB = new PointF(64000, 52500);

        [Fact]
        public void ASlideButtonGoesToTheCentreFirstThenBackToTheRememberedPoint()
        {
            using (Host host = new Host())
            {
                host.Click("buttonSlide1");
                // After the press, the stage point is remembered for slide A; visiting B and
                // returning goes back to it rather than to the centre.
                host.Mouse("pictureBoxRoadmap1", "OnMouseDown", MouseButtons.Left, 100, 50);
                PointF pointOnA = host.Stage();
                Assert.NotEqual(CentreA, pointOnA);

                host.Click("buttonSlide2");
                Assert.Equal(CentreB, host.Stage());
                Assert.Contains("Slide B Information.", host.Output);

                host.Click("buttonSlide1");
                Assert.Equal(pointOnA, host.Stage());
            }
        }

        [Fact]
        public void AClickOnTheOverviewMovesTheStageToThatPointOfTheSlide()
        {
            using (Host host = new Host())
            {
                host.Click("buttonSlide1");
                int slide, cap;
                Image image;
                Size size;
                float scalex, scaley;
                RectangleF capPos;
                // The scale outputs give the stage distance covered by one overview pixel in x and
                // in y.
                host.Form.Tools.GetOverviewDefinition(out slide, out image, out size, out scalex, out scaley, out cap, out capPos);

                host.Mouse("pictureBoxRoadmap1", "OnMouseDown", MouseButtons.Left, 100, 50);

                // The assertions place pixel (0,0) of slide A's overview at stage (35000, 11500).
                // A press at (100, 50) should therefore land at 35000 + 100·scalex by 11500 +
                // 50·scaley, within a tolerance of 1.
                Assert.Equal(35000 + 100 * scalex, host.Stage().X, 1);
                Assert.Equal(11500 + 50 * scaley, host.Stage().Y, 1);
            }
        }

        [Fact]
        public void ReacquireOverviewWritesItShowsItAndLeavesTheStageWhereItWas()
        {
            using (Host host = new Host())
            {
                host.Click("buttonSlide1");
                host.Mouse("pictureBoxRoadmap1", "OnMouseDown", MouseButtons.Left, 100, 50);
                PointF before = host.Stage();

                // Re-acquiring writes overview1.bmp into the working folder and returns the stage
                // to where it was before.
                host.Get<MenuItem>("menuItemOview").PerformClick();

                Assert.True(File.Exists(Path.Combine(host.Folder, "overview1.bmp")));
                Assert.Equal(before, host.Stage());
                Rectangle border;
                using (Bitmap shown = host.Overview())
                {
                    Rectangle video, cap;
                    int slide, zoom;
                    host.Form.Tools.GetOverviewItems(out slide, out border, out video, out cap, out zoom);
                    // The middle of the border's top edge must be painted blue. A pixel inside
                    // must be neither the empty-box colour nor transparent, which shows the new
                    // image is drawn.
                    Assert.Equal(Color.Blue.ToArgb(), shown.GetPixel(border.Left + border.Width / 2, border.Top).ToArgb());
                    Color inside = shown.GetPixel(border.Left + 20, border.Top + 20);
                    Assert.NotEqual(SystemColors.ControlDark.ToArgb(), inside.ToArgb());
                    Assert.NotEqual(0, inside.A);
                }
                Assert.Equal(new Rectangle(0, 0, 406, 154), border);
            }
        }

        [Fact]
        public void ZoomTwoXDoublesTheBox()
        {
            using (Host host = new Host())
            {
                host.Click("buttonSlide1");
                // menuItem3 only selects the 2x zoom; UpdateOverview is needed before the box and
                // border take the new size.
                host.Get<MenuItem>("menuItem3").PerformClick();
                host.Form.Tools.UpdateOverview();
                Assert.Equal(960, host.Get<PictureBox>("pictureBoxRoadmap1").Width);
                int slide, zoom;
                Rectangle border, video, cap;
                host.Form.Tools.GetOverviewItems(out slide, out border, out video, out cap, out zoom);
                Assert.Equal(2, zoom);
                Assert.True(border.Width > 800);
            }
        }

        [Fact]
        public void RememberSettingsAsksSavesOnYesAndReopensTheMenu()
        {
            using (Host host = new Host())
            {
                string saved = Path.Combine(host.Api.files.SettingsPath, "OverviewDefaults.xml");
                File.Delete(saved);
                // A No answer to the confirmation leaves the defaults file unwritten, and a Yes
                // answer writes it. Each attempt asks once, so two messages are recorded, and each
                // reopens contextMenuGeneral.
                host.Answer = DialogResult.No;
                host.Get<MenuItem>("menuItemRemSet").PerformClick();
                Assert.False(File.Exists(saved));

                host.Answer = DialogResult.Yes;
                host.Get<MenuItem>("menuItemRemSet").PerformClick();
                Assert.True(File.Exists(saved));
                Assert.Equal(2, host.Messages.Count);
                Assert.Equal(new[] { host.Get<ContextMenu>("contextMenuGeneral"), host.Get<ContextMenu>("contextMenuGeneral") }, host.Menus);
            }
        }

        [Fact]
        public void WithoutASlideAClickWarnsAndAcquiringRefuses()
        {
            using (Host host = new Host())
            {
                PointF before = host.Stage();
                // With no slide selected, both the press and the acquire call are refused with a
                // message, and the stage does not move.
                host.Mouse("pictureBoxRoadmap1", "OnMouseDown", MouseButtons.Left, 100, 50);
                host.Form.Tools.AcquireOverviewImage();

                Assert.Equal(before, host.Stage());
                Assert.Equal(new[] { "No slide is selected: the move was cancelled.", "No slide is selected. Choose a slide first." }, host.Messages);
            }
        }

        [Fact]
        public void GotoSlideZeroPicksTheFirstInsertedSlide()
        {
            // Slide A is marked absent before load, so GotoSlide(0) picks the first inserted
            // slide, B, and goes to its centre.
            using (Host host = new Host(api => api.container.Insert.Container1 = 0))
            {
                host.Form.Tools.GotoSlide(0);
                Assert.Equal(CentreB, host.Stage());
            }
        }

        [Fact]
        public void ASlideWithoutAnOverviewShowsNoneAfterAnotherSlideHadOne()
        {
            using (Host host = new Host())
            {
                host.Click("buttonSlide1");
                host.Form.Tools.AcquireOverviewImage();
                host.Form.Tools.UpdateOverview();
                Assert.NotNull(host.Get<PictureBox>("pictureBoxRoadmap1").Image);

                // Slide 3 has no overview of its own, so the box image is cleared rather than left
                // showing slide A's.
                host.Click("buttonSlide3");
                host.Form.Tools.UpdateOverview();
                Assert.Null(host.Get<PictureBox>("pictureBoxRoadmap1").Image);
            }
        }

        [Fact]
        public void TheQueriesReportTheActiveCapAndSlideAndTheOverviewTiles()
        {
            using (Host host = new Host())
            {
                int cap, slide, x, y, w, h;
                float xom, yom;
                host.Form.Tools.GetCapSlideInfo(out cap, out slide, out x, out y, out w, out h);
                // Before any cap or slide is active the pixel query reports -1 for both, while the
                // micron query reports 100 and 0.
                Assert.Equal(new[] { -1, -1 }, new[] { cap, slide });
                host.Form.Tools.GetCapSlideInfoMicron(out cap, out slide, out xom, out yom, out w, out h);
                Assert.Equal(new[] { 100, 0 }, new[] { cap, slide });

                // SetActiveCapIndex takes a zero-based index, while GetCapSlideInfo reports the
                // cap number, so index 2 reads back as cap 3.
                host.Form.Tools.SetActiveCapIndex(2);
                host.Form.Tools.GetCapSlideInfo(out cap, out slide, out x, out y, out w, out h);
                Assert.Equal(3, cap);

                Assert.True(host.Form.Tools.GetSlideOverviewInfo(out w, out h, out x, out y));
                Assert.Equal(new[] { 1920, 640, 58, 43 }, new[] { w, h, x, y });
            }
        }
    }
}
