/*
 * Exercises the cap panel of the movement-tools control through a fresh Host per test. Load and QC
 * slots are pressed as a user would, and each outcome is checked in three places: the container
 * API (each cap's position and material type), which slot pictures are visible, and the active
 * cap. Refusals are checked through the message-box texts the Host records. Position and ActiveCap
 * read state back, and PlaceCapOne strings together the steps that put cap 1 on slide A. Order of
 * presses matters inside each test, because a cap on the slide or at a QC station changes which
 * later presses the control accepts.
 */
using System.Windows.Forms;
using CommonTypesParms;
using Container;
using Xunit;

namespace MovementTools.Tests
{
    public class CapTests
    {
        static containerPosition Position(Host host, int cap)
        {
            // GetContainer returns null once a cap has been removed, so the helper maps that case
            // to POS_UNASSIGNED and assertions can compare a position either way.
            container c = host.Api.container.GetContainer(cap, containerType.CONTAINER_CAP);
            return c == null ? containerPosition.POS_UNASSIGNED : c.Position;
        }

        static int ActiveCap(Host host)
        {
            int cap, slide, x, y, w, h;
            // Only the cap number is used; the slide and rectangle outputs are required by the
            // signature and discarded.
            host.Form.Tools.GetCapSlideInfo(out cap, out slide, out x, out y, out w, out h);
            return cap;
        }

        /// <summary>Cap 1 onto slide A at its centre, through the load slot and the overview menu.</summary>
        static void PlaceCapOne(Host host)
        {
            // Order matters: the cap must be at its load slot and slide A selected before
            // menuItem6 can place it on that slide.
            host.Click("pictureBoxL1");
            host.Click("buttonSlide1");
            host.Get<MenuItem>("menuItem6").PerformClick();
        }

        [Fact]
        public void ALoadSlotAddsACapOfTheCurrentTypeAndASecondClickRemovesIt()
        {
            using (Host host = new Host())
            {
                // Loading caps 1 and 2 in turn takes the default macro type; the active cap stays
                // 1, while the printed information is for cap 2, the last one loaded.
                host.Click("pictureBoxL1");
                host.Click("pictureBoxL2");
                Assert.Equal(containerPosition.POS_LOAD_POSITION1, Position(host, 1));
                Assert.Equal(materialType.SLIDE_TYPE_MACRO, host.Api.container.GetContainer(1, containerType.CONTAINER_CAP).MaterialType);
                Assert.True(host.Get<PictureBox>("pictureBoxL1p").Visible);
                Assert.False(host.Get<PictureBox>("pictureBoxL1").Visible);
                Assert.Equal(1, ActiveCap(host));
                Assert.Contains("Cap 2 Information", host.Output);

                // The same slot, now showing its "present" picture, removes cap 1 again, and the
                // active cap moves on to the remaining cap 2.
                host.Click("pictureBoxL1p");
                Assert.Null(host.Api.container.GetContainer(1, containerType.CONTAINER_CAP));
                Assert.True(host.Get<PictureBox>("pictureBoxL1").Visible);
                Assert.Equal(2, ActiveCap(host));
            }
        }

        [Fact]
        public void ALoadSlotRefusesWhileACapIsOnTheSlideAndForACapAtQC()
        {
            using (Host host = new Host())
            {
                // A left press on an empty QC slot creates cap 2 there, and the following load
                // press for cap 2 is refused with the first expected message.
                host.Mouse("pictureBoxO2", "OnMouseDown", MouseButtons.Left, 5, 5);
                host.Click("pictureBoxL2");
                Assert.Equal(containerPosition.POS_QC_LOCATION2, Position(host, 2));

                // Once cap 1 sits on the slide, any load slot is refused, so cap 3 is never
                // created; the two messages are expected in this order.
                PlaceCapOne(host);
                host.Click("pictureBoxL3");
                Assert.Null(host.Api.container.GetContainer(3, containerType.CONTAINER_CAP));
                Assert.Equal(new[] { "This cap is at its QC station and can't go back to its load position.",
                    "A cap is on the slide: the load positions can't be changed now." }, host.Messages);
            }
        }

