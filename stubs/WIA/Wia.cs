// Stands in for WIA (Windows Image Acquisition): scans the image file that WIA_SCAN_FILE names.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace WIA
{
    public enum WiaDeviceType { ScannerDeviceType }

    public enum WiaImageIntent { ColorIntent }

    public enum WiaImageBias { MaximizeQuality }

    public class CommonDialog
    {
        /// <summary>
        /// The scanner is the image file named by the WIA_SCAN_FILE environment variable; the
        /// scan is that image encoded in the format formatID names, at the file's resolution.
        /// Without the variable no scanner is there.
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
                byte[] data = ms.ToArray();
                // The PNG encoder writes no resolution, so it is added here.
                if (new Guid(formatID) == ImageFormat.Png.Guid && scanned.HorizontalResolution > 0)
                {
                    data = WithResolution(data, scanned.HorizontalResolution, scanned.VerticalResolution);
                }
                return new ImageFile(new Vector(data));
            }
        }

        /// <summary>
        /// Puts a pHYs chunk (pixels per metre, unit 1; its CRC covers type and data) into a PNG,
        /// after its signature (8 bytes) and header chunk (25 bytes).
        /// </summary>
        private static byte[] WithResolution(byte[] png, float dpiX, float dpiY)
        {
            byte[] chunk = new byte[21];
            Write(chunk, 0, 9);
            Encoding.ASCII.GetBytes("pHYs").CopyTo(chunk, 4);
            Write(chunk, 8, (uint)Math.Round(dpiX / 0.0254));
            Write(chunk, 12, (uint)Math.Round(dpiY / 0.0254));
            chunk[16] = 1;
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 17; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = ((crc & 1) != 0) ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            Write(chunk, 17, ~crc);
            return png.Take(33).Concat(chunk).Concat(png.Skip(33)).ToArray();
        }

        private static void Write(byte[] bytes, int at, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                bytes[at + i] = (byte)(value >> (24 - 8 * i));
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
