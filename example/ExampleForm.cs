// The example host: a form that holds the control and hands it the host's API (the stand-in from stubs/).
using System;
using System.Drawing;
using System.Windows.Forms;
using MovementTools;
using P3API;

namespace MovementToolsExample
{
    public class ExampleForm : Form
    {
        public readonly P3api Api = new P3api();
        public readonly UserControlMovementTools1 Tools = new UserControlMovementTools1();
        readonly CheckBox mosaic = new CheckBox { Text = "Mosaic", Location = new Point(8, 228) };

        public ExampleForm()
        {
            Text = "MovementTools example";
            ClientSize = new Size(820, 256);
            mosaic.Click += (s, e) => Api.EnableMosaic(mosaic.Checked);
            Api.Changed += (s, e) =>
            {
                Tools.GetOverviewStagePosition();
                Tools.UpdateControl();
                Tools.UpdateOverview();
                mosaic.Checked = Api.MosaicEnabled();
            };
            Controls.Add(Tools);
            Controls.Add(mosaic);
        }

        /// <summary>The control finds the API through this method.</summary>
        public P3api GetApiInterface(int which)
        {
            return Api;
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new ExampleForm());
        }
    }
}
