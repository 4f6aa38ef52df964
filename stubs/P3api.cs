// Stand-in for the host program's API object (P3API): its stage, camera, image saving and cap handling.
// Stage and camera are a device: the stage keeps a position within its travel, the camera's frames are plain
// images coloured by the stage position. What the host would show is written to standard output.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CommonTypesParms;
using FileManager;

namespace P3API
{
    public class P3CheckBox : CheckBox { }

    public class P3api
    {
        public Container.ContainerManager container = new Container.ContainerManager();
        public Hardware hardware;
        public ImageSettings image = new ImageSettings();
        public Files files = new Files();
        public bool usingTiledImageTempFile;

        public bool simulation;                                      // Simulate(): the stage is not read back
        public long MaxImageBytes = 128L * 1024 * 1024;              // the largest image CheckMemoryForImage allows
        public List<RectangleF> DrawingItems = new List<RectangleF>();  // the user's drawing items, in stage microns
        bool mosaic;

        /// <summary>Raised after an operation that moved the stage or a cap, or switched mosaic mode.</summary>
        public event EventHandler Changed;

        public P3api() { hardware = new Hardware(this); }

        internal void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        public string GetMessage(msgID id)
        {
            switch (id)
            {
                case msgID.errMsgSlideNotSelected: return "No slide is selected. Choose a slide first.";
                case msgID.errMsgInsuffMemory: return "Not enough memory for an image of {0} tiles. Select a smaller area.";
                case msgID.warnMsgMoveToSlideCancelled: return "No slide is selected: the move was cancelled.";
                case msgID.warnMsgCantChangeGreaseType: return "The type of slide {0} can't be changed.";
                case msgID.warnMsgCapOnSlideReselectCap: return "A cap is on the slide. Move it to its QC station first.";
                case msgID.warnMsgMoveingCapAlreadyOnSlideToLoadPos: return "This cap is at its QC station and can't go back to its load position.";
                case msgID.infoMsgCapDrawnOnSlide: return "A cap is on the slide: the load positions can't be changed now.";
                case msgID.infoMsgCapMayNotBeMoved: return "This cap may not be moved.";
                case msgID.promptMoveQCCapsToLoadPos: return "Remove the caps from the QC stations?";
                default: return id.ToString();
            }
        }

        public void NotifyParentForm(userControlClicks click, userControlTypes type, object data, string text)
        {
            Console.WriteLine("NotifyParentForm {0} {1}: {2}", click, type, text);
        }

        public void NotifyParentForm(userControlClicks click, userControlTypes type, int value)
        {
            Console.WriteLine("NotifyParentForm {0} {1}: {2}", click, type, value);
        }

        public void UpdateStatusBar(string text) { Console.WriteLine("Status: " + text); }
        public void UpdateStatusBarLog(string text) { Console.WriteLine("Log: " + text); }
        public void DisplayStaticImage(string filename) { Console.WriteLine("DisplayStaticImage " + filename); }
        public void DisplayOptions(userControlTypes type) { Console.WriteLine("DisplayOptions " + type); }
        public void UpdateOverlay() { Console.WriteLine("UpdateOverlay"); }
        public void ClearOverlay() { Console.WriteLine("ClearOverlay"); }

        public bool Simulate() { return simulation; }
        public bool MosaicEnabled() { return mosaic; }

        public void EnableMosaic(bool on)
        {
            mosaic = on;
            OnChanged();
        }

        /// <summary>The corner of a present slide's usable area, in stage microns.</summary>
        bool GetSlideOrigin(int slide, out float x, out float y)
        {
            containerLocation loc;
            bool present = container.GetLCMContainer(slide, out loc);
            x = loc.locationX - loc.width + loc.slideOffsetLeft;
            y = loc.locationY - loc.height + loc.slideOffsetTop;
            return present;
        }

        /// <summary>Moves to (xs, ys) microns from the slide's usable-area corner; false off that area.</summary>
        public bool MoveToSlidePosition(int slide, float xs, float ys)
        {
            float x, y, usedWidth, usedHeight, width, height;
            string err;
            container.GetSlideInfo(slide, out usedWidth, out usedHeight, out width, out height);
            if (!GetSlideOrigin(slide, out x, out y) || xs < 0 || ys < 0 || xs > usedWidth || ys > usedHeight
                || !hardware.Goto(x + xs, y + ys, out err)) return false;
            Console.WriteLine("Stage moved to slide {0} at {1:0}, {2:0} um", slide, xs, ys);
            OnChanged();
            return true;
        }

