/*
 * Lists the ways images can be deployed: none, once, repeated or shuffled.
 */
namespace ElvaFen.Models.Layout.Information
{
    public enum ImageDeployType
    {
        None,
        Once,
        Repeat,
        Shuffle,
    }
}
