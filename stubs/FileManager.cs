// Stand-in for the host program's file manager (FileManager): settings files, image file names and message ids.
using System;
using System.IO;

namespace FileManager
{
    public enum msgID
    {
        errMsgSlideNotSelected, errMsgInsuffMemory, warnMsgMoveToSlideCancelled, warnMsgCantChangeGreaseType,
        warnMsgCapOnSlideReselectCap, warnMsgMoveingCapAlreadyOnSlideToLoadPos, infoMsgCapDrawnOnSlide,
        infoMsgCapMayNotBeMoved, promptMoveQCCapsToLoadPos
    }

    public enum XMLFile { STAGE_SETTINGS_CONFIG }

    /// <summary>What the stage insert holds: slides 1 to 3 (1 present, 0 absent), cap positions, overview size.</summary>
    public class StageInsertInfo
    {
        public int Container1 = 1, Container2 = 1, Container3 = 1;
        public int CapPositions = 4;
        public string ContainerTag = "Slides";
        public int OverviewWidth = 480, OverviewHeight = 160;
    }

    /// <summary>The stage settings file.</summary>
    public class stageSerializer
    {
        public float CoefficientObjective2X;       // pixels per micron of the 2X objective, negative: the image is mirrored
    }

    public class Files
    {
        public string SettingsPath = AppDomain.CurrentDomain.BaseDirectory;
        public string ImageFilePath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;

        public string GetXMLFilename(XMLFile file, bool create)
        {
            return Path.Combine(SettingsPath, "StageSettings.xml");
        }

        /// <summary>The first unused name Image0001, Image0002, ... in ImageFilePath.</summary>
        public bool GetNextImageFilename(string extension, bool create, out string filename)
        {
            int n = 1;
            while (File.Exists(filename = ImageFilePath + "Image" + n.ToString("0000") + extension)) n++;
            return true;
        }
    }
}
