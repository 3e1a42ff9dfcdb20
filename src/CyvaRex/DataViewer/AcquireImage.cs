/*
 * Shows a source image for a mark, lets the user drag a line across it, and hands on the image
 * region around that line. Images arrive through the constructor, a WIA scanner dialog, an image
 * file or MarkChosen, and new ones are announced through SourceImageAcquired. Mouse down starts a
 * line at the cursor, mouse move moves its end while dragging, and mouse up stops the drag. Each
 * repaint draws the line and calls DrawMark, which outlines a rotated rectangle padded around the
 * line, crops that region and raises MarkRegionSelected. Mark geometry is never edited in place
 * but replaced by an edited result of Copy().
 */
using CyvaRex.Data.Format;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace CyvaRex.DataViewer
{
	public partial class AcquireImage : Form
	{
		/// <summary>
		/// The mark being edited
		/// </summary>
		private Data.Format.DataFile Mark;

		/// <summary>
		/// Paint draws nothing until this is set by a given image, a chosen mark or a mouse down.
		/// </summary>
		private bool MarkDrawn;
		/// <summary>
		/// Both events start with an empty delegate, so Invoke works with no subscribers.
		/// </summary>
		public event MarkRegionSelectedHandler MarkRegionSelected = delegate { };

		public event SourceImageAcquiredHandler SourceImageAcquired = delegate { };

		/// <summary>
		/// PointsPerMm = Dpi / 25.4f
		/// Dpi = Dots Per Inch, 300 by default
		/// </summary>
		private float Dpi;

		/// <summary>
		/// Dpi starts at 300 until a scan or opened file sets it; mark must not be null, since its
		/// width fills the text box.
		/// </summary>
		public AcquireImage(Data.Format.DataFile mark, System.Drawing.Image srcImg = null)
		{
			this.InitializeComponent();
			this.SetKeyPressHandler();
			this.Mark = mark;

			this.pictureBoxMarkImage.Image = srcImg;
			this.Dpi = 300f;

			if (srcImg != null)
			{
				this.MarkDrawn = true;
				this.pictureBoxMarkImage.Refresh();
				this.panelMarkImage.Refresh();
			}
			this.pictureBoxMarkImage.MouseDown += this.PictureBoxMarkImage_MouseDown;
			this.pictureBoxMarkImage.MouseUp += this.PictureBoxMarkImage_MouseUp;
			this.pictureBoxMarkImage.MouseMove += this.PictureBoxMarkImage_MouseMove;
			this.pictureBoxMarkImage.Paint += this.PictureBoxMarkImage_Paint;

			this.textBoxMarkWidth.LostFocus += this.TextBoxMarkWidth_LostFocus;
			this.textBoxMarkWidth.Text = Mark.Parameters.Mark.NominalWidth.ToString();
		}

		/// <summary>
		/// If there is a source image associated with that mark, then take that image.
		/// Otherwise, if there is an image already loaded, and the mark is new, then tell
		/// the Model_Evaluations form that there's a new image to be saved.
		/// </summary>
		/// <param name="hasSrcImage"></param>
		/// <param name="sameSrcImage"></param>
		/// <param name="srcImage"></param>
		/// <param name="mark"></param>
		public void MarkChosen(bool hasSrcImage, bool sameSrcImage, System.Drawing.Image srcImage, Data.Format.DataFile mark)
		{
			// Only a change of mark name has any effect; sameSrcImage is not read.
			if (Mark.Parameters.Name != mark.Parameters.Name)
			{
				Console.WriteLine("Change mark from " + Mark.Parameters.Name + " to " + mark.Parameters.Name);

				Mark = mark;
				// A mark with its own image replaces the shown one; otherwise the shown image, if
				// any, is announced as the new mark's source.
				if (hasSrcImage)
				{
					pictureBoxMarkImage.Image = srcImage;
					pictureBoxMarkImage.Size = srcImage.Size;
				}
				else if ((pictureBoxMarkImage.Image != null) && (Mark.Parameters.Name != null))
				{
					SourceImageAcquired.Invoke(Mark.Parameters.Name, pictureBoxMarkImage.Image);
				}
				this.textBoxMarkWidth.Text = Mark.Parameters.Mark.NominalWidth.ToString();
				this.MarkDrawn = true;
				this.pictureBoxMarkImage.Refresh();
			}
		}

		private void TextBoxMarkWidth_LostFocus(object sender, EventArgs e)
		{
			// Text that is not a number leaves the width unchanged; the width is committed when
			// the box loses focus.
			if (float.TryParse(this.textBoxMarkWidth.Text, out float width))
			{
				this.Mark.Parameters.Mark.NominalWidth = width;
				this.pictureBoxMarkImage.Refresh();
			}
		}

		private void PictureBoxMarkImage_MouseMove(object sender, MouseEventArgs e)
		{
			// The end point follows the cursor only in Line mode, between mouse down and mouse up,
			// but every move repaints.
			switch (this.MarkMode)
			{
				case DrawMarkMode.None:
					break;

				case DrawMarkMode.Line:
					MarkGeometry mg = Mark.Parameters.Mark.Copy();
					mg.End = e.Location;
					Mark.Parameters.Mark = mg;
					break;

				default:
					break;
			}
			this.pictureBoxMarkImage.Refresh();
		}

		private void PictureBoxMarkImage_Paint(object sender, PaintEventArgs e)
		{
			if (this.MarkDrawn)
			{
				Graphics g = e.Graphics;
				g.SmoothingMode = SmoothingMode.HighQuality;
				float xdiff = Math.Abs(this.Mark.Parameters.Mark.Start.X - this.Mark.Parameters.Mark.End.X);
				float ydiff = Math.Abs(this.Mark.Parameters.Mark.Start.Y - this.Mark.Parameters.Mark.End.Y);
				// The rectangle is skipped while start equals end; the line itself is still drawn.
				if (xdiff + ydiff > 0)
				{
					DrawMark(g);
				}
				using (Pen pen = new Pen(Color.HotPink, 2f))
				{
					g.DrawLine(pen, this.Mark.Parameters.Mark.Start, this.Mark.Parameters.Mark.End);
				}
			}
		}

		public void DrawMark(System.Drawing.Graphics g)
		{
			float theta = 0.0f;
			try
			{
				// A vertical drag divides by zero and gives Atan(±Infinity) = ±90: 90 downwards,
				// -90 upwards. Only start == end gives NaN, which returns without drawing.
				theta = (float)(Math.Atan((float)(this.Mark.Parameters.Mark.End.Y - this.Mark.Parameters.Mark.Start.Y) / (float)(this.Mark.Parameters.Mark.End.X - this.Mark.Parameters.Mark.Start.X)) * 180.0 / Math.PI);
				if (float.IsInfinity(theta) || float.IsNaN(theta))
				{
					return;
				}
				// Atan only gives -90 to 90 degrees, so a leftward drag is turned by 180: start
				// (100,100) to end (50,100) gives 0, then 180.
				if (this.Mark.Parameters.Mark.End.X < this.Mark.Parameters.Mark.Start.X)
				{
					theta += 180;
				}
				// At 300 dpi one millimetre is 11.81 pixels: LengthMm 10 gives 18 × 11.81 = 212
				// pixels, NominalWidth 2 gives 6 × 11.81 = 70, and extraWidth 35.
				double markLength = (this.Mark.Parameters.Mark.LengthMm + 8) * (this.Dpi / 25.4f);
				double markWidth = (this.Mark.Parameters.Mark.NominalWidth + 4) * (this.Dpi / 25.4f);
				int extraWidth = (int)(markWidth / 2.0);
				// The rectangle begins 4 mm (47 pixels at 300 dpi) before the start and is centred
				// across the line.
				Point pt = new Point(
					(int)(this.Mark.Parameters.Mark.Start.X - 4f * this.Dpi / 25.4f),
					this.Mark.Parameters.Mark.Start.Y - extraWidth);
				Rectangle rect = new Rectangle(pt, new Size((int)markLength, (int)markWidth));
				using (Matrix matrix = new Matrix())
				{
					// Rotating about Start keeps the rectangle's anchor on the line's first point
					// while it turns to the drag direction.
					matrix.RotateAt(theta, this.Mark.Parameters.Mark.Start);
					g.Transform = matrix;
					using (Pen pen = new Pen(Color.Blue, 1.5f))
					{
						g.DrawRectangle(pen, rect);
					}
					g.ResetTransform();	//	draw this future stuff in regular coordinates
					// The crop works on a copy of the shown image, disposed in the finally block;
					// failures are only written to the console.
					Bitmap sourceImage = new Bitmap(pictureBoxMarkImage.Image);
					try
					{
						if (this.Mark.Parameters.Mark.NominalWidth > 0)
						{
							// This runs on every repaint with a set width, so subscribers get a
							// fresh crop for each mouse move while dragging. The region is
							// anchored at Start itself, with the 4 mm and half-width padding
							// passed as offsets and the angle negated to undo the rotation.
							MarkRegionSelected.Invoke(
								this.Mark.Parameters.Name,
								AcquireImage.CropRotatedRect(
									sourceImage,                                                            // source image
									new Rectangle(this.Mark.Parameters.Mark.Start, new Size((int)markLength, (int)markWidth)),  //	region of mark in source image
									(int)(4f * this.Dpi / 25.4f),
									extraWidth,
									-theta,
									true),
								this.Dpi / 25.4f,
								this.Mark.Parameters.Mark.Start,
								this.Mark.Parameters.Mark.End
								);
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex);
					}
					finally
					{
						sourceImage.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}
		public static Bitmap CropRotatedRect(Bitmap source, Rectangle rect, int offsetX, int offsetY, float angle, bool HighQuality)
		{
			//	It tries to make an image the same size as the rectangle, so when rectangles become bigger than image, image is clipped in new image
			//	It doesn't properly take into account the rotation. You have to pass the size of the determined rectangle as the parameter. X can be smaller.
			Bitmap bmp = new Bitmap(rect.Width, rect.Height);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				//	set up the control for resizing and rotating and scaling the image
				g.InterpolationMode = (HighQuality) ? InterpolationMode.HighQualityBicubic : InterpolationMode.Default;
				using (Matrix matrix = new Matrix())
				{
					// With the default prepend order, points are first rotated about rect.Location
					// and then shifted, so that point lands at (offsetX, offsetY) and the line
					// becomes horizontal: with the values DrawMark passes, Start appears 47 pixels
					// from the left and 35 from the top at 300 dpi.
					matrix.Translate(-rect.Location.X + offsetX, -rect.Location.Y + offsetY);
					matrix.RotateAt(angle, rect.Location);
					g.Transform = matrix;
					g.DrawImage(source, new Point(0, 0));
				}
			}
			// The returned bitmap is new, and the caller must dispose it.
			return bmp;
		}

		private void PictureBoxMarkImage_MouseUp(object sender, MouseEventArgs e)
		{
			// Ending the drag leaves the line in place; only further moves stop changing it.
			this.MarkMode = DrawMarkMode.None;
			this.pictureBoxMarkImage.Refresh();
		}

		private DrawMarkMode MarkMode = DrawMarkMode.None;

		private void PictureBoxMarkImage_MouseDown(object sender, MouseEventArgs e)
		{
			// A zero width blocks drawing, since DrawMark would then never raise
			// MarkRegionSelected.
			if (Mark.Parameters.Mark.NominalWidth == 0)
			{
				MessageBox.Show("The width of the mark must be set above. Set the mark width and click 'Apply'.", "Mark width not set",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// A new line starts with zero length at the cursor and grows as the mouse moves.
			MarkGeometry mg = Mark.Parameters.Mark.Copy();
			mg.Start = e.Location;
			mg.End = e.Location;
			Mark.Parameters.Mark = mg;
			this.MarkMode = DrawMarkMode.Line;
			this.pictureBoxMarkImage.Refresh();
			this.MarkDrawn = true;
		}

		public void SetKeyPressHandler()
		{
			this.KeyPress += this.AcquireImage_KeyPress;
		}

		#region	Event Handlers

		/**************		Event Handlers		**************/

		private void AcquireImage_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Character 27 is Escape.
			if (e.KeyChar == (char)27)
			{
				this.Close();
			}
		}

		private void scanImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// WIA takes the output format as the PNG format GUID written in braces.
			string pngFormat = ImageFormat.Png.Guid.ToString("B");
			try
			{
				WIA.ImageFile imageFile = new WIA.CommonDialog().ShowAcquireImage(
					WIA.WiaDeviceType.ScannerDeviceType,
					WIA.WiaImageIntent.ColorIntent,
					WIA.WiaImageBias.MaximizeQuality,
					pngFormat, true, true, false);
				if (imageFile != null)
				{
					// The memory stream stays open, as Image.FromStream needs it for the image's
					// lifetime.
					var data = (byte[])imageFile.FileData.get_BinaryData();
					var ms = new MemoryStream(data);
					System.Drawing.Image img =
						System.Drawing.Image.FromStream(ms);
					// The scanner's resolution becomes Dpi, so millimetre sizes follow the scan.
					Dpi = img.HorizontalResolution;
					pictureBoxMarkImage.SizeMode = PictureBoxSizeMode.Normal;
					pictureBoxMarkImage.ClientSize = img.Size;
					pictureBoxMarkImage.Image = img;
					// Receivers get a clone, kept apart from the image the picture box shows.
					SourceImageAcquired.Invoke(Mark.Parameters.Name, (Image)(img.Clone()));
					panelMarkImage.Refresh();
				}
			}
			catch (Exception ex)
			{
				// Any failure of the scan dialog or decoding is reported here.
				MessageBox.Show("No devices available: " + ex);
			}
		}

		private void openImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OpenFileDialog od = new OpenFileDialog()
			{
				Filter = "All Images|*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.bmp" + "|All Files|*.*"
					+ "|JPEGs (*.jpg)|*.jpg|PNGs (*.png)|*.png|TIFFs (*.tiff)|*.tiff|TIFFs (*.tif)|*.tif|BMPS (*.bmp)|*.bmp",
				CheckPathExists = true,
				CheckFileExists = true,
				RestoreDirectory = true
			};
			if (System.Windows.Forms.DialogResult.OK == od.ShowDialog())
			{
				Bitmap img;
				try
				{
					img = new Bitmap(od.FileName);
				}
				catch (ArgumentException)
				{
					// A file that is no image, chosen through All Files, is not opened.
					MessageBox.Show("The file could not be opened as an image: " + od.FileName, "Error opening image",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Opened files are always treated as 300 dpi, whatever resolution they carry.
				img.SetResolution(300, 300);
				Dpi = img.HorizontalResolution;
				pictureBoxMarkImage.SizeMode = PictureBoxSizeMode.Normal;
				pictureBoxMarkImage.ClientSize = img.Size;
				pictureBoxMarkImage.Image = img;
				SourceImageAcquired.Invoke(Mark.Parameters.Name, (Image)(img.Clone()));
				panelMarkImage.Refresh();
			}
		}

		private void locateScratchToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void pictureBoxMarkImage_Click(object sender, EventArgs e)
		{
			// Moving focus to the panel takes it from the width box, which commits a typed width
			// through its LostFocus handler.
			this.panelMarkImage.Focus();
		}

		private void attachImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void button2_Click(object sender, EventArgs e)
		{
			MessageBox.Show("This is a box",
				"Caption",
				MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		#endregion	//	Event Handlers
	}
	/// <summary>
	/// The dpmm argument receives pixels per millimetre (Dpi / 25.4), for example 11.81 at 300 dpi.
	/// </summary>
	public delegate void MarkRegionSelectedHandler(string markName, Image markImg, float dpmm, Point start, Point end);

	/// <summary>
	/// After a scan or file open, markImageRaw is a clone; from MarkChosen it is the shown image
	/// itself.
	/// </summary>
	public delegate void SourceImageAcquiredHandler(string markName, Image markImageRaw);
}
