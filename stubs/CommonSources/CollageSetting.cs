// Stand-in: a small working replacement of the maker's collage library (CommonSources.CollageSetting), which no
// registry serves. Only the members ElvaFen's CollageWrapper calls. It really scatters the photos that were added
// over the page: each photo keeps its proportions, is turned by a few degrees and lies wholly inside the page;
// every calculation gives a new arrangement.
using System;
using System.Collections.Generic;

namespace CommonSources
{
    public class CollageSetting
    {
        public enum COLLAGE_TYPE_N
        {
            COLLAGE_TYPE_8,
            COLLAGE_TYPE_20,
            COLLAGE_TYPE_MAX,
        }

        public enum ERROR_T
        {
            ERROR_NONE,
            ERROR_INVALID_PARAMETER,
            ERROR_INVALID_SEQUENCE,
            ERROR_OVER_CAPACITY,
            ERROR_NOT_FOUND,
        }

        // The largest turn, in degrees, either way.
        private const int MaxAngle = 8;

        private class Placement
        {
            public uint Width;
            public uint Height;
            public int X;
            public int Y;
            public uint BoundWidth;
            public uint BoundHeight;
            public uint Rotate;
        }

        private static readonly Random _random = new Random();

        private COLLAGE_TYPE_N _type = COLLAGE_TYPE_N.COLLAGE_TYPE_MAX;
        private uint _pageWidth;
        private uint _pageHeight;
        private bool _calculated;
        private readonly List<uint> _order = new List<uint>();
        private readonly Dictionary<uint, Placement> _images = new Dictionary<uint, Placement>();

        public CollageSetting()
        {
        }

        public static int GetPageLayoutableImageCount(COLLAGE_TYPE_N type)
        {
            switch (type)
            {
                case COLLAGE_TYPE_N.COLLAGE_TYPE_8:
                    return 8;
                case COLLAGE_TYPE_N.COLLAGE_TYPE_20:
                    return 20;
                default:
                    return 0;
            }
        }

        public ERROR_T SetCollageType(COLLAGE_TYPE_N type)
        {
            if (GetPageLayoutableImageCount(type) == 0)
            {
                return ERROR_T.ERROR_INVALID_PARAMETER;
            }
            _type = type;
            _pageWidth = _pageHeight = 0;
            Reset();
            return ERROR_T.ERROR_NONE;
        }

        /// <summary>
        /// The page is turned to the orientation asked for when its sides disagree with it.
        /// </summary>
        public ERROR_T InitializeCollagePrint(bool isLandscape, uint pageWidth, uint pageHeight)
        {
            if (_type == COLLAGE_TYPE_N.COLLAGE_TYPE_MAX)
            {
                return ERROR_T.ERROR_INVALID_SEQUENCE;
            }
            if (pageWidth == 0 || pageHeight == 0)
            {
                return ERROR_T.ERROR_INVALID_PARAMETER;
            }
            bool swap = isLandscape ? pageWidth < pageHeight : pageWidth > pageHeight;
            _pageWidth = swap ? pageHeight : pageWidth;
            _pageHeight = swap ? pageWidth : pageHeight;
            Reset();
            return ERROR_T.ERROR_NONE;
        }

        public ERROR_T AddCollageImage(uint id, uint width, uint height, uint numberOfImage)
        {
            if (_pageWidth == 0 || _calculated)
            {
                return ERROR_T.ERROR_INVALID_SEQUENCE;
            }
            if (width == 0 || height == 0 || numberOfImage != 1 || _images.ContainsKey(id))
            {
                return ERROR_T.ERROR_INVALID_PARAMETER;
            }
            if (_images.Count >= GetPageLayoutableImageCount(_type))
            {
                return ERROR_T.ERROR_OVER_CAPACITY;
            }
            _order.Add(id);
            _images.Add(id, new Placement { Width = width, Height = height });
            return ERROR_T.ERROR_NONE;
        }