        public bool MoveToCenterOfSlide(int slide)
        {
            float usedWidth, usedHeight, width, height;
            container.GetSlideInfo(slide, out usedWidth, out usedHeight, out width, out height);
            return MoveToSlidePosition(slide, usedWidth / 2, usedHeight / 2);
        }

        public void MoveToOffloadPosition(int qc)
        {
            string err;
            hardware.Goto(Container.ContainerManager.QCX, 20000 * qc - 10000, out err);
            Console.WriteLine("Stage moved to QC station " + qc);
            OnChanged();
        }

        /// <summary>The active cap, from its load position onto the slide under the stage, at the stage position.</summary>
        public void PlaceCap()
        {
            Container.container cap = container.GetContainer(container.ActiveCap + 1, containerType.CONTAINER_CAP);
            int slide;
            if (cap == null || cap.Position > containerPosition.POS_LOAD_POSITION4 || container.CapOnSlide() != null
                || !container.GetSlideIDAtPosition(hardware.x, hardware.y, out slide))
            {
                Console.WriteLine("PlaceCap: no cap at a load position, a cap already on a slide, or the stage not over a slide");
                return;
            }
            cap.Slide = cap.Position = containerPosition.LCM_SLIDE1 + (slide - 1);
            cap.X = hardware.x;
            cap.Y = hardware.y;
            Console.WriteLine("Cap {0} placed on slide {1}", cap.ID, slide);
            OnChanged();
        }

        /// <summary>The cap on the slide to its QC station; the next cap at a load position becomes active.</summary>
        public void OffloadCap()
        {
            Container.container cap = container.CapOnSlide();
            if (cap == null)
            {
                Console.WriteLine("OffloadCap: no cap on a slide");
                return;
            }
            cap.Position = containerPosition.POS_QC_LOCATION1 + (cap.ID - 1);
            int next;
            container.SetLowestCapIndex(out next);
            Console.WriteLine("Cap {0} moved to its QC station", cap.ID);
            OnChanged();
        }

        /// <summary>The cap at QC station qc back to its place on its slide, as the active cap.</summary>
        public bool MoveOffloadCapToSlide(int qc, out string msg)
        {
            Container.container cap = container.GetContainer(qc, containerType.CONTAINER_CAP);
            if (cap == null || cap.Position != containerPosition.POS_QC_LOCATION1 + (qc - 1) || cap.Slide == containerPosition.POS_UNASSIGNED)
            {
                msg = "There is no cap from a slide at QC station " + qc + ".";
                return false;
            }
            if (container.CapOnSlide() != null)
            {
                msg = "A cap is already on the slide.";
                return false;
            }
            cap.Position = cap.Slide;
            container.ActiveCap = qc - 1;
            msg = "";
            Console.WriteLine("Cap {0} replaced on the slide", qc);
            OnChanged();
            return true;
        }

        public bool GetCapLocationInfo(string name, int id, containerType type, out containerLocation loc)
        {
            return container.GetContainer(name, id, type, out loc);
        }

        /// <summary>Keeps the current image settings as the ones to acquire overviews with.</summary>
        public void SaveDefaultsForOverview()
        {
            string filename = Path.Combine(files.SettingsPath, "OverviewDefaults.xml");
            using (StreamWriter w = new StreamWriter(filename))
                new XmlSerializer(typeof(ImagePropValues)).Serialize(w, GetImagePropValues());
            Console.WriteLine("Overview defaults saved to " + filename);
        }

        public void ScalePointsFromOverviewToSlide(int x, int y, int width, int height, out float xs, out float ys,
            float micronPerPixelX, float micronPerPixelY)
        {
            xs = x * micronPerPixelX;
            ys = y * micronPerPixelY;
        }

        /// <summary>A stage point to overview pixels and to microns from the slide's usable-area corner; false off that slide.</summary>
        public bool ScalePointsFromStageToOverview(int slide, out int x, out int y, int width, int height, float stagex, float stagey,
            out float xs, out float ys, float micronPerPixelX, float micronPerPixelY)
        {
            float ox, oy;
            int at;
            GetSlideOrigin(slide, out ox, out oy);
            xs = stagex - ox;
            ys = stagey - oy;
            x = (int)Math.Round(xs / micronPerPixelX);
            y = (int)Math.Round(ys / micronPerPixelY);
            return container.GetSlideIDAtPosition(stagex, stagey, out at) && at == slide;
        }

