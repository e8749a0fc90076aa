/*
 * Declares how to create a drawing surface of a given size over a stream, with optional
 * cancellation. The surface fills rectangles with a colour, draws an image at given positions,
 * saves, and is disposed when done.
 */
using ElvaFen.Models.Common;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ElvaFen.Models.Layout
{
    public interface ICanvasCreator
    {
        ICanvas Create(Stream stream, Size size, System.Threading.CancellationToken? cancelToken = null);
    }

    public interface ICanvas : System.IDisposable
    {
        void FillRect(IEnumerable<RectangleF> rectangles, Color color);
        void DrawImage(IEnumerable<DrawImagePos> positions, Common.IBaseImage image);
        void Save();
    }
}
