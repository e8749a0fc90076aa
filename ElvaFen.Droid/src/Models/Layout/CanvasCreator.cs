/*
 * Gives shared layout code an ICanvas by constructing this namespace's Canvas from the stream,
 * target size and optional cancellation token.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using ElvaFen.Models.Layout;

[assembly: Xamarin.Forms.Dependency(typeof(ElvaFen.Droid.Models.Layout.CanvasCreator))]

namespace ElvaFen.Droid.Models.Layout
{
    public class CanvasCreator : ICanvasCreator
    {
        public ICanvas Create(Stream stream, Size size, CancellationToken? cancelToken = null)
        {
            return new Canvas(stream, size, cancelToken);
        }
    }
}
