using System.Collections.Generic;
using System.Drawing;
using CyvaRex.Data.Format;

namespace CyvaRex.DataViewer
{
    /// <summary>
    /// point is the record under the comparator line.
    /// </summary>
    public delegate void ChartPositionChangedHandler(int point);

    public delegate void MarkChosenHandler(bool hasSrcImage, bool sameSrcImage, Image srcImage, DataFile mark);

    /// <summary>
    /// Returns true when the whole application may exit.
    /// </summary>
    public delegate bool CloseViewerFormDelegate();

    /// <summary>
    /// Returns the samples of the project, keyed by mark name.
    /// </summary>
    public delegate Dictionary<string, DataFile> OpenScratchProjectDelegate(string FileName);

    public delegate Dictionary<string, DataFile> OpenVisualAnalysisProjectDelegate(string FileName);

    public enum DrawMarkMode
    {
        None,
        Line
    }
}
