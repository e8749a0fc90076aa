/*
 * PaperInfo is deserialized from JSON and describes one paper type: its up direction,
 * pixel-to-millimetre factor, borderless and paper rectangles, and dot pattern.
 * PaperInfoGetterService is a lazily created singleton. On the first Get it loads every entry from
 * the embedded paper.json, indexes the entries by PaperType, and answers later calls from that
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using ElvaFen.Models.Common;
using ElvaFen.Models.PrintCapabilities;

namespace ElvaFen.Models.Layout.Information
{
    [DataContract]
    public class PaperInfo
    {
        [DataMember(Name = "paper_type")]
        private string PaperTypeKeyword
        {
            // The JSON value must be an exact PaperType name; anything else throws during
            // deserialization.
            set { PaperType = (Models.PrintCapabilities.PaperType)Enum.Parse(typeof(Models.PrintCapabilities.PaperType), value); }
            get { return PaperType.ToString(); }
        }
        public Models.PrintCapabilities.PaperType PaperType { get; private set; }

        [DataMember(Name = "up_direction")]
        public int UpDirection { get; private set; }

        [DataMember(Name = "pixel_to_mm")]
        public float PixelToMM { get; private set; }

        [DataMember(Name = "borderless_rect")]
        public Rectangle BorderlessRect { get; private set; }
        
        [DataMember(Name = "paper_rect")]
        public Rectangle PaperRect { get; private set; }

        [DataMember(Name = "dot_info")]
        public DotInfo DotInfo { get; private set; }

        public override string ToString()
        {
            Func<Rectangle, string> formatRectangle = r => $"({r.X}, {r.Y}, {r.Width}, {r.Height})";
            return $"{nameof(PaperType)}={PaperType}, {nameof(UpDirection)}={UpDirection}, {nameof(BorderlessRect)}={formatRectangle(BorderlessRect)}, {nameof(PaperRect)}={formatRectangle(PaperRect)}, {nameof(DotInfo)}=({DotInfo})";
        }
    }

    public class PaperInfoGetterService
    {
        private static PaperInfoGetterService _instance;
        private static object _instanceCreateLocker = new object();
        public static PaperInfoGetterService Instance
        {
            get
            {
                // The lock makes concurrent first calls share one instance.
                lock (_instanceCreateLocker)
                {
                    if (_instance == null)
                    {
                        _instance = new PaperInfoGetterService();
                    }
                }
                return _instance;
            }
        }

        [DataContract]
        class PaperInfoFile
        {
            [DataMember(Name = "papers")]
            public PaperInfo[] Papers { get; set; }
        }

        private Dictionary<Models.PrintCapabilities.PaperType, PaperInfo> _paperInfos;
        public PaperInfo Get(Models.PrintCapabilities.PaperType paperType)
        {
            // Two concurrent first calls may each load the file. The result is the same, and the
            // last assignment is kept.
            if (_paperInfos == null)
            {
                var paperInfoFile = JSonUtils.DeserializeFromResourceFile<PaperInfoFile>("ElvaFen.Models.Resources.Papers.paper.json");
                var paperInfos = new Dictionary<Models.PrintCapabilities.PaperType, PaperInfo>();
                foreach (var paperInfo in paperInfoFile.Papers)
                {
                    // Dictionary.Add throws if the file lists the same paper type twice.
                    paperInfos.Add(paperInfo.PaperType, paperInfo);
                }
                // Published only when filled, so a concurrent first call never reads it half-filled.
                _paperInfos = paperInfos;
            }
            // A paper type that is absent from the file, including None unless it is listed,
            // throws KeyNotFoundException.
            return _paperInfos[paperType];
        }

        /// <summary>
        /// Private, so the only way to obtain an instance is through Instance.
        /// </summary>
        private PaperInfoGetterService()
        {
        }
    }
}
