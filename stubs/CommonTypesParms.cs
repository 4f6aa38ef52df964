// Stand-in for the host program's shared types (CommonTypesParms): only what the control uses.
using System;

namespace CommonTypesParms
{
    public enum containerType { CONTAINER_CAP, CONTAINER_SLIDE }

    public enum containerPosition
    {
        POS_UNASSIGNED,
        POS_LOAD_POSITION1, POS_LOAD_POSITION2, POS_LOAD_POSITION3, POS_LOAD_POSITION4,
        POS_QC_LOCATION1, POS_QC_LOCATION2, POS_QC_LOCATION3, POS_QC_LOCATION4,
        LCM_SLIDE1, LCM_SLIDE2, LCM_SLIDE3
    }

    // SLIDE_TYPE_MACRO is the default: the control starts with Micro chosen and CurrentCapType unset.
    public enum materialType
    {
        SLIDE_TYPE_MACRO, SLIDE_TYPE_HIGHSPEED,
        SLIDE_TYPE_UNKNOWN, SLIDE_TYPE_AMEM, SLIDE_TYPE_MEM, SLIDE_TYPE_FRM
    }

    public enum stageMoveType { POS_ABSOLUTE, POS_ABSOLUTE_NO_WAIT_MOSAIC, RELATIVE }

    public enum userControlClicks { SELECT_SLIDE, SCANCAP_MOVED }

    public enum userControlTypes { MOVEMENT }

    /// <summary>Where a container sits, in stage microns.</summary>
    public struct containerLocation
    {
        public containerPosition position;
        public float locationX, locationY;      // a cap's centre; a slide's corner of highest x and y
        public float width, height;
        public float radius;
        public float slideOffsetLeft, slideOffsetTop;
    }

    /// <summary>The values stored with a saved image.</summary>
    public class ImagePropValues
    {
        public float stagex, stagey;
        public float micronPerPixel;
    }

    public static class CommonConstants
    {
        public const string tempTifFilename = "TiledImageTemp.tif";
    }
}
