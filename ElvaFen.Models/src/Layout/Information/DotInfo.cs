/*
 * Maps the JSON keys named in the DataMember attributes onto private fields, which the
 * DataContract serializer fills directly. The class exposes them as a fill-colour enum and as
 * Point and Size pairs. ToString prints all values for logging.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace ElvaFen.Models.Layout.Information
{
    [DataContract]
    public class DotInfo
    {
        // DataMemberの名称はjsonのkey名と対応させておく必要がある
        [DataMember(Name = "fill_color")]
        private string FillColor
        {
            // The JSON string is parsed by name, so a value that is not a FillColorType member
            // throws during deserialization.
            set { FillColorType = (FillColorType)Enum.Parse(typeof(FillColorType), value); }
            get { return FillColorType.ToString(); }
        }

        public FillColorType FillColorType { get; private set; }

        [DataMember(Name = "start_x")]
        private int _startX;
        [DataMember(Name = "start_y")]
        private int _startY;

        public Point StartPoint => new Point(_startX, _startY);

        [DataMember(Name = "count_x")]
        private int _countX;
        public int CountX => _countX;

        [DataMember(Name = "count_y")]
        private int _countY;
        public int CountY => _countY;

        [DataMember(Name = "interval_x")]
        private int _intervalX;
        [DataMember(Name = "interval_y")]
        private int _intervalY;

        public Size Interval => new Size(_intervalX, _intervalY);

        [DataMember(Name = "dot_width")]
        private int _dotWidth;
        [DataMember(Name = "dot_height")]
        private int _dotHeight;

        public Size DotSize => new Size(_dotWidth, _dotHeight);

        public override string ToString()
        {
            return $"{nameof(FillColorType)}={FillColorType}, {nameof(StartPoint)}={StartPoint}, {nameof(CountX)}={CountX}, {nameof(CountY)}={CountY}, {nameof(Interval)}={Interval}, {nameof(DotSize)}={DotSize}";
        }
    }
}
