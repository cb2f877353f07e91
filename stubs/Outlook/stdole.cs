// Stand-in for the OLE type library "stdole" (OLE Automation, stdole2.tlb) that Outlook and
// Office hand to add-ins: only IPictureDisp, the picture type that CommandBarButton.Picture and
// .Mask take. StdPicture is the stand-in's own picture object: it holds the .NET image.

using System.Drawing;

namespace stdole
{
	/// <summary>
	/// A picture as Office command bar buttons take it.
	/// </summary>
	public interface IPictureDisp
	{
	}

	/// <summary>
	/// An IPictureDisp that holds a .NET image.
	/// </summary>
	public class StdPicture : IPictureDisp
	{
		public StdPicture(Image image)
		{
			Image = image;
		}

		public Image Image { get; }
	}
}
