/*
 * Checks PrintHistoryService's ordering and trimming on a launched device. Each page is a one-byte
 * file named by that byte. Pages are added oldest first, the oldest is trimmed, one entry is
 * reprinted to the front with the current settings written to its JSON, and the rest is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ElvaFen.AndroidHost;
using ElvaFen.Forms.Models.PrintHistory;
using ElvaFen.Models.Common;
using ElvaFen.Models.Layout;
using ElvaFen.Models.PrintCapabilities;
using Xunit;

namespace ElvaFen.Tests.Forms
{
    public class PrintHistoryServiceTests : IDisposable
    {
        readonly string _device = Path.Combine(Path.GetTempPath(), "elvafen-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(_device, true);

        /// <summary>
        /// Each page file holds one byte, so its first byte tells which page it is.
        /// </summary>
        static IEnumerable<byte> Pages(IEnumerable<HistoryImage> images) => images.Select(i => File.ReadAllBytes(i.Path)[0]);

        [Fact]
        public void HistoryIsNewestFirstDropsTheOldestMovesReprintsToNewestAndSurvivesAnEmptiedFolder()
        {
            Launcher.Launch(_device);
            var service = PrintHistoryService.Instance;
            service.PrintSettingAttributes = new Dictionary<AttributeKey, string>
            {
                { AttributeKey.LayoutType, "Nup_2" }, { AttributeKey.PaperType, "L" }, { AttributeKey.LayoutOrientation, "Landscape" },
            };
            foreach (var page in new byte[] { 1, 2, 3 })
            {
                service.AddHistoryImage(new MemoryStream(new[] { page }));
                // The pause keeps the three additions apart in time, so the newest-first order has
                // no ties.
                Thread.Sleep(20);
            }
            Assert.Equal(new byte[] { 3, 2, 1 }, Pages(service.EnumHistoryImages()));

            // RemoveOld(1) drops just the oldest page, 1, and leaves 3 then 2.
            service.RemoveOld(1);
            Assert.Equal(new byte[] { 3, 2 }, Pages(service.EnumHistoryImages()));

            // The last of [3, 2] is page 2; updating it moves it to the front, giving [2, 3].
            service.UpdateHistoryImage(service.HistoryImageList.Last());
            Assert.Equal(new byte[] { 2, 3 }, Pages(service.EnumHistoryImages()));
            // The reprinted entry's JSON carries PrintSettingAttributes, whose strings come back
            // as the LayoutType, PaperType and LayoutOrientation values.
            var reprinted = JSonUtils.DeserializeFromFile<PrintAttributes>(service.HistoryImageList.First().JSONPath);
            Assert.Equal((LayoutType.Nup_2, PaperType.L, LayoutOrientation.Landscape), (reprinted.LayoutType, reprinted.PaperType, reprinted.LayoutOrientation));

            // With two entries left, RemoveOld(2) removes both.
            service.RemoveOld(2);
            Assert.Empty(service.EnumHistoryImages());
        }
    }
}
