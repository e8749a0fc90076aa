/*
 * Checks PhotoSelectionService.Check's size, aspect and count rules with a minimal IPhoto that
 * carries only an id and a size. The service is a shared singleton, so the test sets
 * TempSelectedPhotos and the layout category itself and empties the selection at the end.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElvaFen.Forms.Models.Photo;
using ElvaFen.Models.Common;
using ElvaFen.Models.PrintCapabilities;
using Xunit;
using static ElvaFen.Forms.Models.Photo.PhotoSelectionService.CheckResult;

namespace ElvaFen.Tests.Forms
{
    public class PhotoSelectionServiceTests
    {
        /// <summary>
        /// Only Id, Width and Height vary. Path and the thumbnail are null and Exists is always
        /// true, so only size and id can decide Check's answer.
        /// </summary>
        class Photo : IPhoto
        {
            public Photo(string id, int width, int height) { Id = id; Width = width; Height = height; }
            public string Id { get; }
            public string Path => null;
            public int Width { get; }
            public int Height { get; }
            public ExifOrientation Orientation => ExifOrientation.Undefined;
            public Action<IPhoto> DownloadStartAction { get; set; }
            public Action<IPhoto> DownloadCompleteAction { get; set; }
            public bool Exists() => true;
            public Stream LoadThumbnailPreview(System.Drawing.Size size) => null;
        }

        [Fact]
        public async Task CheckAppliesTheSizeAspectAndCountRules()
        {
            var service = PhotoSelectionService.Instance;
            service.TempSelectedPhotos = new ObservableCollection<IPhoto>();
            service.SelectedLayoutCategory = LayoutCategory.Single;
            // For Single, 64 and 25000 pass while 63 and 25001 fail, which pins both size bounds.
            // 1000 x 100, a 10:1 photo, still passes.
            Assert.Equal(NoError, await service.Check(new Photo("a", 64, 25000)));
            Assert.Equal(InvalidPhotoError, await service.Check(new Photo("b", 63, 1000)));
            Assert.Equal(InvalidPhotoError, await service.Check(new Photo("c", 25001, 1000)));
            Assert.Equal(NoError, await service.Check(new Photo("d", 1000, 100)));

            service.SelectedLayoutCategory = LayoutCategory.Seal;
            // For Seal, 300 x 100 (3:1) passes, while 100 x 301, just past 3:1, is refused.
            Assert.Equal(NoError, await service.Check(new Photo("e", 300, 100)));
            Assert.Equal(InvalidPhotoError, await service.Check(new Photo("f", 100, 301)));

            service.SelectedLayoutCategory = LayoutCategory.Single;
            // Fills the selection to MaxSelectableNum. A new id is then refused with MaxNumError,
            // but "p7", already in the list, still gives NoError.
            service.TempSelectedPhotos = new ObservableCollection<IPhoto>(Enumerable.Range(0, PhotoSelectionService.MaxSelectableNum).Select(i => new Photo("p" + i, 100, 100)));
            Assert.Equal(MaxNumError, await service.Check(new Photo("g", 100, 100)));
            Assert.Equal(NoError, await service.Check(new Photo("p7", 100, 100)));
            // Leaves the shared singleton with an empty selection.
            service.TempSelectedPhotos.Clear();
        }
    }
}
