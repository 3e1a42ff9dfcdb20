// Stands in for WIA (Windows Image Acquisition): scans the image file that WIA_SCAN_FILE names.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WIA
{
    public enum WiaDeviceType { ScannerDeviceType }

    public enum WiaImageIntent { ColorIntent }

    public enum WiaImageBias { MaximizeQuality }

    public class CommonDialog
    {
        /// <summary>
        /// The scanner is the image file named by the WIA_SCAN_FILE environment variable; the
        /// scan is that image encoded in the format formatID names. Without the variable no
        /// scanner is there.
        /// </summary>
        public ImageFile ShowAcquireImage(WiaDeviceType deviceType, WiaImageIntent intent, WiaImageBias bias,
            string formatID, bool alwaysSelectDevice, bool useCommonUI, bool cancelError)
        {
            string source = Environment.GetEnvironmentVariable("WIA_SCAN_FILE");
            if (string.IsNullOrEmpty(source))
            {
                throw new COMException("No scanner is connected (WIA_SCAN_FILE is not set).");
            }
            using (Image scanned = Image.FromFile(source))
            using (MemoryStream ms = new MemoryStream())
            {
                scanned.Save(ms, new ImageFormat(new Guid(formatID)));
                return new ImageFile(new Vector(ms.ToArray()));
            }
        }
    }

    public class ImageFile
    {
        public ImageFile(Vector fileData)
        {
            FileData = fileData;
        }

        public Vector FileData { get; }
    }

    public class Vector
    {
        private readonly byte[] data;

        public Vector(byte[] data)
        {
            this.data = data;
        }

        public object get_BinaryData()
        {
            return data;
        }
    }
}