        [Fact]
        public void AQCSlotTogglesACapButNotTheOneOnTheSlideNorOneAtLoad()
        {
            using (Host host = new Host())
            {
                // A QC slot works as a toggle: the first press creates cap 3 at QC station 3, and
                // a press on its "present" picture removes it.
                host.Mouse("pictureBoxO3", "OnMouseDown", MouseButtons.Left, 5, 5);
                Assert.Equal(containerPosition.POS_QC_LOCATION3, Position(host, 3));
                Assert.True(host.Get<PictureBox>("pictureBoxO3p").Visible);
                host.Mouse("pictureBoxO3p", "OnMouseDown", MouseButtons.Left, 5, 5);
                Assert.Null(host.Api.container.GetContainer(3, containerType.CONTAINER_CAP));

                host.Click("pictureBoxL4");
                PlaceCapOne(host);
                // Both presses are refused with the same text: one for cap 1, which is on the
                // slide, and one for cap 4, which is at load. The assertions below show that
                // neither cap moved.
                host.Mouse("pictureBoxO1", "OnMouseDown", MouseButtons.Left, 5, 5);
                host.Mouse("pictureBoxO4", "OnMouseDown", MouseButtons.Left, 5, 5);
                Assert.Equal(containerPosition.LCM_SLIDE1, Position(host, 1));
                Assert.Equal(containerPosition.POS_LOAD_POSITION4, Position(host, 4));
                Assert.Equal(new[] { "This cap may not be moved.", "This cap may not be moved." }, host.Messages);
            }
        }

        [Fact]
        public void PlaceOffloadAndReplaceMoveTheCapAndThePanelFollows()
        {
            using (Host host = new Host())
            {
                PlaceCapOne(host);
                Assert.Equal(containerPosition.LCM_SLIDE1, Position(host, 1));
                // The load picture for slot 1 is shown again because cap 1 has left its load
                // position.
                Assert.True(host.Get<PictureBox>("pictureBoxL1").Visible);
                int slide, zoom;
                System.Drawing.Rectangle border, video, cap;
                // A non-empty cap rectangle means the overview now has a cap to draw for the
                // slide.
                host.Form.Tools.GetOverviewItems(out slide, out border, out video, out cap, out zoom);
                Assert.False(cap.IsEmpty);

                // menuItem7 offloads the cap from the slide to its own QC station, and that
                // station then shows its "present" picture.
                host.Get<MenuItem>("menuItem7").PerformClick();
                Assert.Equal(containerPosition.POS_QC_LOCATION1, Position(host, 1));
                Assert.True(host.Get<PictureBox>("pictureBoxO1p").Visible);

                // A right press on an occupied QC slot pops contextMenuQC. The replace item
                // menuItemQC2 is visible only because cap 1 is there, and clicking it puts cap 1
                // back on the slide as the active cap.
                host.Mouse("pictureBoxO1p", "OnMouseDown", MouseButtons.Right, 5, 5);
                Assert.True(host.Get<MenuItem>("menuItemQC2").Visible);
                host.Get<MenuItem>("menuItemQC2").PerformClick();
                Assert.Equal(containerPosition.LCM_SLIDE1, Position(host, 1));
                Assert.Equal(1, ActiveCap(host));
                Assert.False(host.Get<PictureBox>("pictureBoxO1p").Visible);
            }
        }

        [Fact]
        public void TheQCMenuViewsTheStationAndOffersReplaceOnlyForAPresentCap()
        {
            using (Host host = new Host())
            {
                // On an empty station the replace item is hidden. The popped menu is captured by
                // the Host watcher, which also closes it.
                host.Mouse("pictureBoxO2", "OnMouseDown", MouseButtons.Right, 5, 5);
                Assert.False(host.Get<MenuItem>("menuItemQC2").Visible);
                Assert.Same(host.Get<ContextMenu>("contextMenuQC"), host.Menus[0]);
                // menuItemQC1 only views the station by moving the stage; no cap is touched.
                host.Get<MenuItem>("menuItemQC1").PerformClick();
                Assert.Equal(new System.Drawing.PointF(5000, 30000), host.Stage());
            }
        }

