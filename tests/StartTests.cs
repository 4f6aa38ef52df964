/*
 * Checks how the movement-tools control sets itself up at load from the API it is given. The
 * Host's setup callback changes the stage insert and containers before the form is shown. The
 * assertions then read private fields and child controls through reflection to see which slide
 * buttons, type checkboxes, cap groups and menu items are enabled, visible or already showing
 * caps.
 */
using System.Drawing;
using System.Windows.Forms;
using CommonTypesParms;
using Xunit;

namespace MovementTools.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadTakesTheApiAndSetsThePanelUpFromTheStageInsert()
        {
            using (Host host = new Host(api =>
            {
                // Before load, slide B is marked absent and slide C gets container type 2. Cap
                // positions are set to 0, and the insert tag is renamed.
                api.container.Insert.Container2 = 0;
                api.container.GetLCMContainer(3).ContainerType = 2;
                api.container.Insert.CapPositions = 0;
                api.container.Insert.ContainerTag = "Inserts";
            }))
            {
                // The control keeps the very API instance the form holds, not a copy.
                Assert.Same(host.Api, host.Get<object>("api"));
                Assert.Equal(-0.32f, host.Get<float>("pixelmicron2x"));
                Assert.Equal("Inserts", host.Get<Label>("label4").Text);

                Assert.True(host.Get<Button>("buttonSlide1").Enabled);
                Assert.True(host.Get<CheckBox>("checkBoxAMEM").Enabled);
                // An absent slide's button is disabled and shows the image of pictureSlideAbsent,
                // and its type checkboxes are disabled.
                Assert.False(host.Get<Button>("buttonSlide2").Enabled);
                Assert.Same(host.Get<PictureBox>("pictureSlideAbsent").Image, host.Get<Button>("buttonSlide2").Image);
                Assert.False(host.Get<CheckBox>("checkBoxBMEM").Enabled);
                Assert.True(host.Get<Button>("buttonSlide3").Enabled);
                // Slide C stays selectable, but with container type 2 neither of its type
                // checkboxes is enabled.
                Assert.False(host.Get<CheckBox>("checkBoxCMEM").Enabled || host.Get<CheckBox>("checkBoxCFRM").Enabled);

                // With no cap positions the load and offload groups are hidden and the place-cap
                // item is disabled.
                Assert.False(host.Get<GroupBox>("groupBoxLoad").Visible || host.Get<GroupBox>("groupBoxOffload").Visible);
                Assert.False(host.Get<MenuItem>("menuItem6").Enabled);
            }
        }

        [Fact]
        public void CapsAlreadyAtALoadOrQCStationShowAsPresentAndStayToggleable()
        {
            using (Host host = new Host(api =>
            {
                api.container.AddCap(1, true, true, materialType.SLIDE_TYPE_MACRO);
                api.container.AddCap(2, true, false, materialType.SLIDE_TYPE_MACRO);
            }))
            {
                // Caps created before load show their "present" pictures in place of the empty
                // ones.
                Assert.True(host.Get<PictureBox>("pictureBoxL1p").Visible && host.Get<PictureBox>("pictureBoxO2p").Visible);
                Assert.False(host.Get<PictureBox>("pictureBoxL1").Visible || host.Get<PictureBox>("pictureBoxO2").Visible);

                // Such a cap can still be removed with one press, after which the empty load
                // picture returns.
                host.Click("pictureBoxL1p");
                Assert.True(host.Get<PictureBox>("pictureBoxL1").Visible);
            }
        }
    }
}