        /// <summary>
        /// Lays the photos out on a loose grid of cells, each photo in its own cell scaled a little over the cell
        /// (neighbours may overlap), shifted and turned at random, then pushed back inside the page.
        /// </summary>
        public ERROR_T CalculateCollageLayoutWithCheckResult()
        {
            if (_pageWidth == 0 || _images.Count == 0)
            {
                return ERROR_T.ERROR_INVALID_SEQUENCE;
            }

            int count = _images.Count;
            int columns = Math.Max(1, (int)Math.Round(Math.Sqrt(count * (double)_pageWidth / _pageHeight)));
            int rows = (count + columns - 1) / columns;
            double cellWidth = (double)_pageWidth / columns;
            double cellHeight = (double)_pageHeight / rows;

            // Cells are dealt out in a random order so the photos change places on every calculation.
            var cells = new List<int>();
            for (int i = 0; i < columns * rows; i++)
            {
                cells.Add(i);
            }
            for (int i = cells.Count - 1; i > 0; i--)
            {
                int j = _random.Next(i + 1);
                int t = cells[i]; cells[i] = cells[j]; cells[j] = t;
            }

            for (int n = 0; n < count; n++)
            {
                var image = _images[_order[n]];
                int cell = cells[n];
                double angle = _random.Next(-MaxAngle, MaxAngle + 1);
                double radian = angle * Math.PI / 180.0;
                double cos = Math.Abs(Math.Cos(radian));
                double sin = Math.Abs(Math.Sin(radian));

                // Scale so that the turned photo's bounds are 100-130% of the cell, never more than the page.
                double grow = 1.0 + _random.NextDouble() * 0.3;
                double scale = Math.Min(cellWidth * grow / (image.Width * cos + image.Height * sin),
                                        cellHeight * grow / (image.Width * sin + image.Height * cos));
                scale = Math.Min(scale, Math.Min(_pageWidth / (image.Width * cos + image.Height * sin),
                                                 _pageHeight / (image.Width * sin + image.Height * cos)));
                double width = image.Width * scale;
                double height = image.Height * scale;
                double boundWidth = Math.Min(_pageWidth, Math.Ceiling(width * cos + height * sin));
                double boundHeight = Math.Min(_pageHeight, Math.Ceiling(width * sin + height * cos));

                double centerX = (cell % columns + 0.5 + (_random.NextDouble() - 0.5) * 0.3) * cellWidth;
                double centerY = (cell / columns + 0.5 + (_random.NextDouble() - 0.5) * 0.3) * cellHeight;
                double x = Math.Max(0, Math.Min(_pageWidth - boundWidth, centerX - boundWidth / 2));
                double y = Math.Max(0, Math.Min(_pageHeight - boundHeight, centerY - boundHeight / 2));

                image.X = (int)Math.Floor(x);
                image.Y = (int)Math.Floor(y);
                image.BoundWidth = (uint)boundWidth;
                image.BoundHeight = (uint)boundHeight;
                image.Rotate = (uint)((angle + 360) % 360);
            }

            // The check: every photo must lie wholly inside the page.
            foreach (var image in _images.Values)
            {
                if (image.X < 0 || image.Y < 0 || image.X + image.BoundWidth > _pageWidth || image.Y + image.BoundHeight > _pageHeight)
                {
                    return ERROR_T.ERROR_INVALID_PARAMETER;
                }
            }
            _calculated = true;
            return ERROR_T.ERROR_NONE;
        }

        /// <summary>
        /// Gives the bounds on the page of the turned photo (x, y, width, height) and its turn in degrees
        /// clockwise, 0 to 359.
        /// </summary>
        public ERROR_T GetCollageLayout(uint id, ref int x, ref int y, ref uint width, ref uint height, ref uint rotate)
        {
            if (!_calculated)
            {
                return ERROR_T.ERROR_INVALID_SEQUENCE;
            }
            Placement image;
            if (!_images.TryGetValue(id, out image))
            {
                return ERROR_T.ERROR_NOT_FOUND;
            }
            x = image.X;
            y = image.Y;
            width = image.BoundWidth;
            height = image.BoundHeight;
            rotate = image.Rotate;
            return ERROR_T.ERROR_NONE;
        }

        private void Reset()
        {
            _calculated = false;
            _order.Clear();
            _images.Clear();
        }
    }
}