        public void GetZoomFactor(out float mag, out float adapterMag, out float standMag, out float cTubeMag, out float totalMag)
        {
            mag = hardware.Magnification;
            adapterMag = standMag = cTubeMag = 1;
            totalMag = mag;
        }

        public void GetVideoDimensions(out int left, out int top, out int width, out int height)
        {
            left = top = 0;
            width = hardware.VideoWidth;
            height = hardware.VideoHeight;
        }

        /// <summary>
        /// The overview of a slide: the stage steps over the usable area by the field of the 2X objective, and each
        /// frame is drawn into a bitmap four times the overview box, at the scale that fits the area into it.
        /// </summary>
        public bool TakeTiledImage(int slideid, string filename, int videoWidth, int videoHeight, out string errMsg, bool wait)
        {
            float ox, oy, usedWidth, usedHeight, width, height;
            if (!GetSlideOrigin(slideid, out ox, out oy))
            {
                errMsg = "Slide " + slideid + " is not in the stage insert.";
                return false;
            }
            container.GetSlideInfo(slideid, out usedWidth, out usedHeight, out width, out height);
            stageSerializer settings;
            using (FileStream fs = File.OpenRead(files.GetXMLFilename(XMLFile.STAGE_SETTINGS_CONFIG, false)))
                settings = (stageSerializer)new XmlSerializer(typeof(stageSerializer)).Deserialize(fs);
            float fieldWidth = videoWidth / Math.Abs(settings.CoefficientObjective2X);
            float fieldHeight = videoHeight / Math.Abs(settings.CoefficientObjective2X);
            int imageWidth = container.Insert.OverviewWidth * 4, imageHeight = container.Insert.OverviewHeight * 4;
            float micronPerPixel = Math.Max(usedWidth / imageWidth, usedHeight / imageHeight);
            int tileWidth = (int)(fieldWidth / micronPerPixel), tileHeight = (int)(fieldHeight / micronPerPixel);
            using (Bitmap overview = new Bitmap(imageWidth, imageHeight))
            using (Graphics g = Graphics.FromImage(overview))
            {
                if (!ScanTiles(g, ox, oy, fieldWidth, fieldHeight, (int)Math.Ceiling(usedWidth / fieldWidth), (int)Math.Ceiling(usedHeight / fieldHeight),
                    videoWidth, videoHeight, tileWidth, tileHeight, out errMsg)) return false;
                overview.Save(filename, ImageFormat.Bmp);
            }
            errMsg = "";
            Console.WriteLine("Overview of slide {0} written to {1}", slideid, filename);
            OnChanged();
            return true;
        }

        /// <summary>
        /// Steps the stage over the area (x, y, width, height in stage microns) by the current field, and hands back
        /// the frames stitched at the camera's scale into a bitmap of pixelWidth x pixelHeight, with its Graphics.
        /// </summary>
        public bool TakeTiledImageOfArea(string tempFilename, int videoWidth, int videoHeight, float x, float y, float width, float height,
            stageMoveType moveType, out string errMsg, out int tilesX, out int tilesY, int pixelWidth, int pixelHeight, int left, int top,
            out Image picture, out Graphics pictureGraphics)
        {
            picture = null;
            pictureGraphics = null;
            float fieldWidth = hardware.PixelToMicron(videoWidth), fieldHeight = hardware.PixelToMicron(videoHeight);
            tilesX = (int)Math.Ceiling(width / fieldWidth);
            tilesY = (int)Math.Ceiling(height / fieldHeight);
            if (pixelWidth <= 0 || pixelHeight <= 0)
            {
                errMsg = "The selected area is empty.";
                return false;
            }
            Bitmap stitched = new Bitmap(pixelWidth, pixelHeight);
            Graphics g = Graphics.FromImage(stitched);
            if (!ScanTiles(g, x, y, fieldWidth, fieldHeight, tilesX, tilesY, videoWidth, videoHeight, videoWidth, videoHeight, out errMsg))
            {
                g.Dispose();
                stitched.Dispose();
                return false;
            }
            picture = stitched;
            pictureGraphics = g;
            errMsg = "";
            Console.WriteLine("Tiled image of {0} x {1} tiles taken", tilesX, tilesY);
            OnChanged();
            return true;
        }