        [Fact]
        public void ReplaceFailsWithNoCapAtQCAndWhileACapIsOnTheSlide()
        {
            using (Host host = new Host())
            {
                host.Mouse("pictureBoxO2", "OnMouseDown", MouseButtons.Right, 5, 5);
                // The handler is called directly even though its item is hidden. Its message names
                // station 2, the slot last right-pressed, so it does its own check for a present
                // cap.
                host.Get<MenuItem>("menuItemQC2").PerformClick();
                PlaceCapOne(host);
                // With cap 1 on the slide, replace is refused and the active cap stays 1.
                host.Get<MenuItem>("menuItemQC2").PerformClick();
                Assert.Equal(new[] { "There is no cap from a slide at QC station 2.", "A cap is on the slide. Move it to its QC station first." }, host.Messages);
                Assert.Equal(1, ActiveCap(host));
            }
        }

        [Fact]
        public void SlideTypesAreExclusivePerSlide()
        {
            using (Host host = new Host())
            {
                // Slide A's checkboxes write the type of LCM container 1. Ticking FRM replaces MEM
                // and clears its box, and slide B's container keeps SLIDE_TYPE_UNKNOWN.
                host.Click("checkBoxAMEM");
                Assert.Equal(materialType.SLIDE_TYPE_MEM, host.Api.container.GetLCMContainer(1).MaterialType);
                host.Click("checkBoxAFRM");
                Assert.Equal(materialType.SLIDE_TYPE_FRM, host.Api.container.GetLCMContainer(1).MaterialType);
                Assert.False(host.Get<CheckBox>("checkBoxAMEM").Checked);
                Assert.True(host.Get<CheckBox>("checkBoxAFRM").Checked);
                Assert.Equal(materialType.SLIDE_TYPE_UNKNOWN, host.Api.container.GetLCMContainer(2).MaterialType);
            }
        }

        [Fact]
        public void TheCapTypeSetsEveryCapAndTheNewOnes()
        {
            using (Host host = new Host())
            {
                host.Click("pictureBoxL1");
                host.Click("pictureBoxL2");
                // Choosing the high-speed radio button retypes caps 1 and 2, which already exist,
                // and cap 3, which is loaded afterwards also takes the new type.
                host.Click("radioButtonHS");
                host.Click("pictureBoxL3");
                for (int cap = 1; cap <= 3; cap++)
                    Assert.Equal(materialType.SLIDE_TYPE_HIGHSPEED, host.Api.container.GetContainer(cap, containerType.CONTAINER_CAP).MaterialType);
                Assert.False(host.Get<RadioButton>("radioButtonMacro").Checked);
            }
        }

        [Fact]
        public void UpdateControlRebuildsThePanelFromTheContainers()
        {
            using (Host host = new Host())
            {
                // In these tests the third AddCap argument picks the station: true puts the cap at
                // its load slot (cap 2), false at its QC slot (cap 4).
                host.Api.container.AddCap(2, true, true, materialType.SLIDE_TYPE_HIGHSPEED);
                host.Api.container.AddCap(4, true, false, materialType.SLIDE_TYPE_HIGHSPEED);
                host.Api.container.GetLCMContainer(2).MaterialType = materialType.SLIDE_TYPE_FRM;
                // The panel does not follow direct container changes on its own; only after
                // UpdateControl do the pictures, slide B's FRM box and the cap-type radio button
                // match the containers.
                host.Form.Tools.UpdateControl();
                Assert.True(host.Get<PictureBox>("pictureBoxL2p").Visible);
                Assert.True(host.Get<PictureBox>("pictureBoxO4p").Visible);
                Assert.True(host.Get<CheckBox>("checkBoxBFRM").Checked);
                Assert.True(host.Get<RadioButton>("radioButtonHS").Checked);
            }
        }
    }
}
