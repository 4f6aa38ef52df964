// Stand-in for the host program's container manager (Container): the caps and the slides of the stage insert.
using System;
using System.Collections.Generic;
using CommonTypesParms;

namespace Container
{
    /// <summary>A cap or a slide.</summary>
    public class container
    {
        public int ID;
        public materialType MaterialType;
        public containerPosition Position;
        public int ContainerType = 1;           // slides: 2 is a container whose slide type is fixed
        public float X, Y;                      // caps: the place on the slide, kept while the cap is at QC
        public containerPosition Slide;         // caps: the slide that place is on
    }

    /// <summary>
    /// Caps 1 to GetNumberOfContainers() at their load positions, QC stations or on a slide; slides 1 to 3,
    /// absent where the stage insert says so. Stage microns: slide n spans x 20000-95000, y 30000n-20000 to 30000n+5000.
    /// </summary>
    public class ContainerManager
    {
        public const float SlideWidth = 75000, SlideHeight = 25000, CapRadius = 2500;
        public const float MarginTop = 1500, MarginBottom = 1500, MarginLeft = 15000, MarginRight = 2000;
        public const float LoadX = 110000, QCX = 5000;     // station n at y = 20000n - 10000

        public FileManager.StageInsertInfo Insert = new FileManager.StageInsertInfo();
        public materialType MaterialType = materialType.SLIDE_TYPE_MACRO;     // the type of caps added from now on
        internal int ActiveCap = 99;                                             // 0-based, 99: none
        readonly Dictionary<int, container> caps = new Dictionary<int, container>();
        readonly container[] slides = { new container { ID = 1, MaterialType = materialType.SLIDE_TYPE_UNKNOWN },
            new container { ID = 2, MaterialType = materialType.SLIDE_TYPE_UNKNOWN }, new container { ID = 3, MaterialType = materialType.SLIDE_TYPE_UNKNOWN } };

        public int GetNumberOfContainers() { return Insert.CapPositions; }

        public container GetContainer(int id, containerType type)
        {
            if (type == containerType.CONTAINER_SLIDE) return GetLCMContainer(id);
            container c;
            caps.TryGetValue(id, out c);
            return c;
        }

        public bool GetContainer(int id, containerType type, ref containerLocation loc)
        {
            if (type == containerType.CONTAINER_SLIDE) return GetLCMContainer(id, out loc);
            container c = GetContainer(id, type);
            if (c == null) return false;
            loc = new containerLocation { position = c.Position, radius = CapRadius, locationX = c.X, locationY = c.Y };
            if (c.Position >= containerPosition.POS_LOAD_POSITION1 && c.Position <= containerPosition.POS_QC_LOCATION4)
            {
                int station = (c.Position - containerPosition.POS_LOAD_POSITION1) % 4 + 1;
                loc.locationX = c.Position < containerPosition.POS_QC_LOCATION1 ? LoadX : QCX;
                loc.locationY = 20000 * station - 10000;
            }
            return true;
        }

        public bool GetContainer(string name, int id, containerType type, out containerLocation loc)
        {
            loc = new containerLocation();
            return GetContainer(id, type, ref loc);
        }

        public void AddCap(int id, bool create, bool atLoad, materialType type)
        {
            containerPosition first = atLoad ? containerPosition.POS_LOAD_POSITION1 : containerPosition.POS_QC_LOCATION1;
            caps[id] = new container { ID = id, MaterialType = type, Position = first + (id - 1) };
        }

        public void RemoveContainer(int id, containerType type, bool keep)
        {
            caps.Remove(id);
            if (ActiveCap == id - 1) ActiveCap = 99;
        }

        /// <summary>Makes the lowest cap at a load position the active cap; false when there is none.</summary>
        public bool SetLowestCapIndex(out int index)
        {
            ActiveCap = 99;
            for (int id = 1; id <= GetNumberOfContainers() && ActiveCap == 99; id++)
            {
                container c = GetContainer(id, containerType.CONTAINER_CAP);
                if (c != null && c.Position >= containerPosition.POS_LOAD_POSITION1 && c.Position <= containerPosition.POS_LOAD_POSITION4)
                    ActiveCap = id - 1;
            }
            index = ActiveCap;
            return ActiveCap != 99;
        }

        public int GetActiveCapIndex() { return ActiveCap; }

        /// <summary>The cap that sits on a slide, or null.</summary>
        internal container CapOnSlide()
        {
            foreach (container c in caps.Values)
                if (c.Position >= containerPosition.LCM_SLIDE1) return c;
            return null;
        }

        public container GetLCMContainer(int position)
        {
            int[] present = { Insert.Container1, Insert.Container2, Insert.Container3 };
            return position >= 1 && position <= 3 && present[position - 1] > 0 ? slides[position - 1] : null;
        }

        public bool GetLCMContainer(int position, out containerLocation loc)
        {
            loc = new containerLocation { position = containerPosition.LCM_SLIDE1 + (position - 1), width = SlideWidth, height = SlideHeight,
                locationX = 95000, locationY = 30000 * position + 5000, slideOffsetLeft = MarginLeft, slideOffsetTop = MarginTop };
            return GetLCMContainer(position) != null;
        }

        public string GetLCMContainerString(int position) { return GetLCMContainer(position) == null ? "" : "Slide"; }

        public int GetLCMContainerType(int position)
        {
            container c = GetLCMContainer(position);
            return c == null ? 0 : c.ContainerType;
        }

        /// <summary>The margins around a slide's usable area, the same for every slide and type.</summary>
        public void GetLCMOffsets(int position, out float top, out float bottom, out float left, out float right, bool microns)
        {
            top = MarginTop; bottom = MarginBottom; left = MarginLeft; right = MarginRight;
        }

        public void GetSlideOffsets(materialType type, out float top, out float bottom, out float left, out float right, bool microns)
        {
            GetLCMOffsets(1, out top, out bottom, out left, out right, microns);
        }

        public void GetSlideInfo(int position, out float usedWidth, out float usedHeight, out float width, out float height)
        {
            width = SlideWidth;
            height = SlideHeight;
            usedWidth = width - MarginLeft - MarginRight;
            usedHeight = height - MarginTop - MarginBottom;
        }

        /// <summary>The present slide that holds the stage point (x, y), 0 for none.</summary>
        public bool GetSlideIDAtPosition(float x, float y, out int slideid)
        {
            for (slideid = 1; slideid <= 3; slideid++)
            {
                containerLocation loc;
                if (GetLCMContainer(slideid, out loc) && x >= loc.locationX - loc.width && x <= loc.locationX
                    && y >= loc.locationY - loc.height && y <= loc.locationY) return true;
            }
            slideid = 0;
            return false;
        }

        public FileManager.StageInsertInfo GetStageInsertInfo() { return Insert; }
    }
}
