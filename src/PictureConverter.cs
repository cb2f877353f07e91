using System.Drawing;
using System.Windows.Forms;
using stdole;

namespace DuplicateRemover
{
	/// <summary>
	/// Derives from AxHost only to reach its protected static converters between .NET images and
	/// OLE IPictureDisp, which toolbar buttons need.
	/// </summary>
	internal class PictureConverter : AxHost
	{
		/// <summary>
		/// Private so the class is never instantiated.
		/// </summary>
		private PictureConverter() : base(string.Empty) {}

		public static IPictureDisp ImageToPictureDisp(Image image)
		{
			try
			{
			return (IPictureDisp) GetIPictureDispFromPicture(image);
			}
			catch (System.NotImplementedException)
			{
				// Mono's AxHost has no OLE pictures; the stand-in picture holds the image itself.
				return (null == image) ? null : new StdPicture(image);
			}
		}

		public static IPictureDisp IconToPictureDisp(Icon icon)
		{
			return ImageToPictureDisp(icon.ToBitmap());
		}

		public static Image PictureDispToImage(IPictureDisp picture)
		{
			return GetPictureFromIPicture(picture);
		}
	}
}
