/*
 * Provides a Windows Forms control that shows an overview image of one of three slides, draws the
 * stage position, video field, cap and drawing items over it, and drives the stage through an API
 * object obtained from the parent form. Load fetches that API by reflection and reads slide, video
 * and scale data, and nearly every later handler depends on it. Selecting a slide sets
 * activeSlideIndex, restores that slide's zoom and position, and invalidates the picture box. Its
 * Paint handler then recomputes the microns-per-pixel scale, reloads the image and draws the
 * overlays. Clicks on the overview move the stage, or in mosaic mode drag out an area for a tiled
 * image, while the small images at the sides show and toggle caps at load and QC positions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using P3API;
using System.IO;
using System.Xml.Serialization;

using CommonTypesParms;


namespace MovementTools
{
    /// <summary>	
    /// Summary description for UserControlMovementTools1.
    /// </summary>
    public partial class UserControlMovementTools1 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Designer-created controls. Each load and QC position has two picture boxes at the same
        /// location, a plain one and one with the p suffix, and the cap code switches between the
        /// pair to mark whether a cap is there.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panelRoadmap1;
        private System.Windows.Forms.PictureBox pictureBoxRoadmap1;
        private System.Windows.Forms.Button buttonSlide1;
        private System.Windows.Forms.Button buttonSlide2;
        private System.Windows.Forms.Button buttonSlide3;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Data.DataView dataView1;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.MenuItem menuItemTakeTile;
        private System.Windows.Forms.MenuItem menuItemCancelTile;
        private System.Windows.Forms.PictureBox pictureBoxL1;
        private System.Windows.Forms.PictureBox pictureBoxL2;
        private System.Windows.Forms.PictureBox pictureBoxL3;
        private System.Windows.Forms.PictureBox pictureBoxL4;
        private P3API.P3CheckBox checkBoxAMEM;
        private P3API.P3CheckBox checkBoxAFRM;
        private System.Windows.Forms.CheckBox checkBoxBFRM;
        private System.Windows.Forms.CheckBox checkBoxBMEM;
        private System.Windows.Forms.CheckBox checkBoxCFRM;
        private System.Windows.Forms.CheckBox checkBoxCMEM;
        private System.Windows.Forms.PictureBox pictureBoxO1;
        private System.Windows.Forms.PictureBox pictureBoxO2;
        private System.Windows.Forms.PictureBox pictureBoxO3;
        private System.Windows.Forms.PictureBox pictureBoxO4;
        private System.Windows.Forms.GroupBox groupBoxSlides;
        private System.Windows.Forms.GroupBox groupBoxLoad;
        private System.Windows.Forms.GroupBox groupBoxOffload;
        private System.Windows.Forms.ContextMenu contextMenuQC;
        private System.Windows.Forms.MenuItem menuItemQC1;
        private System.Windows.Forms.MenuItem menuItemQC2;
        private System.Windows.Forms.ContextMenu contextMenuNotUsed;
        private System.Windows.Forms.ContextMenu contextMenuGeneral;
        private System.Windows.Forms.ContextMenu contextMenuTiledImage;
        private System.Windows.Forms.MenuItem menuItemRemSet;
        private System.Windows.Forms.MenuItem menuItemOview;
        private System.Windows.Forms.RadioButton radioButtonMacro;
        private System.Windows.Forms.RadioButton radioButtonHS;
        private System.Windows.Forms.PictureBox pictureSlideAbsent;
        private System.Windows.Forms.PictureBox pictureBoxO4p;
        private System.Windows.Forms.PictureBox pictureBoxO3p;
        private System.Windows.Forms.PictureBox pictureBoxO2p;
        private System.Windows.Forms.PictureBox pictureBoxO1p;
        private System.Windows.Forms.PictureBox pictureBoxL4p;
        private System.Windows.Forms.PictureBox pictureBoxL3p;
        private System.Windows.Forms.PictureBox pictureBoxL2p;
        private System.Windows.Forms.PictureBox pictureBoxL1p;
        private IContainer components;

        /// <summary>
        /// Assigned to this.Cursor by the mouse-move handlers of the panel, slide buttons, label,
        /// load images and overview.
        /// </summary>
        Cursor thisControlsCursor;

        //	Slides and position
        private int activeSlideIndex;      //	-1 - no slide; 0 - slide 1; 1 - slide 2; 2 - slide 3
        private int activeCapIndex;        //	99 or -1 - no cap; 0 - cap 1; 1 - cap 2; ...
        private int currentXPos;
        private int currentYPos;
        /// <summary>
        /// Last marker position in overview pixels for each slide. ChangeToSlide treats exactly
        /// (0,0) as a slide not yet visited and then centres both the stage and the marker.
        /// </summary>
        private System.Drawing.Point slide1StagePosition;
        private System.Drawing.Point slide2StagePosition;
        private System.Drawing.Point slide3StagePosition;

        //	Calculations for dialogs
        int pictureBox1Width;
        /// <summary>
        /// Together with pictureBox1Width above, this is the unzoomed overview size in pixels,
        /// taken from the stage insert info in Load when an API exists. The displayed picture box
        /// is this size times zoom.
        /// </summary>
        int pictureBox1Height;
        /// <summary>
        /// Microns per overview pixel along x. CalculateXYScales rounds it so that one video field
        /// spans a whole number of pixels, and every pixel/micron conversion here passes it to the
        /// API.
        /// </summary>
        float ovMicronPerPixel = 0F;
        /// <summary>
        /// Microns per overview pixel along y, derived the same way from the video height.
        /// </summary>
        float ovMicronPerPixely=0F;
        /// <summary>
        /// Field centre in slide microns, from ScalePointsFromStageToOverview or, in simulation,
        /// from the last click or slide change. GetOVideoBoxSize centres the video boxes on it.
        /// </summary>
        float currentXmicron;
        float currentYmicron;
        /// <summary>
        /// Per-slide micron position indexed [slide index, 0 for x / 1 for y].
        /// GetOverviewStagePosition writes it, and ChangeToSlide uses it to return to a slide.
        /// </summary>
        float[,] slideMicronPosition;
        /// <summary>
        /// Per-slide zoom, so switching slides restores the zoom last chosen for that slide.
        /// </summary>
        float[] slideZoom;
        float[,] slideScrollXY;
        /// <summary>
        /// Coefficient read from the stage settings XML in Load, or 1 when the file is missing or
        /// unreadable. The video field is computed as minus the video size divided by it.
        /// </summary>
        float pixelmicron2x;

        //	Objects
        int radius;
        /// <summary>
        /// Set by CheckCaps when any cap sits at any of the three slide positions, not only the
        /// active slide. It blocks load-position clicks and cap replacement, and it gates the cap
        /// circle in Paint.
        /// </summary>
        bool drawCapOnactiveSlide;
        /// <summary>
        /// Turned on once a slide has been selected or clicked. From then on Paint draws a red
        /// cross at currentXPos, currentYPos.
        /// </summary>
        bool drawStagePositionMarker;
        
        // Image
        float zoom;
        int originalwidth, originalheight;
        int originalleft, originaltop;
        String slidefilename;       //file name of overview image
        String slideovfilename;     //override file name of overview image from cap load position, takes precedent
        /// <summary>
        /// Slide size in microns from GetSlideInfo. The width pairs with the left/right offsets and
        /// the height with the top/bottom offsets when the usable area is computed.
        /// </summary>
        float slideWidth;
        float slideHeight;
        /// <summary>
        /// Camera frame size in pixels from GetVideoDimensions, used to size the video boxes and
        /// tiles.
        /// </summary>
        int videoWidth, videoHeight;
        /// <summary>
        /// When true, the next Paint recomputes the scale and reloads the overview file, then
        /// clears the flag.
        /// </summary>
        bool redrawOverview;

        /// <summary>
        /// Obtained from the parent form in Load. Most methods use it without a null check.
        /// </summary>
        protected P3api api;
        //API offsets
        float widthTop = 0;
        float widthBottom = 0;
        float heightLeft = 0;
        float heightRight = 0;

        //tiled image support
        bool selectionInProcess;
        Point selectionStartPoint;
        Point selectionLastPoint;

        /// <summary>
        /// Draws the drawing items on the overview. It is created in Load with its graphics centre
        /// at 0,0.
        /// </summary>
        DrawingItemGraphics.DIGraphics dig = null;

        /// <summary>
        /// Letter for each slide index, used in messages and in the slide information title.
        /// </summary>
        char[] SlideNames = { 'A', 'B', 'C' };

        //compound overview info
        Rectangle SlideBorderRect;
        Rectangle VidOverviewRect;
        Rectangle CapOverviewRect;
        RectangleF CapStagePosRect;


        // an array of flags indicating if cap exists on qc station
        bool[] CapAtQC = new bool[4] { false, false, false, false };
        // an array of flags indicating if cap exists on load station
        bool[] CapAtLoad = new bool[4] { false, false, false, false };
        /// <summary>
        /// Where the general context menu was last opened, so Remember Settings can reopen it at
        /// the same spot.
        /// </summary>
        private Point _contextMenuPosition;
        /// <summary>
        /// QC position (1 to 4) of the last right-click on a QC image, read by the QC menu
        /// handlers.
        /// </summary>
        private int _selectedQCId;
        /// <summary>
        /// Material type given to caps added from the load and QC images. It is set by the Micro/HS
        /// radio buttons and by GetCapType.
        /// </summary>
        private materialType CurrentCapType;

        /// <summary>
        /// Starts with no slide selected, every slide at zoom 1 and no stored micron positions.
        /// API-dependent setup waits for Load, because the parent form is needed to get the API.
        /// </summary>
        public UserControlMovementTools1()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            this.BackColor = System.Drawing.SystemColors.Control;
            activeSlideIndex = -1;
            slideMicronPosition = new float[3, 2];
            slideZoom = new float[] { 1, 1, 1 };
            slideScrollXY = new float[3, 2];
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The designer container is disposed here; the tooltip was created with it, so it
                // is released too.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UserControlMovementTools1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxOffload = new System.Windows.Forms.GroupBox();
            this.pictureBoxO4p = new System.Windows.Forms.PictureBox();
            this.pictureBoxO3p = new System.Windows.Forms.PictureBox();
            this.pictureBoxO2p = new System.Windows.Forms.PictureBox();
            this.pictureBoxO1p = new System.Windows.Forms.PictureBox();
            this.pictureBoxO4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxO3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxO2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxO1 = new System.Windows.Forms.PictureBox();
            this.panelRoadmap1 = new System.Windows.Forms.Panel();
            this.pictureBoxRoadmap1 = new System.Windows.Forms.PictureBox();
            this.groupBoxSlides = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonSlide3 = new System.Windows.Forms.Button();
            this.buttonSlide2 = new System.Windows.Forms.Button();
            this.buttonSlide1 = new System.Windows.Forms.Button();
            this.checkBoxCFRM = new System.Windows.Forms.CheckBox();
            this.checkBoxCMEM = new System.Windows.Forms.CheckBox();
            this.checkBoxBFRM = new System.Windows.Forms.CheckBox();
            this.checkBoxBMEM = new System.Windows.Forms.CheckBox();
            this.checkBoxAFRM = new P3API.P3CheckBox();
            this.checkBoxAMEM = new P3API.P3CheckBox();
            this.groupBoxLoad = new System.Windows.Forms.GroupBox();
            this.pictureBoxL4p = new System.Windows.Forms.PictureBox();
            this.pictureBoxL3p = new System.Windows.Forms.PictureBox();
            this.pictureBoxL2p = new System.Windows.Forms.PictureBox();
            this.pictureBoxL1p = new System.Windows.Forms.PictureBox();
            this.radioButtonMacro = new System.Windows.Forms.RadioButton();
            this.radioButtonHS = new System.Windows.Forms.RadioButton();
            this.pictureBoxL4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxL3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxL2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxL1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuNotUsed = new System.Windows.Forms.ContextMenu();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuGeneral = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemOview = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItemRemSet = new System.Windows.Forms.MenuItem();
            this.dataView1 = new System.Data.DataView();
            this.contextMenuTiledImage = new System.Windows.Forms.ContextMenu();
            this.menuItemTakeTile = new System.Windows.Forms.MenuItem();
            this.menuItemCancelTile = new System.Windows.Forms.MenuItem();
            this.contextMenuQC = new System.Windows.Forms.ContextMenu();
            this.menuItemQC1 = new System.Windows.Forms.MenuItem();
            this.menuItemQC2 = new System.Windows.Forms.MenuItem();
            this.pictureSlideAbsent = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.groupBoxOffload.SuspendLayout();
            this.panelRoadmap1.SuspendLayout();
            this.groupBoxSlides.SuspendLayout();
            this.groupBoxLoad.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.groupBoxOffload);
            this.panel1.Controls.Add(this.panelRoadmap1);
            this.panel1.Controls.Add(this.groupBoxSlides);
            this.panel1.Controls.Add(this.groupBoxLoad);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(746, 184);
            this.panel1.TabIndex = 8;
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // groupBoxOffload
            // 
            this.groupBoxOffload.Controls.Add(this.pictureBoxO4p);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO3p);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO2p);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO1p);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO4);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO3);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO2);
            this.groupBoxOffload.Controls.Add(this.pictureBoxO1);
            this.groupBoxOffload.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxOffload.Location = new System.Drawing.Point(677, 39);
            this.groupBoxOffload.Name = "groupBoxOffload";
            this.groupBoxOffload.Size = new System.Drawing.Size(53, 133);
            this.groupBoxOffload.TabIndex = 65;
            this.groupBoxOffload.TabStop = false;
            // 
            // pictureBoxO4p
            // 
            this.pictureBoxO4p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO4p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO4p.Image")));
            this.pictureBoxO4p.Location = new System.Drawing.Point(17, 105);
            this.pictureBoxO4p.Name = "pictureBoxO4p";
            this.pictureBoxO4p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO4p.TabIndex = 73;
            this.pictureBoxO4p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO4p, "Cap 4 QC station");
            this.pictureBoxO4p.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO4p_MouseDown);
            // 
            // pictureBoxO3p
            // 
            this.pictureBoxO3p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO3p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO3p.Image")));
            this.pictureBoxO3p.Location = new System.Drawing.Point(17, 77);
            this.pictureBoxO3p.Name = "pictureBoxO3p";
            this.pictureBoxO3p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO3p.TabIndex = 72;
            this.pictureBoxO3p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO3p, "Cap 3 QC station");
            this.pictureBoxO3p.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO3p_MouseDown);
            // 
            // pictureBoxO2p
            // 
            this.pictureBoxO2p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO2p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO2p.Image")));
            this.pictureBoxO2p.Location = new System.Drawing.Point(17, 49);
            this.pictureBoxO2p.Name = "pictureBoxO2p";
            this.pictureBoxO2p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO2p.TabIndex = 71;
            this.pictureBoxO2p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO2p, "Cap 2 QC station");
            this.pictureBoxO2p.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO2p_MouseDown);
            // 
            // pictureBoxO1p
            // 
            this.pictureBoxO1p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO1p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO1p.Image")));
            this.pictureBoxO1p.Location = new System.Drawing.Point(17, 21);
            this.pictureBoxO1p.Name = "pictureBoxO1p";
            this.pictureBoxO1p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO1p.TabIndex = 70;
            this.pictureBoxO1p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO1p, "Cap 1 QC station");
            this.pictureBoxO1p.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO1p_MouseDown);
            // 
            // pictureBoxO4
            // 
            this.pictureBoxO4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO4.Image")));
            this.pictureBoxO4.Location = new System.Drawing.Point(17, 105);
            this.pictureBoxO4.Name = "pictureBoxO4";
            this.pictureBoxO4.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO4.TabIndex = 69;
            this.pictureBoxO4.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO4, "Cap 4 QC station");
            this.pictureBoxO4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO4_MouseDown);
            // 
            // pictureBoxO3
            // 
            this.pictureBoxO3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO3.Image")));
            this.pictureBoxO3.Location = new System.Drawing.Point(17, 77);
            this.pictureBoxO3.Name = "pictureBoxO3";
            this.pictureBoxO3.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO3.TabIndex = 68;
            this.pictureBoxO3.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO3, "Cap 3 QC station");
            this.pictureBoxO3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO3_MouseDown);
            // 
            // pictureBoxO2
            // 
            this.pictureBoxO2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO2.Image")));
            this.pictureBoxO2.Location = new System.Drawing.Point(17, 49);
            this.pictureBoxO2.Name = "pictureBoxO2";
            this.pictureBoxO2.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO2.TabIndex = 67;
            this.pictureBoxO2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO2, "Cap 2 QC station");
            this.pictureBoxO2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO2_MouseDown);
            // 
            // pictureBoxO1
            // 
            this.pictureBoxO1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxO1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxO1.Image")));
            this.pictureBoxO1.Location = new System.Drawing.Point(17, 21);
            this.pictureBoxO1.Name = "pictureBoxO1";
            this.pictureBoxO1.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxO1.TabIndex = 66;
            this.pictureBoxO1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxO1, "Cap 1 QC station");
            this.pictureBoxO1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxO1_MouseDown);
            // 
            // panelRoadmap1
            // 
            this.panelRoadmap1.AutoScroll = true;
            this.panelRoadmap1.Controls.Add(this.pictureBoxRoadmap1);
            this.panelRoadmap1.Location = new System.Drawing.Point(181, 7);
            this.panelRoadmap1.Name = "panelRoadmap1";
            this.panelRoadmap1.Size = new System.Drawing.Size(485, 165);
            this.panelRoadmap1.TabIndex = 47;
            // 
            // pictureBoxRoadmap1
            // 
            this.pictureBoxRoadmap1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pictureBoxRoadmap1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBoxRoadmap1.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxRoadmap1.Name = "pictureBoxRoadmap1";
            this.pictureBoxRoadmap1.Size = new System.Drawing.Size(480, 160);
            this.pictureBoxRoadmap1.TabIndex = 13;
            this.pictureBoxRoadmap1.TabStop = false;
            this.pictureBoxRoadmap1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxRoadmap1_Paint);
            this.pictureBoxRoadmap1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRoadmap1_MouseUp);
            this.pictureBoxRoadmap1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRoadmap1_MouseMove);
            this.pictureBoxRoadmap1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRoadmap1_MouseDown);
            // 
            // groupBoxSlides
            // 
            this.groupBoxSlides.Controls.Add(this.label4);
            this.groupBoxSlides.Controls.Add(this.buttonSlide3);
            this.groupBoxSlides.Controls.Add(this.buttonSlide2);
            this.groupBoxSlides.Controls.Add(this.buttonSlide1);
            this.groupBoxSlides.Controls.Add(this.checkBoxCFRM);
            this.groupBoxSlides.Controls.Add(this.checkBoxCMEM);
            this.groupBoxSlides.Controls.Add(this.checkBoxBFRM);
            this.groupBoxSlides.Controls.Add(this.checkBoxBMEM);
            this.groupBoxSlides.Controls.Add(this.checkBoxAFRM);
            this.groupBoxSlides.Controls.Add(this.checkBoxAMEM);
            this.groupBoxSlides.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSlides.Location = new System.Drawing.Point(83, 4);
            this.groupBoxSlides.Name = "groupBoxSlides";
            this.groupBoxSlides.Size = new System.Drawing.Size(88, 168);
            this.groupBoxSlides.TabIndex = 59;
            this.groupBoxSlides.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(8, 7);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(36, 16);
            this.label4.TabIndex = 62;
            this.label4.Text = "Slides";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonSlide3
            // 
            this.buttonSlide3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonSlide3.Location = new System.Drawing.Point(8, 117);
            this.buttonSlide3.Name = "buttonSlide3";
            this.buttonSlide3.Size = new System.Drawing.Size(32, 40);
            this.buttonSlide3.TabIndex = 16;
            this.buttonSlide3.Text = "C";
            this.toolTip1.SetToolTip(this.buttonSlide3, "Slide C");
            this.buttonSlide3.Click += new System.EventHandler(this.buttonSlide3_Click);
            this.buttonSlide3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSlide_MouseMove);
            // 
            // buttonSlide2
            // 
            this.buttonSlide2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonSlide2.Location = new System.Drawing.Point(8, 72);
            this.buttonSlide2.Name = "buttonSlide2";
            this.buttonSlide2.Size = new System.Drawing.Size(32, 40);
            this.buttonSlide2.TabIndex = 15;
            this.buttonSlide2.Text = "B";
            this.toolTip1.SetToolTip(this.buttonSlide2, "Slide B");
            this.buttonSlide2.Click += new System.EventHandler(this.buttonSlide2_Click);
            this.buttonSlide2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSlide_MouseMove);
            // 
            // buttonSlide1
            // 
            this.buttonSlide1.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSlide1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonSlide1.Location = new System.Drawing.Point(8, 27);
            this.buttonSlide1.Name = "buttonSlide1";
            this.buttonSlide1.Size = new System.Drawing.Size(32, 40);
            this.buttonSlide1.TabIndex = 14;
            this.buttonSlide1.Text = "A";
            this.toolTip1.SetToolTip(this.buttonSlide1, "Slide A");
            this.buttonSlide1.Click += new System.EventHandler(this.buttonSlide1_Click);
            this.buttonSlide1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSlide_MouseMove);
            // 
            // checkBoxCFRM
            // 
            this.checkBoxCFRM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxCFRM.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.checkBoxCFRM.Location = new System.Drawing.Point(42, 134);
            this.checkBoxCFRM.Name = "checkBoxCFRM";
            this.checkBoxCFRM.Size = new System.Drawing.Size(41, 18);
            this.checkBoxCFRM.TabIndex = 53;
            this.checkBoxCFRM.Text = "FRM";
            this.toolTip1.SetToolTip(this.checkBoxCFRM, "Framed-membrane slide type");
            this.checkBoxCFRM.Click += new System.EventHandler(this.checkBoxCFRM_Click);
            // 
            // checkBoxCMEM
            // 
            this.checkBoxCMEM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxCMEM.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.checkBoxCMEM.Location = new System.Drawing.Point(42, 119);
            this.checkBoxCMEM.Name = "checkBoxCMEM";
            this.checkBoxCMEM.Size = new System.Drawing.Size(41, 18);
            this.checkBoxCMEM.TabIndex = 52;
            this.checkBoxCMEM.Text = "MEM";
            this.toolTip1.SetToolTip(this.checkBoxCMEM, "Membrane-on-glass slide type");
            this.checkBoxCMEM.Click += new System.EventHandler(this.checkBoxCMEM_Click);
            // 
            // checkBoxBFRM
            // 
            this.checkBoxBFRM.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxBFRM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxBFRM.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.checkBoxBFRM.Location = new System.Drawing.Point(42, 89);
            this.checkBoxBFRM.Name = "checkBoxBFRM";
            this.checkBoxBFRM.Size = new System.Drawing.Size(41, 18);
            this.checkBoxBFRM.TabIndex = 51;
            this.checkBoxBFRM.Text = "FRM";
            this.toolTip1.SetToolTip(this.checkBoxBFRM, "Framed-membrane slide type");
            this.checkBoxBFRM.Click += new System.EventHandler(this.checkBoxBFRM_Click);
            // 
            // checkBoxBMEM
            // 
            this.checkBoxBMEM.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxBMEM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxBMEM.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.checkBoxBMEM.Location = new System.Drawing.Point(42, 74);
            this.checkBoxBMEM.Name = "checkBoxBMEM";
            this.checkBoxBMEM.Size = new System.Drawing.Size(41, 18);
            this.checkBoxBMEM.TabIndex = 50;
            this.checkBoxBMEM.Text = "MEM";
            this.toolTip1.SetToolTip(this.checkBoxBMEM, "Membrane-on-glass slide type");
            this.checkBoxBMEM.Click += new System.EventHandler(this.checkBoxBMEM_Click);
            // 
            // checkBoxAFRM
            // 
            this.checkBoxAFRM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(191)))), ((int)(((byte)(193)))));
            this.checkBoxAFRM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxAFRM.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.checkBoxAFRM.Location = new System.Drawing.Point(42, 44);
            this.checkBoxAFRM.Name = "checkBoxAFRM";
            this.checkBoxAFRM.Size = new System.Drawing.Size(41, 18);
            this.checkBoxAFRM.TabIndex = 49;
            this.checkBoxAFRM.Text = "FRM";
            this.toolTip1.SetToolTip(this.checkBoxAFRM, "Framed-membrane slide type");
            this.checkBoxAFRM.Click += new System.EventHandler(this.checkBoxAFRM_Click);
            // 
            // checkBoxAMEM
            // 
            this.checkBoxAMEM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(191)))), ((int)(((byte)(193)))));
            this.checkBoxAMEM.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxAMEM.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.checkBoxAMEM.Location = new System.Drawing.Point(42, 29);
            this.checkBoxAMEM.Name = "checkBoxAMEM";
            this.checkBoxAMEM.Size = new System.Drawing.Size(41, 18);
            this.checkBoxAMEM.TabIndex = 48;
            this.checkBoxAMEM.Text = "MEM";
            this.toolTip1.SetToolTip(this.checkBoxAMEM, "Membrane-on-glass slide type");
            this.checkBoxAMEM.Click += new System.EventHandler(this.checkBoxAMEM_Click);
            // 
            // groupBoxLoad
            // 
            this.groupBoxLoad.Controls.Add(this.pictureBoxL4p);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL3p);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL2p);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL1p);
            this.groupBoxLoad.Controls.Add(this.radioButtonMacro);
            this.groupBoxLoad.Controls.Add(this.radioButtonHS);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL4);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL3);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL2);
            this.groupBoxLoad.Controls.Add(this.pictureBoxL1);
            this.groupBoxLoad.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxLoad.Location = new System.Drawing.Point(15, 25);
            this.groupBoxLoad.Name = "groupBoxLoad";
            this.groupBoxLoad.Size = new System.Drawing.Size(67, 147);
            this.groupBoxLoad.TabIndex = 60;
            this.groupBoxLoad.TabStop = false;
            // 
            // pictureBoxL4p
            // 
            this.pictureBoxL4p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL4p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL4p.Image")));
            this.pictureBoxL4p.Location = new System.Drawing.Point(24, 119);
            this.pictureBoxL4p.Name = "pictureBoxL4p";
            this.pictureBoxL4p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL4p.TabIndex = 67;
            this.pictureBoxL4p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL4p, "Cap 4 load position");
            this.pictureBoxL4p.Click += new System.EventHandler(this.pictureBoxL4_Click);
            this.pictureBoxL4p.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // pictureBoxL3p
            // 
            this.pictureBoxL3p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL3p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL3p.Image")));
            this.pictureBoxL3p.Location = new System.Drawing.Point(24, 94);
            this.pictureBoxL3p.Name = "pictureBoxL3p";
            this.pictureBoxL3p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL3p.TabIndex = 66;
            this.pictureBoxL3p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL3p, "Cap 3 load position");
            this.pictureBoxL3p.Click += new System.EventHandler(this.pictureBoxL3_Click);
            this.pictureBoxL3p.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // pictureBoxL2p
            // 
            this.pictureBoxL2p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL2p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL2p.Image")));
            this.pictureBoxL2p.Location = new System.Drawing.Point(24, 69);
            this.pictureBoxL2p.Name = "pictureBoxL2p";
            this.pictureBoxL2p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL2p.TabIndex = 65;
            this.pictureBoxL2p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL2p, "Cap 2 load position");
            this.pictureBoxL2p.Click += new System.EventHandler(this.pictureBoxL2_Click);
            this.pictureBoxL2p.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // pictureBoxL1p
            // 
            this.pictureBoxL1p.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL1p.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL1p.Image")));
            this.pictureBoxL1p.Location = new System.Drawing.Point(24, 44);
            this.pictureBoxL1p.Name = "pictureBoxL1p";
            this.pictureBoxL1p.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL1p.TabIndex = 64;
            this.pictureBoxL1p.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL1p, "Cap 1 load position");
            this.pictureBoxL1p.Click += new System.EventHandler(this.pictureBoxL1_Click);
            this.pictureBoxL1p.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // radioButtonMacro
            // 
            this.radioButtonMacro.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.radioButtonMacro.Checked = true;
            this.radioButtonMacro.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonMacro.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.radioButtonMacro.Location = new System.Drawing.Point(12, 24);
            this.radioButtonMacro.Name = "radioButtonMacro";
            this.radioButtonMacro.Size = new System.Drawing.Size(46, 20);
            this.radioButtonMacro.TabIndex = 63;
            this.radioButtonMacro.TabStop = true;
            this.radioButtonMacro.Text = "Micro";
            this.radioButtonMacro.Click += new System.EventHandler(this.radioButtonMacro_Click);
            // 
            // radioButtonHS
            // 
            this.radioButtonHS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.radioButtonHS.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.radioButtonHS.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.radioButtonHS.Location = new System.Drawing.Point(12, 4);
            this.radioButtonHS.Name = "radioButtonHS";
            this.radioButtonHS.Size = new System.Drawing.Size(46, 20);
            this.radioButtonHS.TabIndex = 62;
            this.radioButtonHS.Text = "HS";
            this.radioButtonHS.Click += new System.EventHandler(this.radioButtonHS_Click);
            // 
            // pictureBoxL4
            // 
            this.pictureBoxL4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL4.Image")));
            this.pictureBoxL4.Location = new System.Drawing.Point(24, 119);
            this.pictureBoxL4.Name = "pictureBoxL4";
            this.pictureBoxL4.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL4.TabIndex = 46;
            this.pictureBoxL4.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL4, "Cap 4 load position");
            this.pictureBoxL4.Click += new System.EventHandler(this.pictureBoxL4_Click);
            this.pictureBoxL4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // pictureBoxL3
            // 
            this.pictureBoxL3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL3.Image")));
            this.pictureBoxL3.Location = new System.Drawing.Point(24, 94);
            this.pictureBoxL3.Name = "pictureBoxL3";
            this.pictureBoxL3.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL3.TabIndex = 45;
            this.pictureBoxL3.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL3, "Cap 3 load position");
            this.pictureBoxL3.Click += new System.EventHandler(this.pictureBoxL3_Click);
            this.pictureBoxL3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // pictureBoxL2
            // 
            this.pictureBoxL2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL2.Image")));
            this.pictureBoxL2.Location = new System.Drawing.Point(24, 69);
            this.pictureBoxL2.Name = "pictureBoxL2";
            this.pictureBoxL2.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL2.TabIndex = 44;
            this.pictureBoxL2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL2, "Cap 2 load position");
            this.pictureBoxL2.Click += new System.EventHandler(this.pictureBoxL2_Click);
            this.pictureBoxL2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // pictureBoxL1
            // 
            this.pictureBoxL1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureBoxL1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxL1.Image")));
            this.pictureBoxL1.Location = new System.Drawing.Point(24, 44);
            this.pictureBoxL1.Name = "pictureBoxL1";
            this.pictureBoxL1.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxL1.TabIndex = 43;
            this.pictureBoxL1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxL1, "Cap 1 load position");
            this.pictureBoxL1.Click += new System.EventHandler(this.pictureBoxL1_Click);
            this.pictureBoxL1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxL_MouseMove);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label6.Location = new System.Drawing.Point(677, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(52, 16);
            this.label6.TabIndex = 64;
            this.label6.Text = "QC Caps";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(17, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 16);
            this.label1.TabIndex = 28;
            this.label1.Text = "Load Caps";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label_MouseMove);
            // 
            // contextMenuNotUsed
            // 
            this.contextMenuNotUsed.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem8});
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 0;
            this.menuItem8.Text = "Setup Options";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // contextMenuGeneral
            // 
            this.contextMenuGeneral.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItemOview,
            this.menuItem6,
            this.menuItem7,
            this.menuItemRemSet});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem3,
            this.menuItem4});
            this.menuItem1.Text = "Zoom";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 0;
            this.menuItem2.Text = "1X";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "2X";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "4X";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItemOview
            // 
            this.menuItemOview.Index = 1;
            this.menuItemOview.Text = "Reacquire Overview Image";
            this.menuItemOview.Click += new System.EventHandler(this.menuItemOview_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "Place Cap at Region Center";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 3;
            this.menuItem7.Text = "Move Cap to QC Station";
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItemRemSet
            // 
            this.menuItemRemSet.Index = 4;
            this.menuItemRemSet.Text = "Remember Settings";
            this.menuItemRemSet.Click += new System.EventHandler(this.menuItemRemSet_Click);
            // 
            // contextMenuTiledImage
            // 
            this.contextMenuTiledImage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTakeTile,
            this.menuItemCancelTile});
            // 
            // menuItemTakeTile
            // 
            this.menuItemTakeTile.Index = 0;
            this.menuItemTakeTile.Text = "Take Tiled Image of Selected Area";
            this.menuItemTakeTile.Click += new System.EventHandler(this.menuItemTakeTile_Click);
            // 
            // menuItemCancelTile
            // 
            this.menuItemCancelTile.Index = 1;
            this.menuItemCancelTile.Text = "Cancel";
            this.menuItemCancelTile.Click += new System.EventHandler(this.menuItemCancelTile_Click);
            // 
            // contextMenuQC
            // 
            this.contextMenuQC.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemQC1,
            this.menuItemQC2});
            // 
            // menuItemQC1
            // 
            this.menuItemQC1.Index = 0;
            this.menuItemQC1.Text = "View Cap at QC Station";
            this.menuItemQC1.Click += new System.EventHandler(this.menuItemQC1_Click);
            // 
            // menuItemQC2
            // 
            this.menuItemQC2.Index = 1;
            this.menuItemQC2.Text = "Replace Cap On Slide";
            this.menuItemQC2.Click += new System.EventHandler(this.menuItemQC2_Click);
            // 
            // pictureSlideAbsent
            // 
            this.pictureSlideAbsent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(190)))), ((int)(((byte)(191)))));
            this.pictureSlideAbsent.Image = ((System.Drawing.Image)(resources.GetObject("pictureSlideAbsent.Image")));
            this.pictureSlideAbsent.Location = new System.Drawing.Point(512, 192);
            this.pictureSlideAbsent.Name = "pictureSlideAbsent";
            this.pictureSlideAbsent.Size = new System.Drawing.Size(29, 29);
            this.pictureSlideAbsent.TabIndex = 72;
            this.pictureSlideAbsent.TabStop = false;
            this.pictureSlideAbsent.Visible = false;
            // 
            // UserControlMovementTools1
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pictureSlideAbsent);
            this.Controls.Add(this.panel1);
            this.Name = "UserControlMovementTools1";
            this.Size = new System.Drawing.Size(816, 224);
            this.Load += new System.EventHandler(this.UserControlMovementTools1_Load);
            this.panel1.ResumeLayout(false);
            this.groupBoxOffload.ResumeLayout(false);
            this.panelRoadmap1.ResumeLayout(false);
            this.groupBoxSlides.ResumeLayout(false);
            this.groupBoxLoad.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

#region Internal functions
        // create a filename for holding the slide overview image
        protected String GetOverviewFilename()
        {
            // Builds the acquired-overview file name from the 1-based slide number. For example,
            // activeSlideIndex 1 gives overview2.bmp, and with no slide (-1) the name is
            // overview0.bmp.
            String ovname = "overview" + (activeSlideIndex + 1).ToString() + ".bmp";
            return ovname;
        }

        /// <summary>
        /// Same name built from an explicit 1-based slide number.
        /// </summary>
        protected string GetOverviewFilename(int slideID)
        {
            String ovname = "overview" + slideID.ToString() + ".bmp";
            return ovname;
        }

        /// <summary>
        /// Records the default overview file and forces a reload on the next Paint. Disposing the
        /// shown image makes Paint load the file again instead of drawing the previous slide.
        /// </summary>
        protected void SetSlideFile(String filename)
        {
            slidefilename = filename;
            redrawOverview = true;       //	needed to redraw overview image
            // An overview acquired for this slide takes precedence over the given file name
            // once it exists; the paint code checks for it when it loads the image.
            slideovfilename = GetOverviewFilename();
            if( pictureBoxRoadmap1.Image != null ) {
                pictureBoxRoadmap1.Image.Dispose();
                pictureBoxRoadmap1.Image = null;
            }
        }

        /// <summary>
        /// Looks up a public method named GetApiInterface on the parent form by reflection and
        /// calls it with the argument 1. If the form has no such method, api stays null. ParentForm
        /// must already be set, so this only works once the control sits on a form, as it does in
        /// Load.
        /// </summary>
        protected void GetParentsApiInterface()
        {
            Type parentType = this.ParentForm.GetType();
            System.Reflection.BindingFlags systemBindingFlags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            System.Reflection.MethodInfo getapi = parentType.GetMethod("GetApiInterface");
            object[] parametersArray = new object[] { 1 };
            if (getapi != null)
            {
                object apiobj = getapi.Invoke(this.ParentForm, systemBindingFlags, null, parametersArray, null);
                api = (P3API.P3api)apiobj;
            }
        }

        //	Resizes Picture to display only as much project as possible
        private bool ResizePicture(int width, int height)
        {
            return true;
        }

        /// <summary>
        /// Draws a solid 2-pixel outline in the given colour. A 2-pixel pen reaches one pixel past
        /// each edge, which is why MouseMove grows the invalidated selection area by one pixel on
        /// every side.
        /// </summary>
        private void DrawDottedRectangle(Color c, Graphics g, int startx, int starty, int w, int h)
        {
            Pen pen = new Pen(c);
            pen.Width = 2f;
            g.DrawRectangle(pen, startx, starty, w, h);
            pen.Dispose();
        }

        /// <summary>
        /// Records whether cap id (1 to 4) is at its QC position and swaps that pair of QC images.
        /// It does nothing when the flag already has that value, so the images change only on a
        /// transition. Ids above 4 are ignored.
        /// </summary>
        private void SetImageForOffloadCaps(int id, bool capexist)
        {
            if( id > 4 ) return;
            if (CapAtQC[id - 1] == capexist) return;
            CapAtQC[id - 1] = capexist;
            try
            {
                switch (id)
                {
                    case 1:
                        pictureBoxO1p.Visible = capexist;
                        pictureBoxO1.Visible = !capexist;
                        break;
                    case 2:
                        pictureBoxO2p.Visible = capexist;
                        pictureBoxO2.Visible = !capexist;
                        break;
                    case 3:
                        pictureBoxO3p.Visible = capexist;
                        pictureBoxO3.Visible = !capexist;
                        break;
                    case 4:
                        pictureBoxO4p.Visible = capexist;
                        pictureBoxO4.Visible = !capexist;
                        break;
                    default:
                        break;
                }
            }
            catch {}
        }

        /// <summary>
        /// Same as SetImageForOffloadCaps, but for the load-position images and the CapAtLoad
        /// flags. Because the flags start false, a call with false for a cap never seen changes
        /// nothing. That is why Load sets the present images from the flags afterwards.
        /// </summary>
        private void SetImageForLoadCaps(int id, bool capexist)
        {
            if (id > 4) return;
            if( CapAtLoad[id-1] == capexist ) return;
            CapAtLoad[id - 1] = capexist;
            try
            {
                switch (id)
                {
                    case 1:
                        pictureBoxL1p.Visible = capexist;
                        pictureBoxL1.Visible = !capexist;
                        break;
                    case 2:
                        pictureBoxL2p.Visible = capexist;
                        pictureBoxL2.Visible = !capexist;
                        break;
                    case 3:
                        pictureBoxL3p.Visible = capexist;
                        pictureBoxL3.Visible = !capexist;
                        break;
                    case 4:
                        pictureBoxL4p.Visible = capexist;
                        pictureBoxL4.Visible = !capexist;
                        break;
                    default:
                        break;
                }
            }
            catch {}
        }

        /// <summary>
        /// Polls every cap container through the API and sets the load and QC images from where
        /// each cap is. A cap on a slide shows neither image, a cap at a QC position shows the QC
        /// image, an unassigned or missing cap shows neither, and a cap anywhere else shows the
        /// load image. Afterwards it reads the active cap index and converts the cap radius to
        /// overview pixels. It does nothing without an API.
        /// </summary>
        private void CheckCaps()
        {
            CommonTypesParms.containerLocation location = new CommonTypesParms.containerLocation();
            if (api != null)
            {
                // Cap IDs are counted from 1 alongside the loop counter, so GetNumberOfContainers
                // only sets how many IDs are tried.
                int cpos = 1;
                // Reset before the loop, so it ends true only if some cap is found at a slide
                // position in this pass.
                drawCapOnactiveSlide = false;
                //do not assume correspondance between array index and cap/container IDs.
                //accomodate variable container counts, use 0 to count -1
                for (int i = 0; i < api.container.GetNumberOfContainers(); i++)
                {
                    if (api.container.GetContainer(cpos, CommonTypesParms.containerType.CONTAINER_CAP, ref location))
                    {
                        // Each cap found overwrites the radius, so the pixel conversion after the
                        // loop uses the radius of the last cap found.
                        radius = (int)location.radius;

                        if (location.position == containerPosition.LCM_SLIDE1 ||
                            location.position == containerPosition.LCM_SLIDE2 ||
                            location.position == containerPosition.LCM_SLIDE3)
                        {
                            drawCapOnactiveSlide = true;
                            SetImageForLoadCaps(cpos, false);
                            SetImageForOffloadCaps(cpos, false);
                        }
                        else if (location.position == containerPosition.POS_QC_LOCATION1 ||
                            location.position == containerPosition.POS_QC_LOCATION2 ||
                            location.position == containerPosition.POS_QC_LOCATION3 ||
                            location.position == containerPosition.POS_QC_LOCATION4 )
                        {
                            SetImageForLoadCaps(cpos, false);
                            SetImageForOffloadCaps(cpos, true);
                        }
                        else if (location.position == containerPosition.POS_UNASSIGNED)
                        {
                            SetImageForLoadCaps(cpos, false);
                            SetImageForOffloadCaps(cpos, false);
                        }
                        else
                        {
                            SetImageForLoadCaps(cpos, true);
                            SetImageForOffloadCaps(cpos, false);
                        }
                    }
                    else
                    {   //cap does not exist
                        SetImageForLoadCaps(cpos, false);
                        SetImageForOffloadCaps(cpos, false);
                    }
                    cpos++;
                }

                activeCapIndex = api.container.GetActiveCapIndex();
                float overviewWidth = slideHeight - widthTop - widthBottom;     //using slide height because the picture is printed vertically for the user to see
                // Diameter over the usable slide length gives the fraction of the box height the
                // cap covers, and halving that gives the radius. Example: radius 2000 microns,
                // usable length 20000 microns and box height 160 px give 4000 / 20000 * 160 / 2 =
                // 16 px.
                float ovRadius = (radius * 2) / overviewWidth * pictureBoxRoadmap1.Height / 2;
                radius = (int)ovRadius;
            }
        }

        /// <summary>
        /// Sizes the picture box to the unzoomed size times zoom and then derives microns per
        /// overview pixel. Every caller passes the ovMicronPerPixel and ovMicronPerPixely fields as
        /// the outputs, so ovscalex is the same storage as ovMicronPerPixel. The field first holds
        /// the raw scale and is then overwritten by the rounded one.
        /// </summary>
        private void CalculateXYScales(out float ovscalex, out float ovscaley)
        {
            pictureBoxRoadmap1.Width = (int)(pictureBox1Width * zoom);
            pictureBoxRoadmap1.Height = (int)(pictureBox1Height * zoom);

            float w = slideWidth - heightLeft - heightRight;
            float h = slideHeight - widthTop - widthBottom;

            // the following will scale down till one fits in the images completely
            float micronperpixx = w / pictureBoxRoadmap1.Width;
            float micronperpixy = h / pictureBoxRoadmap1.Height;
            // The larger ratio makes the whole usable slide fit on both axes. Example: 20000
            // microns over 480 px is 41.67 and 6000 microns over 160 px is 37.5, so 41.67 is used.
            ovMicronPerPixel = (micronperpixx > micronperpixy) ? micronperpixx : micronperpixy;

            //do the math based on filling the overview image with the video
            float videoCFWidth = -this.videoWidth / this.pixelmicron2x;
            float videoCFHeight = -this.videoHeight / this.pixelmicron2x;

            // This still reads the raw scale, because the out parameters are only written at the
            // end. Both field sizes are negative, and the sign cancels in the final division.
            float VidBoxx = videoCFWidth / ovMicronPerPixel;
            float VidBoxy = videoCFHeight / ovMicronPerPixel;

            // Truncating to whole pixels and dividing back makes one video field exactly that many
            // overview pixels. Example: video width 640 and coefficient 1 give -640; -640 / 41.67
            // = -15.36, truncated to -15, so the scale becomes 640 / 15 = 42.67 per pixel.
            int wholeVidBoxx = (int)VidBoxx;
            int wholeVidBoxy = (int)VidBoxy;

            ovscalex = videoCFWidth / wholeVidBoxx;
            ovscaley = videoCFHeight / wholeVidBoxy;
        }

        //zoom width, height in micron to fit both the x and y necessary to fit the picturBox after zooming
        private bool GetSlideOverviewParameters(int zoom, out float scalex, out float scaley,
            out int tilewidth, out int tileheight, out int maxXTiles, out int maxYTiles)
        {
            // Computes, for an overview drawn at an integer zoom, the scale, the size of one video
            // tile in pixels and the tile counts. All outputs get defaults first, so they are
            // defined even when the method returns false because the slide size is still 0.
            scalex = 1;
            scaley = 1;
            maxXTiles = 0;
            maxYTiles = 0;
            tilewidth = 0;
            tileheight = 0;
            if (slideWidth == 0 || slideHeight == 0)
            {
                return false;
            }
            // Uses the zoom argument rather than the zoom field, so callers can ask about a zoom
            // that is not displayed.
            int newpicboxwidth = pictureBox1Width * zoom;
            int newpicboxheight = pictureBox1Height * zoom;

            float videoCWidth = -this.videoWidth / this.pixelmicron2x;
            float videoCHeight = -this.videoHeight / this.pixelmicron2x;


            float w = slideWidth - heightLeft - heightRight;
            float h = slideHeight - widthTop - widthBottom;

            // the following will scale down till one fits in the images completely
            float micronperpixx = w / newpicboxwidth;
            float micronperpixy = h / newpicboxheight;
            scalex = (micronperpixx > micronperpixy) ? micronperpixx : micronperpixy;       //one has to be 1
            // Tile size is the video field divided by the larger scale, truncated to whole pixels.
            tilewidth = (int)(videoCWidth / scalex);		// scale factor (microns per pixel)
            tileheight = (int)(videoCHeight / scalex);

            // recalculate the scale after achieving tile size
            scalex = videoCWidth / tilewidth;
            scaley = videoCHeight / tileheight;

            //get the used tile count for dual objective
            maxXTiles = api.image.numberTiledXImages;
            maxYTiles = api.image.numberTiledYImages;
            if (maxXTiles == 0 || maxYTiles == 0)
            {
                maxXTiles = (int)Math.Ceiling(w / videoCWidth);
                maxYTiles = (int)Math.Ceiling(h / videoCHeight);
            }

            return true;
        }

        /// <summary>
        /// Computes the slide border in overview pixels from the slide's LCM offsets and shrinks
        /// the picture box height to fit it, also resetting the width to the zoomed width. Paint
        /// calls this, so every repaint may resize the box.
        /// </summary>
        private void GetSlideDimensions(out int sbl, out int sbt, out int sbw, out int sbh)
        {
            // the zoomed width and height of the image and picture box
            int newpicboxwidth = (int)(pictureBox1Width * zoom);
            int newpicboxheight = (int)(pictureBox1Height * zoom);

            // These defaults cover the whole zoomed box and are replaced once the offsets are
            // read.
            sbl = sbt = 0;
            sbw = newpicboxwidth;
            sbh = newpicboxheight;

            float top, bottom, left, right;
            // Slide numbers are 1-based here. The four outputs are the slide's top, bottom, left
            // and right margins in microns.
            api.container.GetLCMOffsets(activeSlideIndex + 1, out top, out bottom, out left, out right, true);        //	Data in Microns
            // left, top, width, height
            float trueleft = left - heightLeft;       
            float truetop = top - widthTop;
            // The used size is the slide size minus both margins from the API. The border position
            // subtracts the AMEM margins read in Load, so it is placed relative to the overview's
            // usable area.
            float usedWidth = slideWidth - (left+right);        //	From api (in microns)
            float usedHeight = slideHeight - (top+bottom);        //	From api (in microns)

            sbl = (int)(trueleft / ovMicronPerPixel);
            sbt = (int)(truetop / ovMicronPerPixel);
            sbw = (int)(usedWidth / ovMicronPerPixel);
            sbh = (int)(usedHeight / ovMicronPerPixel);
            // New height is the border height, plus the top gap counted twice, plus 5 pixels,
            // capped at the zoomed height. Example: sbt 10 and sbh 120 give 145, which is under a
            // zoomed height of 160, so the box becomes 145 px high.
            int newheight = sbh + sbt * 2 + 5;
            pictureBoxRoadmap1.Width = newpicboxwidth;
            pictureBoxRoadmap1.Height = (newheight < newpicboxheight) ? newheight : newpicboxheight;
        }

        /// <summary>
        /// Returns two boxes in overview pixels, both centred on currentXmicron, currentYmicron.
        /// The first is the video frame size converted with MicronToPixel(1); the second is that
        /// size divided by the magnification from GetZoomFactor. The starting values are only
        /// defaults and are all replaced, while zoomvid is always 1.
        /// </summary>
        private void GetOVideoBoxSize(out int x0, out int y0, out int xbox, out int ybox, out float zoomvid, out int ox0, out int oy0, out int oxbox, out int oybox)
        {
            x0 = currentXPos;
            y0 = currentYPos;
            xbox = ybox = 20;
            ox0 = currentXPos;
            oy0 = currentYPos;
            oxbox = oybox = 20;

            float mag, adapterMag, standMag, cTubeMag, totalMag;
            api.GetZoomFactor(out mag, out adapterMag, out standMag, out cTubeMag, out totalMag);
            // MicronToPixel(1) gives pixels per micron, so its reciprocal is microns per camera
            // pixel.
            float microndist = api.hardware.MicronToPixel(1);
            zoomvid = 1;
            float micronportion = 1 / microndist;

            float videoCFWidth = this.videoWidth * micronportion;
            float videoCFHeight = this.videoHeight * micronportion;
            // Convert.ToInt32 rounds to nearest, with halves going to even. Example: 640 px at 2
            // px per micron is 320 microns; at 42.67 microns per overview pixel that is 7.5, which
            // rounds to 8.
            xbox = System.Convert.ToInt32(videoCFWidth / ovMicronPerPixel);
            ybox = System.Convert.ToInt32(videoCFHeight / ovMicronPerPixely);

            float ovmicronportion = 1 / microndist;
            float ovvideoCFWidth = this.videoWidth * ovmicronportion;
            float ovvideoCFHeight = this.videoHeight * ovmicronportion;
            // The top-left corner is the centre minus half the field, converted to overview
            // pixels.
            x0 = System.Convert.ToInt32((currentXmicron - ovvideoCFWidth / 2) / ovMicronPerPixel);
            y0 = System.Convert.ToInt32((currentYmicron - ovvideoCFHeight / 2) / ovMicronPerPixely);

            // Dividing by mag shrinks the field. With mag 10, the 320-micron field above becomes
            // 32 microns, under one overview pixel, which rounds to 1.
            micronportion = micronportion / mag;
            videoCFWidth = this.videoWidth * micronportion;
            videoCFHeight =this.videoHeight * micronportion;
            oxbox = System.Convert.ToInt32(videoCFWidth / ovMicronPerPixel);
            oybox = System.Convert.ToInt32(videoCFHeight / ovMicronPerPixely);

            ovmicronportion = ovmicronportion / mag;
            ovvideoCFWidth = this.videoWidth * ovmicronportion;
            ovvideoCFHeight = this.videoHeight * ovmicronportion;

            ox0 = System.Convert.ToInt32((currentXmicron - ovvideoCFWidth / 2) / ovMicronPerPixel);
            oy0 = System.Convert.ToInt32((currentYmicron - ovvideoCFHeight / 2) / ovMicronPerPixely);
        }
		
		/// <summary>
		/// Reports the active cap and slide as 1-based IDs, with -1 for none (cap index -1 or 99,
		/// slide index -1). It also gives the marker position in overview pixels and the picture
		/// box size, and always returns true.
		/// </summary>
		public bool GetCapSlideInfo(out int activeCapID, out int activeSlideID, out int xpos, out int ypos, out int width, out int height)
		{
			activeCapID = activeCapIndex + 1;
			if (activeCapIndex == -1 || activeCapIndex == 99) activeCapID = -1;
			activeSlideID = activeSlideIndex + 1;
			if (activeSlideIndex == -1) activeSlideID = -1;
			xpos = currentXPos;
			ypos = currentYPos;
			width = pictureBoxRoadmap1.Width;
			height = pictureBoxRoadmap1.Height;
			return true;
		}

		/// <summary>
		/// Micron version of GetCapSlideInfo. Here the IDs are index + 1 with no mapping for none,
		/// so no slide gives 0 and cap index 99 gives 100.
		/// </summary>
		public bool GetCapSlideInfoMicron(out int activeCapID, out int activeSlideID, out float xom, out float yom, out int width, out int height)
		{
			activeCapID = activeCapIndex + 1;
			activeSlideID = activeSlideIndex + 1;
			xom = currentXmicron;
			yom = currentYmicron;
			width = pictureBoxRoadmap1.Width;
			height = pictureBoxRoadmap1.Height;
			return true;
		}

		/// <summary>
		/// Sets the active cap index directly, with no range check. Paint and GetOverviewDefinition
		/// use index + 1 as the cap ID.
		/// </summary>
		public bool SetActiveCapIndex(int capindex)
		{
			activeCapIndex = capindex;
			return true;
		}

		/// <summary>
		/// Acquires a new overview of the active slide as a tiled image into overview{n}.bmp, the
		/// name SetSlideFile stored in slideovfilename, so the next Paint shows it instead of the
		/// default file. The stage position is read before and after acquisition, and the stage is
		/// returned to where it started.
		/// </summary>
		public void AcquireOverviewImage()
		{
			if (activeSlideIndex == -1)
			{
				string msg = api.GetMessage(FileManager.msgID.errMsgSlideNotSelected);
				MessageBox.Show(msg);
				return;
			}
			try
			{
				int slideid = activeSlideIndex + 1;
				string ovname = "overview" + slideid + ".bmp";
				// Releasing the shown image first clears the old overview from the box while the
				// new one is being taken.
				if( pictureBoxRoadmap1.Image != null ) {
					pictureBoxRoadmap1.Image.Dispose();
					pictureBoxRoadmap1.Image = null;
					this.pictureBoxRoadmap1.Invalidate();
				}
                float beforex, beforey;
                api.hardware.GetCurrentStagePositionEx(out beforex, out beforey, true, true);

                string ErrMsg;
				if( !api.TakeTiledImage(slideid, ovname, videoWidth, videoHeight, out ErrMsg, true) ) {
					MessageBox.Show(ErrMsg);
				} else {
					// Paint reloads from the file only when redrawOverview is set or no image is
					// present.
					redrawOverview = true;
					pictureBoxRoadmap1.Invalidate();
				}

                float afterx, aftery;
                api.hardware.GetCurrentStagePositionEx(out afterx, out aftery, true, true);
                // The stage is moved back when either axis differs from the starting position.
                if (afterx != beforex || aftery != beforey)
                    api.hardware.MoveStage(stageMoveType.POS_ABSOLUTE, beforex, beforey, null, out ErrMsg, true, true);
            }
			finally
			{
				// Runs even when acquisition throws, so the status bar reports completion in
				// either case.
				api.UpdateStatusBar("Finished acquiring overview image.");
			}
		}

		/// <summary>
		/// Delegates to the slide button handlers, so the button colours change as well. For 0, a
		/// container counts as inserted only when its flag equals exactly 1. Any value outside 0 to
		/// 3, or 0 with nothing inserted, leaves the selection unchanged.
		/// </summary>
		public void GotoSlide(int islide)
		{
			//islide is 1 - based, 0 selects the first inserted slide
			if (islide == 1)
			{
				this.buttonSlide1_Click(null, null);
				return;
			}
			else if (islide == 2)
			{
				this.buttonSlide2_Click(null, null);
				return;
			}
			else if (islide == 3)
			{
				this.buttonSlide3_Click(null, null);
				return;
			}
			else if (islide == 0)
			{
				FileManager.StageInsertInfo sinfo = this.api.container.GetStageInsertInfo();
				if (sinfo.Container1 == 1)
				{
					this.buttonSlide1_Click(null, null);
					return;
				}
				else if (sinfo.Container2 == 1)
				{
					this.buttonSlide2_Click(null, null);
					return;
				}
				else if (sinfo.Container3 == 1)
				{
					this.buttonSlide3_Click(null, null);
					return;
				}
			}
		}

		/// <summary>
		/// Refreshes the cap images and active cap, then the type check boxes for slides 1 to 3 and
		/// the cap-type radio buttons, all from the API's container data.
		/// </summary>
		public void UpdateControl()
		{
			CheckCaps();
			GetSlideType(1);
            GetSlideType(2);
            GetSlideType(3);
            GetCapType();
		}

		/// <summary>
		/// Repaints the overview synchronously with Refresh rather than queuing an Invalidate.
		/// </summary>
		public void UpdateOverview()
		{
			pictureBoxRoadmap1.Refresh();
		}

		/// <summary>
		/// Drops the shown image and sets redrawOverview, so the next Paint reloads the overview
		/// file and recomputes the scale.
		/// </summary>
		public void ReleaseOverview(int slidenum)
		{
			if (pictureBoxRoadmap1.Image != null) {
				pictureBoxRoadmap1.Image.Dispose();
				pictureBoxRoadmap1.Image = null;
			}
			this.redrawOverview = true;
			pictureBoxRoadmap1.Invalidate();
		}

		/// <summary>
		/// Draws the video boxes, and when drawItems is true the active slide's drawing items, onto
		/// g. It stores the outer video box in VidOverviewRect for GetOverviewItems and always
		/// returns true.
		/// </summary>
		public bool UpdateOverlayOnOverview(Graphics g, Object o, bool drawItems)
		{
			int x0, y0, xbox, ybox, ovx0, ovy0, ovxbox, ovybox;
			float zoomvid;
			GetOVideoBoxSize(out x0, out y0, out xbox, out ybox, out zoomvid, out ovx0, out ovy0, out ovxbox, out ovybox);

            // compute the offset to account for adding the whitespace
            int wspacex, wspacey;
            AdjustPixelsBasedOnZoomedScrolling(x0, y0, out wspacex, out wspacey, true);

            CommonTypesParms.containerLocation loc = new CommonTypesParms.containerLocation();
            if (drawItems)
            {
                //draw the items of the active slide
                dig.startx = 0;
                dig.starty = 0;
                dig.boxx = pictureBoxRoadmap1.Width;
                dig.boxy = pictureBoxRoadmap1.Height;
                // Items are scaled by the reciprocal of microns per pixel, so dig maps microns to
                // overview pixels. Item numbers and the scale bar are switched off only for this
                // call and restored afterwards.
                dig.scalex = 1 / this.ovMicronPerPixel;
                dig.scaley = 1 / this.ovMicronPerPixely;
                if (api.container.GetLCMContainer(activeSlideIndex+1, out loc)) {
                    dig.drawItemNumber = false;
                    dig.drawScaleBar = false;
                    // Slide origin in stage microns is the location minus the slide size, plus the
                    // slide's left and top offsets. Items are drawn relative to it.
                    float s2x = loc.locationX - loc.width + loc.slideOffsetLeft;
                    float s2y = loc.locationY - loc.height + loc.slideOffsetTop;
                    dig.DrawItemsOnStatic(g, 1f, s2x, s2y, loc.width, loc.height);
                    dig.drawItemNumber = true;
                    dig.drawScaleBar = true;
                }
			}

			Pen redpen = new Pen(Color.Red);
			Pen whitepen = new Pen(Color.OrangeRed);
			// The orange-red box is the full video field; the red box is that field divided by the
			// magnification.
			VidOverviewRect = new Rectangle(x0, y0, xbox, ybox);
			g.DrawRectangle(whitepen, x0, y0, xbox, ybox);
			g.DrawRectangle(redpen, ovx0, ovy0, ovxbox, ovybox);
			redpen.Dispose();
			whitepen.Dispose();
			return true;
		}

		/// <summary>
		/// Reads the current stage position and converts it to overview pixels and slide microns,
		/// then stores both as the current and the per-slide position. It is skipped in simulation,
		/// where the click and slide handlers set the micron position instead. activeSlideIndex
		/// must be 0 to 2 when the conversion succeeds, because it indexes slideMicronPosition
		/// directly.
		/// </summary>
		public void GetOverviewStagePosition()
		{
			if (api.Simulate())
			{
				return;
			}
			int x, y;
			float xcent, ycent;
			api.hardware.GetCurrentStagePositionEx(out xcent, out ycent, true, true);
			float xs, ys;
			if (api.ScalePointsFromStageToOverview(activeSlideIndex + 1, out x, out y, pictureBoxRoadmap1.Width,
				pictureBoxRoadmap1.Height, xcent, ycent, out xs, out ys, ovMicronPerPixel, ovMicronPerPixely))
			{
                int wspacex, wspacey;
				AdjustPixelsBasedOnZoomedScrolling(x, y, out wspacex, out wspacey, true);
				this.currentXPos = wspacex;
				this.currentYPos = wspacey;

				if (activeSlideIndex == 0)
				{
					this.slide1StagePosition.X = wspacex;
					this.slide1StagePosition.Y = wspacey;
				}
				else if (activeSlideIndex == 1)
				{
					this.slide2StagePosition.X = wspacex;
					this.slide2StagePosition.Y = wspacey;
				}
				else if (activeSlideIndex == 2)
				{
					this.slide3StagePosition.X = wspacex;
					this.slide3StagePosition.Y = wspacey;
				}
				this.currentXmicron = xs;
				this.currentYmicron = ys;
				this.slideMicronPosition[this.activeSlideIndex, 0] = xs;
				this.slideMicronPosition[this.activeSlideIndex, 1] = ys;
			}
		}

		/// <summary>
		/// Loads a bitmap from filenameIn, adds the overlay and metadata, saves the result to
		/// filenameOut and then deletes the input. The helper disposes the bitmap before returning,
		/// which releases the lock GDI+ keeps on a file-loaded bitmap so the delete can succeed. A
		/// failed delete is ignored.
		/// </summary>
		public void AddImageOverlayAndMeta(string filenameIn, string filenameOut, float xs, float ys, float micronW, float micronH,
			float pixelpermicron)
		{
			if( !File.Exists(filenameIn) ) return;
			Bitmap stitchbm = new Bitmap(filenameIn);
			Graphics stitchG = Graphics.FromImage(stitchbm);
			this.AddImageOverlayAndMetaWithBitmapAndGraphics(stitchbm, stitchG, filenameOut, xs, ys, micronW, micronH, pixelpermicron);
			try {
                File.Delete(filenameIn);      //the binary file is in a temporary file, remove it
			} catch {}
		}

		/// <summary>
		/// Takes ownership of stitchbm and stitchG and disposes both before returning. When the
		/// API's overlay flag is set, drawing items are drawn at pixelpermicron pixels per micron
		/// over the micronW by micronH area that starts at stage xs, ys. The image is then saved
		/// with stage metadata to filenameOut and, scaled, as the temporary TIFF for static
		/// display.
		/// </summary>
		private void AddImageOverlayAndMetaWithBitmapAndGraphics(Bitmap stitchbm, Graphics stitchG, string filenameOut, float xs, float ys, float micronW, float micronH,
			float pixelpermicron)
		{
			if( api.image.SaveImageWithOverlay ) {
				DrawingItemGraphics.DIGraphics dig1 = new DrawingItemGraphics.DIGraphics(api);
				dig1.boxx = pixelpermicron * micronW;
				dig1.boxy = pixelpermicron * micronH;
                dig1.DrawItemsOnStatic(stitchG, 1f / pixelpermicron, xs, ys, micronW, micronH);
			}
			int slideid = 0;
			try
			{
				//save file with changes
				api.container.GetSlideIDAtPosition(xs, ys, out slideid);
				CommonTypesParms.ImagePropValues imgval = api.GetImagePropValues();
				// The stored stage coordinates are the image's top-left corner as passed in, not
				// the current stage position.
				imgval.stagex = xs;
                imgval.stagey = ys;
                api.image.SaveImageToFile(filenameOut, stitchbm, imgval);
				string temptifname = api.files.ImageFilePath + CommonTypesParms.CommonConstants.tempTifFilename;
				api.usingTiledImageTempFile = true;
				this.SaveTempTifForStaticDisplay(temptifname, stitchbm, imgval);
			}
			catch(Exception ex)
			{
				// Save errors are shown in a message box and do not skip the disposal that
				// follows.
				MessageBox.Show("Error saving tif file " + ex.Message);
			}
			stitchG.Dispose();
			stitchbm.Dispose();
        }

        /// <summary>
        /// Writes a TIFF copy for display, scaled down when both sides exceed 2560 by 2048. The
        /// factor comes from the width and keeps the aspect ratio: 5120 by 4096 becomes 2560 by
        /// 2048, while 5120 by 1024 stays full size because its height is not over 2048. An
        /// existing file of that name is deleted first, and the copy is disposed after saving.
        /// </summary>
        private void SaveTempTifForStaticDisplay(string fileName, Bitmap stitchbm, CommonTypesParms.ImagePropValues imgVal)
        {
            float scaleDownFactor = 1;
            if (stitchbm.Width > 2560 &&
                stitchbm.Height > 2048)
            {
                scaleDownFactor = stitchbm.Width / 2560f;
            }
            Image saveImage = stitchbm.GetThumbnailImage((int)(stitchbm.Width / scaleDownFactor), (int)(stitchbm.Height / scaleDownFactor), null, IntPtr.Zero);
            if (File.Exists(fileName))
                File.Delete(fileName);

            api.image.AddPropertyItems(ref saveImage, imgVal);
            saveImage.Save(fileName, System.Drawing.Imaging.ImageFormat.Tiff);
            saveImage.Dispose();
        }

		/// <summary>
		/// Returns x and y unchanged, so callers that use it between click and overview pixels get
		/// identical values.
		/// </summary>
		private void AdjustPixelsBasedOnZoomedScrolling(int x, int y, out int newx, out int newy, bool takeAway)
		{
			newx = x;
			newy = y;
		}

		/// <summary>
		/// Reports the image and tile size an overview would have at a fixed zoom of 4; for
		/// example, a base of 480 by 160 gives 1920 by 640. It returns false while the slide size
		/// is still unknown.
		/// </summary>
		public bool GetSlideOverviewInfo(out int imageW, out int imageH, out int tileW, out int tileH)
		{
			int zoomlevel = 4;
			imageW = pictureBox1Width * zoomlevel;
			imageH = pictureBox1Height * zoomlevel;

			float sx, sy;
			int maxX, maxY;
			return GetSlideOverviewParameters(zoomlevel, out sx, out sy, out tileW, out tileH, out maxX, out maxY);
		}

		/// <summary>
		/// Hands out the overview state: 1-based IDs with -1 for none, the current scales, a copy
		/// of the shown image or null, the box size and the cap circle in stage microns from the
		/// last Paint. It always returns true, and the caller owns the copied bitmap.
		/// </summary>
		public bool GetOverviewDefinition(out int activeSlideID, out Image slideImage, out Size picboxSize, out float scalex, out float scaley,
			out int activeCapID, out RectangleF capStagePos)
		{
			activeCapID = (this.activeCapIndex == -1 || this.activeCapIndex == 99) ? -1 : activeCapIndex + 1;
			activeSlideID = (activeSlideIndex == -1) ? -1 : activeSlideIndex + 1;
            scalex = ovMicronPerPixel;
            scaley = ovMicronPerPixely;
			slideImage = (pictureBoxRoadmap1.Image == null) ? null : 
				new Bitmap(pictureBoxRoadmap1.Image);		//Make copy so we aren't messing up our stuff.
			picboxSize = this.pictureBoxRoadmap1.Size;
			capStagePos = this.CapStagePosRect;
			return true;
		}

		/// <summary>
		/// Returns the rectangles recorded by the last Paint and the zoom truncated to int. These
		/// values are stale until the overview has been painted.
		/// </summary>
		public bool GetOverviewItems(out int activeSlideID, out Rectangle slideBorder, out Rectangle videoBox, 
			out Rectangle capOverviewLoc, out int overviewZoom)
		{
            activeSlideID = (activeSlideIndex == -1) ? -1 : activeSlideIndex + 1;
			slideBorder = this.SlideBorderRect;
			videoBox = this.VidOverviewRect;
			capOverviewLoc = this.CapOverviewRect;
			overviewZoom = (int)this.zoom;
			return true;
		}

		#endregion
		#region User interface specific code

		/// <summary>
		/// Each slide button selects its slide with that slide's default overview file and
		/// remembered marker position, then darkens its own button and resets the other two.
		/// </summary>
		private void buttonSlide1_Click(object sender, System.EventArgs e)
		{
			this.ChangeToSlide(0, "SlideOverview1.bmp", ref slide1StagePosition);
			buttonSlide1.BackColor = Color.FromKnownColor(KnownColor.ControlDark);
			buttonSlide2.BackColor = Color.FromKnownColor(KnownColor.Control);
			buttonSlide3.BackColor = Color.FromKnownColor(KnownColor.Control);
		}

		private void buttonSlide2_Click(object sender, System.EventArgs e)
		{
			this.ChangeToSlide(1, "SlideOverview2.bmp", ref slide2StagePosition);
			buttonSlide1.BackColor = Color.FromKnownColor(KnownColor.Control);
			buttonSlide2.BackColor = Color.FromKnownColor(KnownColor.ControlDark);
			buttonSlide3.BackColor = Color.FromKnownColor(KnownColor.Control);
		}

		private void buttonSlide3_Click(object sender, System.EventArgs e)
		{
			this.ChangeToSlide(2, "SlideOverview3.bmp", ref slide3StagePosition);
			buttonSlide1.BackColor = Color.FromKnownColor(KnownColor.Control);
			buttonSlide2.BackColor = Color.FromKnownColor(KnownColor.Control);
			buttonSlide3.BackColor = Color.FromKnownColor(KnownColor.ControlDark);
		}

        //	Handles Shortcut buttons, sets up parameters for a new slide to run in control.
        private void ChangeToSlide(int slideIndex0, string fileName, ref Point position)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            // The slide index is 0-based here, and every API call receives index + 1.
            activeSlideIndex = slideIndex0;
            float ssw, ssh;
            api.container.GetSlideInfo(activeSlideIndex + 1, out ssw, out ssh, out this.slideWidth, out this.slideHeight);
            //	If Old Zoom != New Zoom, do stuff
            if (this.zoom != slideZoom[activeSlideIndex])
            {
                // The scale is recomputed only when this slide's zoom differs from the current
                // one. SetSlideFile below also sets redrawOverview, so Paint recomputes the scale
                // in any case.
                zoom = slideZoom[activeSlideIndex];
                CalculateXYScales(out this.ovMicronPerPixel, out this.ovMicronPerPixely);
            }

            try
            {
                this.SetSlideFile(fileName);
            }
            catch { }

            // The container data and a title made of the container tag and the slide letter are
            // passed to the parent form for its information display.
            object slideData = api.container.GetLCMContainer(slideIndex0 + 1);     //i.e. position 1 through 3 inclusive
            string contTag = api.container.GetLCMContainerString(activeSlideIndex + 1);
            string formatString = string.Format("{0} {1} Information.", contTag, this.SlideNames[activeSlideIndex]);
            api.NotifyParentForm(userControlClicks.SELECT_SLIDE, userControlTypes.MOVEMENT, slideData, formatString);

            // A stored position of exactly 0,0 means the slide has not been visited, so the stage
            // goes to the slide centre and the marker to the box centre. Otherwise the stage
            // returns to the micron position stored for the slide.
            if (position.X == 0 && position.Y == 0)
            {
                api.MoveToCenterOfSlide(activeSlideIndex + 1);
                position.X = pictureBoxRoadmap1.Width / 2;
                position.Y = pictureBoxRoadmap1.Height / 2;
            }
            else
            {
                api.MoveToSlidePosition(activeSlideIndex + 1, this.slideMicronPosition[activeSlideIndex, 0], this.slideMicronPosition[activeSlideIndex, 1]);
                // In simulation no stage position is read back, so the stored micron position
                // becomes the current one directly.
                if( api.Simulate() ) {
                    currentXmicron = this.slideMicronPosition[activeSlideIndex, 0];
                    currentYmicron = this.slideMicronPosition[activeSlideIndex, 1];
                }
            }

            api.UpdateOverlay();
            // For a first visit the position was updated in place, so the marker and the caller's
            // stored point agree.
            currentXPos = position.X;
            currentYPos = position.Y;

            this.drawStagePositionMarker = true;
            pictureBoxRoadmap1.Invalidate();
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }
        #endregion

        /// <summary>
        /// Runs when the control loads. It gets the API from the parent form, refreshes the caps
        /// and records the base box size. It then applies the stage insert info, slide and video
        /// sizes, the objective coefficient and the scales. The API must be fetched before anything
        /// reads it, and CalculateXYScales needs the slide size, video size and pixelmicron2x to be
        /// set first.
        /// </summary>
        private void UserControlMovementTools1_Load(object sender, System.EventArgs e)
		{
			GetParentsApiInterface();
			CheckCaps();
			
            currentXPos = pictureBoxRoadmap1.Width/2;
            currentYPos = pictureBoxRoadmap1.Height/2;
            originalwidth = pictureBoxRoadmap1.Width;
            originalheight = pictureBoxRoadmap1.Height;
            originalleft = pictureBoxRoadmap1.Left;
            originaltop = pictureBoxRoadmap1.Top;
            zoom = 1;
            
			// The designer size is the fallback when there is no API; otherwise the insert info
			// supplies the unzoomed overview size.
			pictureBox1Width = pictureBoxRoadmap1.Width;
			pictureBox1Height = pictureBoxRoadmap1.Height;

			if( this.api != null ) {
				FileManager.StageInsertInfo sii = api.container.GetStageInsertInfo();
				pictureBox1Width = sii.OverviewWidth;
				pictureBox1Height = sii.OverviewHeight;
                // With no cap positions, the cap menu entries are disabled and the load and QC
                // groups and their labels hidden.
                bool enableShortcuts = sii.CapPositions > 0;
				if( !enableShortcuts ) {
					menuItem6.Enabled = enableShortcuts;
					menuItem7.Enabled = enableShortcuts;
					menuItemQC1.Enabled = enableShortcuts;
					menuItemQC2.Enabled = enableShortcuts ;
					groupBoxLoad.Visible = enableShortcuts;
					groupBoxOffload.Visible = enableShortcuts;
					label1.Visible = enableShortcuts;
					label6.Visible = enableShortcuts;
				}
				label4.Text = sii.ContainerTag;

				// For each of the three slide containers, absent ones get the absent picture, a
				// disabled button and disabled type boxes. Present ones of container type 2 keep
				// their button but have their type boxes disabled.
				bool showslide = sii.Container1 > 0;
				if( showslide ) {
					int dewar = api.container.GetLCMContainerType(1);
					if( dewar == 2 ) {
						checkBoxAMEM.Enabled = false;
						checkBoxAFRM.Enabled = false;
					}
				}
				else
				{
					buttonSlide1.Image = this.pictureSlideAbsent.Image;
					buttonSlide1.Enabled = false;
					checkBoxAMEM.Enabled = false;
					checkBoxAFRM.Enabled = false;
				}

				showslide = sii.Container2 > 0;
				if( showslide ) {
					int dewar = api.container.GetLCMContainerType(2);
					if( dewar == 2 ) {
						checkBoxBMEM.Enabled = false;
						checkBoxBFRM.Enabled = false;
					}
				}
				else
				{
					buttonSlide2.Image = this.pictureSlideAbsent.Image;
					buttonSlide2.Enabled = false;
					checkBoxBMEM.Enabled = false;
					checkBoxBFRM.Enabled = false;
				}

				showslide = sii.Container3 > 0;
				if( showslide ) {
					int dewar = api.container.GetLCMContainerType(3);
					if( dewar == 2 ) {
						checkBoxCMEM.Enabled = false;
						checkBoxCFRM.Enabled = false;
					}
				}
				else
				{
					buttonSlide3.Image = this.pictureSlideAbsent.Image;
					buttonSlide3.Enabled = false;
					checkBoxCMEM.Enabled = false;
					checkBoxCFRM.Enabled = false;
				}
			}

			if (api != null)
            {
                float x, y;
                int l, t;
                // Slide 1's size is read as the initial size; ChangeToSlide reads each slide's
                // size when it is selected.
                api.container.GetSlideInfo(1, out x, out y, out slideWidth, out slideHeight);
                api.container.GetSlideOffsets(materialType.SLIDE_TYPE_AMEM, out widthTop, out widthBottom,
                        out heightLeft, out heightRight, true);     //note that this container is 1-based
                api.GetVideoDimensions(out l, out t, out videoWidth, out videoHeight);
			}

            // Get the objective 1 to objective 2 coefficient
            pixelmicron2x = 1;
            String cfgName = api.files.GetXMLFilename(FileManager.XMLFile.STAGE_SETTINGS_CONFIG, false);
            // Reads the objective coefficient from the stage settings XML. Any failure to open or
            // parse the file leaves the coefficient at 1 and closes the stream if it was opened.
            FileStream FS = null;
            FileManager.stageSerializer stageSerializerParm = null;
            try
            {
                FS = new FileStream(cfgName, FileMode.Open);
                XmlSerializer X = new XmlSerializer(typeof(FileManager.stageSerializer));
                stageSerializerParm = (FileManager.stageSerializer)X.Deserialize(FS);
                FS.Close();
            }
            catch
            {
                if (FS != null)
                    FS.Close();
            }
            if (stageSerializerParm != null)
                pixelmicron2x = stageSerializerParm.CoefficientObjective2X;

			//calculates ovMicronPerPixel
			if (this.api != null)
            {
                CalculateXYScales(out ovMicronPerPixel, out ovMicronPerPixely);
            }

            this.dig = new DrawingItemGraphics.DIGraphics(api);
            dig.graphicscenterx = 0;
            dig.graphicscentery = 0;

            // The "cap present" images follow the CapAtLoad and CapAtQC flags that CheckCaps set above.
            pictureBoxL1p.Visible = CapAtLoad[0];
            pictureBoxL2p.Visible = CapAtLoad[1];
            pictureBoxL3p.Visible = CapAtLoad[2];
            pictureBoxL4p.Visible = CapAtLoad[3];
            pictureBoxO1p.Visible = CapAtQC[0];
            pictureBoxO2p.Visible = CapAtQC[1];
            pictureBoxO3p.Visible = CapAtQC[2];
            pictureBoxO4p.Visible = CapAtQC[3];
		}
		#region Overview picture box
		//	Draws the overview of the active slide with the slide border, the video boxes, the drawing items,
		//	the cap on the slide, the stage position marker and the mosaic selection.
		private void pictureBoxRoadmap1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Nothing is drawn without an API or a selected slide.
			if (api == null || activeSlideIndex == -1) return;
			Graphics g = e.Graphics;
			if (redrawOverview || pictureBoxRoadmap1.Image == null)
			{
				// Only a new zoom or slide resizes the box, so a slide without an overview does not repaint in a loop.
				if (redrawOverview) CalculateXYScales(out ovMicronPerPixel, out ovMicronPerPixely);
				// The acquired overview for the slide is used when its file exists, otherwise the
				// default slide file. With neither file, the box has no image and only the
				// overlays are drawn.
				String ovname = File.Exists(slideovfilename) ? slideovfilename : slidefilename;
				if (File.Exists(ovname))
				{
					// Copied, so the file is not held open and can be acquired again.
					using (Image ov = Image.FromFile(ovname))
						pictureBoxRoadmap1.Image = new Bitmap(ov, (int)(pictureBox1Width * zoom), (int)(pictureBox1Height * zoom));
				}
				redrawOverview = false;
			}

			// Drawn in this order so later items land on top: slide border, video boxes and items,
			// cap circle, stage cross, selection rectangle.
			int sbl, sbt, sbw, sbh;
			GetSlideDimensions(out sbl, out sbt, out sbw, out sbh);
			SlideBorderRect = new Rectangle(sbl, sbt, sbw, sbh);
			DrawDottedRectangle(Color.Blue, g, sbl, sbt, sbw, sbh);
			UpdateOverlayOnOverview(g, null, true);

			CapOverviewRect = Rectangle.Empty;
			CapStagePosRect = RectangleF.Empty;
			CommonTypesParms.containerLocation loc = new CommonTypesParms.containerLocation();
			int capx, capy;
			float capxs, capys;
			// The cap circle is drawn only when some cap is on a slide, the active cap is found,
			// and its stage position converts to overview coordinates. CapStagePosRect keeps the
			// same circle in slide microns.
			if (drawCapOnactiveSlide && api.container.GetContainer(activeCapIndex + 1, CommonTypesParms.containerType.CONTAINER_CAP, ref loc) &&
				api.ScalePointsFromStageToOverview(activeSlideIndex + 1, out capx, out capy, pictureBoxRoadmap1.Width, pictureBoxRoadmap1.Height,
				loc.locationX, loc.locationY, out capxs, out capys, ovMicronPerPixel, ovMicronPerPixely))
			{
				CapOverviewRect = new Rectangle(capx - radius, capy - radius, radius * 2, radius * 2);
				CapStagePosRect = new RectangleF(capxs - loc.radius, capys - loc.radius, loc.radius * 2, loc.radius * 2);
				g.DrawEllipse(Pens.Yellow, CapOverviewRect);
			}

			if (drawStagePositionMarker)
			{
				// The stage marker is a cross 12 pixels wide and high, centred on the current
				// position.
				g.DrawLine(Pens.Red, currentXPos - 6, currentYPos, currentXPos + 6, currentYPos);
				g.DrawLine(Pens.Red, currentXPos, currentYPos - 6, currentXPos, currentYPos + 6);
			}

			if (selectionInProcess)
			{
				// The drag rectangle is normalised, so it draws correctly whichever direction the
				// mouse moved.
				DrawDottedRectangle(Color.White, g, Math.Min(selectionStartPoint.X, selectionLastPoint.X), Math.Min(selectionStartPoint.Y, selectionLastPoint.Y),
					Math.Abs(selectionLastPoint.X - selectionStartPoint.X), Math.Abs(selectionLastPoint.Y - selectionStartPoint.Y));
			}
		}

		//	When MouseDown occurs on the Overview Picture box, mousepos compared with a boolean "1" for slide 1, etc.
		//	Stage moved to position based on where user clicked (takes mousemoves into consideration)
		private void pictureBoxRoadmap1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            // In mosaic mode a press only starts a selection at the pointer; the stage does not
            // move until the tiled-image menu is used.
            if (api.MosaicEnabled())
            {
                this.UpdateOverview();
                selectionInProcess = true;
                selectionStartPoint.X = e.X;
                selectionStartPoint.Y = e.Y;
                selectionLastPoint = selectionStartPoint;
                return;
            }

            if (activeSlideIndex != -1)
            {
                Point p;
                if (api != null)
                {
                    float xs, ys;
                    // The right button opens the zoom menu with the current zoom checked, and the
                    // position is kept for Remember Settings.
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        p = new Point(e.X, e.Y);
                        this._contextMenuPosition = p;
                        menuItem2.Checked = (this.zoom == 1);
                        menuItem3.Checked = (this.zoom == 2);
                        menuItem4.Checked = (this.zoom == 4);
                       	contextMenuGeneral.Show(pictureBoxRoadmap1, p);
                        return;
                    }
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    // calculate the offset for the whitespace
                    int wspacex, wspacey;
                    // On the left button the click is converted from overview pixels to slide
                    // microns and the stage is moved there. The marker and the slide's stored
                    // pixel position follow the click even when the move fails.
                    AdjustPixelsBasedOnZoomedScrolling(e.X, e.Y, out wspacex, out wspacey, false);
                    this.api.ScalePointsFromOverviewToSlide(wspacex, wspacey, pictureBoxRoadmap1.Width,
                        pictureBoxRoadmap1.Height, out xs, out ys, this.ovMicronPerPixel, this.ovMicronPerPixely);
                    if (!this.api.MoveToSlidePosition(activeSlideIndex+1, xs, ys))		//Don't forget about container indexing and control indexing!
                    {
                        MessageBox.Show("Move has been aborted, or there was a problem moving stage to this position");
                    }
                    this.api.NotifyParentForm(userControlClicks.SCANCAP_MOVED, userControlTypes.MOVEMENT, -1);

                    currentXPos = e.X;
                    currentYPos = e.Y;
                    if (activeSlideIndex == 0)
                    {
                        slide1StagePosition.X = e.X;
                        slide1StagePosition.Y = e.Y;
                        drawStagePositionMarker = true;
                    }
                    else if (activeSlideIndex == 1)
                    {
                        slide2StagePosition.X = e.X;
                        slide2StagePosition.Y = e.Y;
                        drawStagePositionMarker = true;
                    }
                    else if (activeSlideIndex == 2)
                    {
                        slide3StagePosition.X = e.X;
                        slide3StagePosition.Y = e.Y;
                        drawStagePositionMarker = true;
                    }
                    // Only in simulation is the micron position taken from the click; on hardware
                    // it is not changed here.
                    if (this.api.Simulate())
                    {
                        currentXmicron = xs;
                        currentYmicron = ys;
                    }
                    //	Redraw Image
                    pictureBoxRoadmap1.Refresh();
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
            }
            else		//No slide selected, message should be given
            {
                // Clicking with no slide selected only shows a warning.
                string msg = this.api.GetMessage(FileManager.msgID.warnMsgMoveToSlideCancelled);
                MessageBox.Show(msg);
            }
		}

		/// <summary>
		/// While dragging, both the old and the new selection rectangles are invalidated. Each is
		/// grown by a pixel on every side to cover the 2-pixel pen, so Paint erases the old outline
		/// and draws the new one without repainting the whole box.
		/// </summary>
		private void pictureBoxRoadmap1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = thisControlsCursor;
			if( selectionInProcess ) {
				int l, t, w, h;
				l = selectionStartPoint.X < selectionLastPoint.X ? selectionStartPoint.X : selectionLastPoint.X;
				t = selectionStartPoint.Y < selectionLastPoint.Y ? selectionStartPoint.Y : selectionLastPoint.Y;
				w = Math.Abs(selectionLastPoint.X - selectionStartPoint.X) + 2;
				h = Math.Abs(selectionLastPoint.Y - selectionStartPoint.Y) + 2;
				Rectangle rc = new Rectangle(l-1, t-1, w, h);
				pictureBoxRoadmap1.Invalidate(rc);
				selectionLastPoint.X = e.X;
				selectionLastPoint.Y = e.Y;
				l = selectionStartPoint.X < selectionLastPoint.X ? selectionStartPoint.X : selectionLastPoint.X;
				t = selectionStartPoint.Y < selectionLastPoint.Y ? selectionStartPoint.Y : selectionLastPoint.Y;
				w = Math.Abs(selectionLastPoint.X - selectionStartPoint.X) + 2;
				h = Math.Abs(selectionLastPoint.Y - selectionStartPoint.Y) + 2;
				rc = new Rectangle(l-1, t-1, w, h);
				pictureBoxRoadmap1.Invalidate(rc);
			}
		}

		/// <summary>
		/// Ends the drag and offers to take a tiled image of the area. The start and last points
		/// stay set for that menu handler.
		/// </summary>
		private void pictureBoxRoadmap1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( selectionInProcess ) {
				selectionInProcess = false;
				Point p = new Point( e.X, e.Y );
				this.contextMenuTiledImage.Show( this.pictureBoxRoadmap1, p );
			}
		}

		#endregion
		/// <summary>
		/// Restores the default overview file name for the active slide and discards the shown
		/// image, so the next Paint reloads and rescales it. The acquired-overview name in
		/// slideovfilename is unchanged and still takes precedence when its file exists.
		/// </summary>
		private void RedrawPictureZoomed()
		{
			if (activeSlideIndex == 0)
			{
				slidefilename = "SlideOverview1.bmp";
			}
			else if (activeSlideIndex == 1)
			{
				slidefilename = "SlideOverview2.bmp";
			}
			else if (activeSlideIndex == 2)
			{
				slidefilename = "SlideOverview3.bmp";
			}

			if( pictureBoxRoadmap1.Image != null ) {
				pictureBoxRoadmap1.Image.Dispose();
				pictureBoxRoadmap1.Image = null;
			}
			pictureBoxRoadmap1.Invalidate();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			ZoomOverview(1);
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			ZoomOverview(2);
		}

        private void menuItem4_Click(object sender, System.EventArgs e)
		{
			ZoomOverview(4);
		}

		/// <summary>
		/// Also stores the zoom for the active slide, so it is restored on return to that slide.
		/// The zoom menu is only shown when a slide is selected, so activeSlideIndex is 0 to 2
		/// here.
		/// </summary>
		private void ZoomOverview(float newzoom)
		{
			zoom = newzoom;
			redrawOverview = true;
			slideZoom[activeSlideIndex] = zoom;
			RedrawPictureZoomed();
		}

        private void menuItemOview_Click(object sender, System.EventArgs e)
		{
			AcquireOverviewImage();
		}

        private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if( api != null ) api.PlaceCap();
		}

        private void menuItem7_Click(object sender, System.EventArgs e)
		{
			if( api != null ) api.OffloadCap();
		}

        private void menuItem8_Click(object sender, System.EventArgs e)
		{
			if( api != null ) api.DisplayOptions((userControlTypes)5);
		}

		/// <summary>
		/// Takes a tiled image of the dragged area. The corners go from overview pixels to slide
		/// microns, then to stage microns by adding the slide origin. After a memory check the area
		/// is acquired, the stage is returned to its earlier position, and the result is stitched,
		/// saved with metadata and displayed. The finally block turns mosaic mode off on every
		/// exit, including cancel and the early returns.
		/// </summary>
		private void menuItemTakeTile_Click(object sender, System.EventArgs e)
		{
            try
            {
                // The image file name is asked for before any stage motion, so cancelling at that
                // prompt moves nothing.
                api.EnableMosaic(true);
                string mosaicFileName;
                if (!api.files.GetNextImageFilename(this.api.image.ImageFileExtension, true, out mosaicFileName))
                {
                    api.UpdateStatusBar("Cancelled taking tiled image.");
                    return;
                }
                string temptifname = api.files.ImageFilePath + CommonTypesParms.CommonConstants.tempTifFilename;
                CommonTypesParms.containerLocation loc;
                if (!api.container.GetLCMContainer(activeSlideIndex + 1, out loc)) return;
                float s2x, s2y;
                s2x = loc.locationX - loc.width + loc.slideOffsetLeft;
                s2y = loc.locationY - loc.height + loc.slideOffsetTop;
                // Sorting the corners makes the width and height positive whichever way the drag
                // went.
                int sx = selectionStartPoint.X < selectionLastPoint.X ? selectionStartPoint.X : selectionLastPoint.X;
                int ex = selectionStartPoint.X > selectionLastPoint.X ? selectionStartPoint.X : selectionLastPoint.X;
                int sy = selectionStartPoint.Y < selectionLastPoint.Y ? selectionStartPoint.Y : selectionLastPoint.Y;
                int ey = selectionStartPoint.Y > selectionLastPoint.Y ? selectionStartPoint.Y : selectionLastPoint.Y;

                // calculate the offset for the whitespace
                int wspacex, wspacey;
                float xs, ys, xe, ye;
                AdjustPixelsBasedOnZoomedScrolling(sx, sy, out wspacex, out wspacey, false);
                this.api.ScalePointsFromOverviewToSlide(wspacex, wspacey, pictureBoxRoadmap1.Width,
                    pictureBoxRoadmap1.Height, out xs, out ys, this.ovMicronPerPixel, this.ovMicronPerPixely);
                AdjustPixelsBasedOnZoomedScrolling(ex, ey, out wspacex, out wspacey, false);
                this.api.ScalePointsFromOverviewToSlide(wspacex, wspacey, pictureBoxRoadmap1.Width,
                    pictureBoxRoadmap1.Height, out xe, out ye, this.ovMicronPerPixel, this.ovMicronPerPixely);
                float acqWidth, acqHeight;
                acqWidth = xe - xs;
                acqHeight = ye - ys;
                // The width and height are taken before the origin is added; only the corner moves
                // to stage coordinates.
                xs += s2x;
                ys += s2y;

                api.ClearOverlay();

                //save current stage position
                float xpos1, ypos1;
                api.hardware.GetCurrentStagePosition(out xpos1, out ypos1, true);

                //calc param for the acqusition
                int tileCountW = (int)(Math.Ceiling(acqWidth / api.hardware.PixelToMicron(this.videoWidth)));
                // The tile estimate divides the area by one field and rounds up. Example: a
                // 1000-micron-wide area with a 640-pixel frame spanning 320 microns gives
                // ceil(3.125) = 4 columns.
                int tileCountH = (int)(Math.Ceiling(acqHeight / api.hardware.PixelToMicron(this.videoHeight)));
                int tileCount = tileCountW * tileCountH;
                api.UpdateStatusBarLog("MT-UC calc tiles = " + tileCount);
                // Memory is checked for the full pixel size of all tiles before acquisition
                // starts.
                if (!api.CheckMemoryForImage(this.videoWidth * tileCountW, this.videoHeight * tileCountH, false))
                {
                    string msg = api.GetMessage(FileManager.msgID.errMsgInsuffMemory);
                    MessageBox.Show(string.Format(msg, tileCount), "Insufficient Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // MicronToPixel(1) is pixels per micron and sets the stitched image's pixel size;
                // for example, a 1000-micron-wide area at 2 px per micron gives 2000 pixels.
                float micronperpix = api.hardware.MicronToPixel(1);
                string errMsg;
                string moveErrMsg;
                Image inpic = null;
                Graphics inpicG = null;
                // The tile counts computed above are replaced by the counts the acquisition
                // reports. On success, inpic and inpicG hold the stitched image.
                if (!api.TakeTiledImageOfArea(temptifname, this.videoWidth, this.videoHeight, xs, ys, acqWidth, acqHeight, stageMoveType.POS_ABSOLUTE_NO_WAIT_MOSAIC,
                    out errMsg, out tileCountW, out tileCountH, (int)(acqWidth * micronperpix), (int)(acqHeight * micronperpix), 0, 0, out inpic, out inpicG))
                {
                    //move back to where the image was taken.
                    pictureBoxRoadmap1.Invalidate();
                    api.hardware.MoveStage(stageMoveType.POS_ABSOLUTE, xpos1, ypos1, null, out moveErrMsg, true, true);
                    MessageBox.Show(errMsg);
                    return;
                }
                pictureBoxRoadmap1.Invalidate();
                // On success the stage is also returned to the saved position, before stitching
                // begins.
                api.hardware.MoveStage(stageMoveType.POS_ABSOLUTE, xpos1, ypos1, null, out errMsg, true, true);

                //now try to create the proper tif file, problem is that bmps don't have enough tag space for settings...
                api.UpdateStatusBarLog("Stitching tiled image...");
                // The helper disposes inpic and inpicG.
                this.AddImageOverlayAndMetaWithBitmapAndGraphics((Bitmap)inpic, inpicG, mosaicFileName, xs, ys, acqWidth, acqHeight, micronperpix);

                api.UpdateStatusBar("Displaying tiled image...");
                api.DisplayStaticImage(mosaicFileName);
            }
            finally
            { 
                api.UpdateStatusBar("Finished taking tiled image.");
                api.EnableMosaic(false);
            }
        }

		/// <summary>
		/// Drops a pending selection: turns mosaic mode off and repaints. Because
		/// selectionInProcess is already false, Paint no longer draws the rectangle.
		/// </summary>
		private void menuItemCancelTile_Click(object sender, System.EventArgs e)
		{
			this.api.UpdateStatusBar( "Taking tiled image cancelled.");
			this.api.EnableMosaic( false );
			this.UpdateOverview();
		}

		/// <summary>
		/// The cursor handlers for the slide buttons, label, load images and panel all set the
		/// control's cursor to thisControlsCursor.
		/// </summary>
		private void buttonSlide_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = thisControlsCursor;
		}

		private void label_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = thisControlsCursor;
		}

		private void pictureBoxL_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = thisControlsCursor;
		}

		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = thisControlsCursor;
		}

		/// <summary>
		/// After a yes answer, removes each of caps 1 to 4 only when it sits at the QC position
		/// with the same number, then refreshes the whole control.
		/// </summary>
		private void buttonCleanSlate_Click(object sender, System.EventArgs e)
		{
            DialogResult yesno = MessageBox.Show(this.api.GetMessage(FileManager.msgID.promptMoveQCCapsToLoadPos), 
                "Reset Offloaded Caps", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if( yesno == DialogResult.Yes ) {
				Container.container ct;
				ct = this.api.container.GetContainer(1, CommonTypesParms.containerType.CONTAINER_CAP);
				if( ct != null && ct.Position == CommonTypesParms.containerPosition.POS_QC_LOCATION1 ) 
					this.api.container.RemoveContainer(1, CommonTypesParms.containerType.CONTAINER_CAP, false);
				ct = this.api.container.GetContainer(2, CommonTypesParms.containerType.CONTAINER_CAP);
				if( ct != null && ct.Position == CommonTypesParms.containerPosition.POS_QC_LOCATION2 ) 
					this.api.container.RemoveContainer(2, CommonTypesParms.containerType.CONTAINER_CAP, false);
				ct = this.api.container.GetContainer(3, CommonTypesParms.containerType.CONTAINER_CAP);
				if( ct != null && ct.Position == CommonTypesParms.containerPosition.POS_QC_LOCATION3 ) 
					this.api.container.RemoveContainer(3, CommonTypesParms.containerType.CONTAINER_CAP, false);
				ct = this.api.container.GetContainer(4, CommonTypesParms.containerType.CONTAINER_CAP);
				if( ct != null && ct.Position == CommonTypesParms.containerPosition.POS_QC_LOCATION4 ) 
					this.api.container.RemoveContainer(4, CommonTypesParms.containerType.CONTAINER_CAP, false);

				this.UpdateControl();
			}
		}

		/// <summary>
		/// Asks before saving the overview defaults through the API, then reopens the general menu
		/// where it was last shown.
		/// </summary>
		private void menuItemRemSet_Click(object sender, System.EventArgs e)
		{
			DialogResult yesno = MessageBox.Show(this, "Do you want to save the current settings\nto use for acquiring overviews?", "Overview", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if( yesno == DialogResult.Yes ) {
				api.SaveDefaultsForOverview();
			}
			this.contextMenuGeneral.Show(this.pictureBoxRoadmap1, this._contextMenuPosition);
		}

		/// <summary>
		/// Each load image click forwards its 1-based position.
		/// </summary>
		private void pictureBoxL1_Click(object sender, System.EventArgs e)
		{
			pictureBoxLX_Click(1);
		}

		private void pictureBoxL2_Click(object sender, System.EventArgs e)
		{
			pictureBoxLX_Click(2);
		}

		private void pictureBoxL3_Click(object sender, System.EventArgs e)
		{
			pictureBoxLX_Click(3);
		}

		private void pictureBoxL4_Click(object sender, System.EventArgs e)
		{
			pictureBoxLX_Click(4);
		}

		/// <summary>
		/// Toggles a cap at load position loadpos. It adds one when none exists or the cap is
		/// unassigned, and removes it when it is at any load position. It refuses when a cap is on
		/// a slide or this cap is at a QC position. After a change the active cap becomes the
		/// lowest available one, or 99 for none, and the parent form then gets the cap's data if
		/// the cap still exists.
		/// </summary>
		private void pictureBoxLX_Click(int loadpos)
		{
            bool capVisible = false;
			bool capMoved = false;
			if (this.drawCapOnactiveSlide)
			{
				MessageBox.Show(api.GetMessage(FileManager.msgID.infoMsgCapDrawnOnSlide));
			} 
			else 
			{
				Container.container cont = api.container.GetContainer( loadpos, CommonTypesParms.containerType.CONTAINER_CAP );
				if( cont == null ) {
					this.api.container.AddCap( loadpos, true, true, this.CurrentCapType );
					capVisible = true;
				} 
				else 
				{
					CommonTypesParms.containerLocation loc = new CommonTypesParms.containerLocation();
					this.api.container.GetContainer("", cont.ID, CommonTypesParms.containerType.CONTAINER_CAP, out loc);
					if (loc.position == CommonTypesParms.containerPosition.POS_LOAD_POSITION1 || 
						loc.position == CommonTypesParms.containerPosition.POS_LOAD_POSITION2 || 
						loc.position == CommonTypesParms.containerPosition.POS_LOAD_POSITION3 || 
						loc.position == CommonTypesParms.containerPosition.POS_LOAD_POSITION4)
					{
						this.api.container.RemoveContainer(loadpos, CommonTypesParms.containerType.CONTAINER_CAP, false);
						capMoved = true;
					}
					else if (loc.position == CommonTypesParms.containerPosition.POS_UNASSIGNED)
					{
						this.api.container.AddCap( loadpos, true, true, this.CurrentCapType );
						capVisible = true;
					}
					else if (loc.position == CommonTypesParms.containerPosition.POS_QC_LOCATION1 ||
						loc.position == CommonTypesParms.containerPosition.POS_QC_LOCATION2 ||
						loc.position == CommonTypesParms.containerPosition.POS_QC_LOCATION3 ||
						loc.position == CommonTypesParms.containerPosition.POS_QC_LOCATION4)
					{
						string msg = api.GetMessage(FileManager.msgID.warnMsgMoveingCapAlreadyOnSlideToLoadPos);
						MessageBox.Show(msg);
					}
				}
				// The load image is shown only for an added cap; both removal and the QC warning
				// hide it.
				if (capVisible)
				{
					this.SetImageForLoadCaps(loadpos, true);
					capMoved = true;
				}
				else
				{
					this.SetImageForLoadCaps(loadpos, false);
				}
				if (capMoved)
				{
					// Starts at 99 for no cap and keeps that value when SetLowestCapIndex fails.
					int newActive = 99;
					if (this.api.container.SetLowestCapIndex(out newActive))
					{
						this.activeCapIndex = newActive;
					}
					else
					{
						activeCapIndex = 99;
					} 
				}
			}
			object paramobj = this.api.container.GetContainer(loadpos, CommonTypesParms.containerType.CONTAINER_CAP);
			if (paramobj != null)
			{
				string formatString = string.Format("Cap {0} Information", loadpos);
				api.NotifyParentForm(userControlClicks.SELECT_SLIDE, userControlTypes.MOVEMENT, paramobj, formatString);
			}
		}

		/// <summary>
		/// Each QC image press forwards its position and the image that was pressed, so the menu
		/// can tell present images from empty ones.
		/// </summary>
		private void pictureBoxO1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            ProcessOffloadClick(e, 1, pictureBoxO1);
		}

		private void pictureBoxO2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            ProcessOffloadClick(e, 2, pictureBoxO2);
		}

		private void pictureBoxO3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            ProcessOffloadClick(e, 3, pictureBoxO3);
		}

		private void pictureBoxO4_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            ProcessOffloadClick(e, 4, pictureBoxO4);
        }

        private void pictureBoxO1p_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ProcessOffloadClick(e, 1, pictureBoxO1p);
        }

        private void pictureBoxO2p_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ProcessOffloadClick(e, 2, pictureBoxO2p);
        }

        private void pictureBoxO3p_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ProcessOffloadClick(e, 3, pictureBoxO3p);
        }

        private void pictureBoxO4p_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ProcessOffloadClick(e, 4, pictureBoxO4p);
        }

        /// <summary>
        /// The left button toggles the cap at QC position qcID. Any other button opens the QC menu
        /// at the pointer and remembers qcID for it, listing Replace Cap On Slide only on images
        /// that show a present cap. In both cases the parent form then gets the cap's data if the
        /// cap exists.
        /// </summary>
        private void ProcessOffloadClick(MouseEventArgs e, int qcID, PictureBox ctrl)
        {
            if( e.Button == System.Windows.Forms.MouseButtons.Left )
            {
                ToggleCapStatus(qcID);
            }
            else
            {
                Point p = new System.Drawing.Point(e.X, e.Y);
                _selectedQCId = qcID;
                if (ctrl == this.pictureBoxO1 || ctrl == this.pictureBoxO2 ||
                    ctrl == this.pictureBoxO3 || ctrl == this.pictureBoxO4)
                {
                    if (menuItemQC2.Visible) menuItemQC2.Visible = false;
                }
                else
                {
                    if (!menuItemQC2.Visible) menuItemQC2.Visible = true;
                }
                this.contextMenuQC.Show(ctrl, p);
            }
            object paramobj = this.api.container.GetContainer(qcID, CommonTypesParms.containerType.CONTAINER_CAP);
            if (paramobj != null)
            {
                string formatString = string.Format("Cap {0} Information", qcID);
                api.NotifyParentForm(userControlClicks.SELECT_SLIDE, userControlTypes.MOVEMENT, paramobj, formatString);
            }
        }

        /// <summary>
        /// Refuses to move the active cap while a cap is drawn on a slide. Otherwise a missing or
        /// unassigned cap is added at the QC position, a cap at any QC position is removed, and a
        /// cap anywhere else, such as a load position, is refused. UpdateControl then refreshes all
        /// images and types.
        /// </summary>
        private void ToggleCapStatus(int qcID)
        {
            string msg;
            CommonTypesParms.containerLocation location;
            if (this.activeCapIndex == qcID - 1 && this.drawCapOnactiveSlide)
            {
                msg = api.GetMessage(FileManager.msgID.infoMsgCapMayNotBeMoved);
                MessageBox.Show(msg);
            }
            else if (!this.api.GetCapLocationInfo("", qcID, CommonTypesParms.containerType.CONTAINER_CAP, out location))
            {
                //cap not found, add it as an offload cap
                api.container.AddCap(qcID, true, false, this.CurrentCapType);
            }
            else if (location.position == CommonTypesParms.containerPosition.POS_QC_LOCATION1 ||
                location.position == CommonTypesParms.containerPosition.POS_QC_LOCATION2 ||
                location.position == CommonTypesParms.containerPosition.POS_QC_LOCATION3 ||
                location.position == CommonTypesParms.containerPosition.POS_QC_LOCATION4)
            {
                this.api.container.RemoveContainer(qcID, CommonTypesParms.containerType.CONTAINER_CAP, false);
            }
            else if (location.position == CommonTypesParms.containerPosition.POS_UNASSIGNED)
            {
                api.container.AddCap(qcID, true, false, this.CurrentCapType);
            }
            else
            {
                msg = api.GetMessage(FileManager.msgID.infoMsgCapMayNotBeMoved);
                MessageBox.Show(msg);
            }
            UpdateControl();
        }

        /// <summary>
        /// Moves the stage to the remembered QC position and shows that cap's data.
        /// </summary>
        private void menuItemQC1_Click(object sender, System.EventArgs e)
        {
            this.api.MoveToOffloadPosition(_selectedQCId);
            DisplayCapInfo(_selectedQCId);
        }

        private void menuItemQC2_Click(object sender, System.EventArgs e)
        {
            ReplaceCapOnSlide(_selectedQCId);
            DisplayCapInfo(_selectedQCId);
        }

        /// <summary>
        /// Returns QC cap qcId to the slide unless a cap is already on a slide. The active cap
        /// index is switched to this cap before the move and restored, with a message, if the move
        /// fails.
        /// </summary>
        private void ReplaceCapOnSlide(int qcId)
        {
            if (this.drawCapOnactiveSlide)
            {
                string msg = api.GetMessage(FileManager.msgID.warnMsgCapOnSlideReselectCap);
                MessageBox.Show(msg);
                return;
            }
            int oldIndex = this.activeCapIndex;
            this.activeCapIndex = qcId - 1;
            string failMesg;
            if (!this.api.MoveOffloadCapToSlide(qcId, out failMesg))
            {
                this.activeCapIndex = oldIndex;
                MessageBox.Show(failMesg);
            }
        }

        /// <summary>
        /// Sends the cap's data to the parent form only when the cap exists.
        /// </summary>
        private void DisplayCapInfo(int qcId)
        {
            Container.container ctOffload = api.container.GetContainer(qcId, CommonTypesParms.containerType.CONTAINER_CAP);
            if (ctOffload != null)
            {
                string formatString = string.Format("Cap {0} Information", qcId);
                api.NotifyParentForm(userControlClicks.SELECT_SLIDE, userControlTypes.MOVEMENT, ctOffload, formatString);
            }
        }

        /// <summary>
        /// Keeps MEM and FRM exclusive for slide A: if FRM is checked, it is cleared and MEM
        /// checked. The pair is then written to container 1 and re-read from it if writing fails.
        /// </summary>
        private void checkBoxAMEM_Click(object sender, System.EventArgs e)
		{
			if (checkBoxAFRM.Checked == true )
			{
				checkBoxAFRM.Checked = false;
				checkBoxAMEM.Checked = true;
			}

            if( !processSlideType(checkBoxAMEM.Checked, checkBoxAFRM.Checked, 1) ) {
                GetSlideType(1);
            }
		}

		private void checkBoxAFRM_Click(object sender, System.EventArgs e)
		{
			if (checkBoxAMEM.Checked == true)
			{
				checkBoxAMEM.Checked = false;
				checkBoxAFRM.Checked = true;
			}
            if( !processSlideType(checkBoxAMEM.Checked, checkBoxAFRM.Checked, 1) ) {
                GetSlideType(1);
            }
		}

		/// <summary>
		/// Same for slide B. With standard check boxes the click has already toggled the clicked
		/// box, so this code sees the new state.
		/// </summary>
		private void checkBoxBMEM_Click(object sender, System.EventArgs e)
		{
			if (checkBoxBFRM.Checked == true)
			{
				checkBoxBFRM.Checked = false;
				checkBoxBMEM.Checked = true;
			}
			if( !processSlideType(checkBoxBMEM.Checked, checkBoxBFRM.Checked, 2) ) {
                GetSlideType(2);
            }
		}

		private void checkBoxBFRM_Click(object sender, System.EventArgs e)
		{
			if (checkBoxBMEM.Checked == true)
			{
				checkBoxBMEM.Checked = false;
				checkBoxBFRM.Checked = true;
			}
			if( !processSlideType(checkBoxBMEM.Checked, checkBoxBFRM.Checked, 2) ) {
                GetSlideType(2);
            }
		}

		/// <summary>
		/// Same for slide C.
		/// </summary>
		private void checkBoxCMEM_Click(object sender, System.EventArgs e)
		{
			if (checkBoxCFRM.Checked == true)
			{
				checkBoxCFRM.Checked = false;
				checkBoxCMEM.Checked = true;
			}
			if( !processSlideType(checkBoxCMEM.Checked, checkBoxCFRM.Checked, 3) ) {
                GetSlideType(3);
            }
		}

		private void checkBoxCFRM_Click(object sender, System.EventArgs e)
		{
			if (checkBoxCMEM.Checked == true)
			{
				checkBoxCMEM.Checked = false;
				checkBoxCFRM.Checked = true;
			}
			if (!processSlideType(checkBoxCMEM.Checked, checkBoxCFRM.Checked, 3))
			{
                GetSlideType(3);
			}
		}

		/// <summary>
		/// Writes the check box state to the LCM container at position: FRM wins over MEM, and
		/// neither gives unknown. Nothing is written when the container is missing, and the
		/// overview is repainted only after a write.
		/// </summary>
		private bool processSlideType(bool bMEM, bool bFRM, int position)
		{
			bool ok = true;
			if (ok == true )
			{
				Container.container ctObj = api.container.GetLCMContainer(position);
				//We can reset these inside the containers
				if (ctObj != null)
				{
					if (bFRM) ctObj.MaterialType = materialType.SLIDE_TYPE_FRM;
					else if (bMEM ) ctObj.MaterialType = materialType.SLIDE_TYPE_MEM;
					else ctObj.MaterialType = materialType.SLIDE_TYPE_UNKNOWN;

					pictureBoxRoadmap1.Refresh();
				}
			} 
			else 
			{
                string errMsg = api.GetMessage(FileManager.msgID.warnMsgCantChangeGreaseType);
				MessageBox.Show(string.Format(errMsg, SlideNames[position-1]));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets a slide's two type boxes from its container's material type. Both are cleared when
		/// the container is missing or of another type, and any position other than 1 or 2 updates
		/// slide C.
		/// </summary>
		private void GetSlideType(int position)
		{
            bool bFRM = false;
            bool bMEM = false;
            Container.container ctObj = api.container.GetLCMContainer(position);
            if (ctObj != null)
            {
                if (ctObj.MaterialType == materialType.SLIDE_TYPE_FRM) bFRM = true;
                else if (ctObj.MaterialType == materialType.SLIDE_TYPE_MEM) bMEM = true;
            }

            if (position == 1)	
			{
				checkBoxAFRM.Checked = bFRM;
				checkBoxAMEM.Checked = bMEM;
			} 
			else if (position == 2)
			{
				checkBoxBFRM.Checked = bFRM;
				checkBoxBMEM.Checked = bMEM;
			} 
			else 
			{
				checkBoxCFRM.Checked = bFRM;
				checkBoxCMEM.Checked = bMEM;
			}
		}

		/// <summary>
		/// Each radio button sets the cap type and applies it to all existing caps.
		/// </summary>
		private void radioButtonMacro_Click(object sender, System.EventArgs e)
		{
            CurrentCapType = materialType.SLIDE_TYPE_MACRO;
            processCapTypeChange();
		}

		private void radioButtonHS_Click(object sender, System.EventArgs e)
		{
			CurrentCapType = materialType.SLIDE_TYPE_HIGHSPEED;
            processCapTypeChange();
		}

        /// <summary>
        /// Applies CurrentCapType to those of caps 1 to 4 that exist and to the container default,
        /// then repaints the overview when a slide is selected. It always returns true.
        /// </summary>
        private bool processCapTypeChange()
        {
            for (int loop = 0; loop < 4; loop++)
            {
                Container.container ctObj = api.container.GetContainer(loop+1, CommonTypesParms.containerType.CONTAINER_CAP);
                //We can reset these inside the containers
                if (ctObj != null)
                {
                    ctObj.MaterialType = CurrentCapType;
                }
            }
            api.container.MaterialType = CurrentCapType;
            if (activeSlideIndex >= 0) pictureBoxRoadmap1.Refresh();
            return true;

		}
		//Returns the material type parameter for caps (microscope or highspeed).
		private void GetCapType()
		{
			// The loop stops at the first existing cap, so cap 1's type decides when cap 1 is
			// present. With no caps, the radio buttons and CurrentCapType are unchanged, and any
			// type other than high speed selects Micro.
			for (int loop=0; loop<4; loop++)
			{
				Container.container ctObj = api.container.GetContainer(loop+1, CommonTypesParms.containerType.CONTAINER_CAP);
				if (ctObj != null)
				{
					if (ctObj.MaterialType == materialType.SLIDE_TYPE_HIGHSPEED)
					{
						CurrentCapType = ctObj.MaterialType;
						radioButtonHS.Checked = true;		//the first cap found has HS parameters
                    } else {
                        CurrentCapType = materialType.SLIDE_TYPE_MACRO;
						radioButtonMacro.Checked = true;
					}
                    break;
				}
			}
		}
	}
}