        /// <summary>
        /// Steps the stage over tilesX x tilesY fields from the corner (x, y), drawing each frame into g at tileWidth x tileHeight;
        /// false with a message past the stage's travel.
        /// </summary>
        bool ScanTiles(Graphics g, float x, float y, float fieldWidth, float fieldHeight, int tilesX, int tilesY,
            int videoWidth, int videoHeight, int tileWidth, int tileHeight, out string errMsg)
        {
            errMsg = "";
            for (int j = 0; j < tilesY; j++)
                for (int i = 0; i < tilesX; i++)
                {
                    if (!hardware.Goto(x + (i + 0.5f) * fieldWidth, y + (j + 0.5f) * fieldHeight, out errMsg)) return false;
                    using (Bitmap frame = hardware.GrabFrame(videoWidth, videoHeight))
                        g.DrawImage(frame, i * tileWidth, j * tileHeight, tileWidth, tileHeight);
                }
            return true;
        }

        /// <summary>Whether a 24-bit image of width x height pixels stays within MaxImageBytes.</summary>
        public bool CheckMemoryForImage(int width, int height, bool quiet)
        {
            return (long)width * height * 3 <= MaxImageBytes;
        }

        public ImagePropValues GetImagePropValues()
        {
            return new ImagePropValues { stagex = hardware.x, stagey = hardware.y, micronPerPixel = hardware.PixelToMicron(1) };
        }
    }

    /// <summary>The stage (a position within its travel, in microns) and the camera on the current objective.</summary>
    public class Hardware
    {
        public float x = 60000, y = 50000;
        public float TravelX = 120000, TravelY = 100000;
        public float PixelsPerMicron = 0.2f, Magnification = 4;
        public int VideoWidth = 640, VideoHeight = 480;
        readonly P3api api;

        public Hardware(P3api api) { this.api = api; }

        public float MicronToPixel(float microns) { return microns * PixelsPerMicron; }
        public float PixelToMicron(float pixels) { return pixels / PixelsPerMicron; }

        public void GetCurrentStagePosition(out float xpos, out float ypos, bool microns)
        {
            xpos = x;
            ypos = y;
        }

        public void GetCurrentStagePositionEx(out float xpos, out float ypos, bool microns, bool wait)
        {
            GetCurrentStagePosition(out xpos, out ypos, microns);
        }

        public bool MoveStage(stageMoveType type, float xpos, float ypos, object callback, out string errMsg, bool microns, bool wait)
        {
            if (type == stageMoveType.RELATIVE)
            {
                xpos += x;
                ypos += y;
            }
            if (!Goto(xpos, ypos, out errMsg)) return false;
            api.OnChanged();
            return true;
        }

        /// <summary>Moves the stage without telling the host; false past the travel.</summary>
        internal bool Goto(float xpos, float ypos, out string errMsg)
        {
            errMsg = "";
            if (xpos < 0 || ypos < 0 || xpos > TravelX || ypos > TravelY)
            {
                errMsg = string.Format("{0:0}, {1:0} um is past the stage's travel.", xpos, ypos);
                return false;
            }
            x = xpos;
            y = ypos;
            return true;
        }

        /// <summary>A camera frame: a plain image whose colour follows the stage position.</summary>
        internal Bitmap GrabFrame(int width, int height)
        {
            Bitmap frame = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(frame))
                g.Clear(Color.FromArgb(255, 140 + (int)(x / 1000) % 100, 110, 140 + (int)(y / 1000) % 100));
            return frame;
        }
    }

    /// <summary>The image settings and image saving.</summary>
    public class ImageSettings
    {
        public int numberTiledXImages, numberTiledYImages;          // 0: the control works the tile counts out
        public bool SaveImageWithOverlay = true;
        public string ImageFileExtension = ".tif";

        /// <summary>Saves a TIFF and its values in an XML file beside it (filename + ".xml").</summary>
        public void SaveImageToFile(string filename, Bitmap bitmap, ImagePropValues values)
        {
            bitmap.Save(filename, ImageFormat.Tiff);
            using (StreamWriter w = new StreamWriter(filename + ".xml"))
                new XmlSerializer(typeof(ImagePropValues)).Serialize(w, values);
        }

        /// <summary>libgdiplus refuses property items, so the values ride on the image's Tag, which no saved file keeps.</summary>
        public void AddPropertyItems(ref Image picture, ImagePropValues values)
        {
            picture.Tag = values;
        }
    }
}
