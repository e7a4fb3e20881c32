using System;
using stdole;
using System.Drawing;
using System.Runtime.InteropServices;

namespace pelroNix
{
	/// <summary>
	/// Turns GDI+ images into OLE IPictureDisp objects through OleCreatePictureIndirect.
	/// </summary>
	public sealed class PictureDispConverter
	{
		[DllImport("OleAut32.dll",
		EntryPoint = "OleCreatePictureIndirect", ExactSpelling = true,
		PreserveSig = false)]
		private static extern stdole.IPictureDisp OleCreatePictureIndirect(
		[MarshalAs(UnmanagedType.AsAny)] object pictDesc,
		ref Guid riid, [MarshalAs(UnmanagedType.Bool)]bool fOwn);

		private static Guid iPictureDispGuid = typeof(IPictureDisp).GUID;

		/// <summary>
		/// Convert an Icon to an IPictureDisp
		/// </summary>
		/// <param name="icon">The Icon to convert</param>
		/// <returns>An IPictureDisp</returns>
		public static IPictureDisp ToIPictureDisp(Icon icon)
		{
			PictureDispConverter.PictureDescriptorTypes.IconDescriptor decIcon = new PictureDescriptorTypes.IconDescriptor(icon);

			// With fOwn true, the OLE picture takes over the icon handle and frees it when it is
			// released.
			return OleCreatePictureIndirect(decIcon, ref iPictureDispGuid, true);
		}

		/// <summary>
		/// Convert a Bitmap to an IPictureDisp
		/// </summary>
		/// <param name="bmp">The Bitmap to convert</param>
		/// <returns>An IPictureDisp</returns>
		public static IPictureDisp ToIPictureDisp(Bitmap bmp)
		{
			PictureDispConverter.PictureDescriptorTypes.BitmapDescriptor decBitmap = new PictureDescriptorTypes.BitmapDescriptor(bmp);

			return OleCreatePictureIndirect(decBitmap, ref iPictureDispGuid, true);
		}

		/// <summary>
		/// Changes the bitmap in place: pure black pixels (R, G and B all 0) turn white, every
		/// other pixel turns black, and alpha is kept. The caller's bitmap is altered.
		/// </summary>
		public static IPictureDisp GetPictureMask(Bitmap img)
		{
			Color pixel;

			for (int y = 0; y < img.Height; y++)
			{
				//loop through the width
				for (int x = 0; x < img.Width; x++)
				{
					pixel = img.GetPixel(x, y);

					//if the pixels rgb values were 0, change the pixel to white
					//if they are not black, change it to black
					Color maskColor = Color.Empty;
					if (pixel.B == 0)
						if (pixel.R == 0)
							if (pixel.G == 0)
								maskColor = Color.White;
							else
								maskColor = Color.Black;
						else
							maskColor = Color.Black;
					else
						maskColor = Color.Black;

					img.SetPixel(x, y, Color.FromArgb(pixel.A, maskColor.R,
					  maskColor.G, maskColor.B));
				}
			}

			return ToIPictureDisp(img);
		}
		#region Nested type: PICTDESC

		//this just provides the needed definitions for OleCreatePictureIndirect
		private static class PictureDescriptorTypes
		{
			public const short Uninitialized = -1;

			public const short None = 0; // No type - Empty PICTDESC

			public const short Bitmap = 1; // Type is Bitmap

			public const short Metafile = 2; // Type is Metafile

			public const short Icon = 3; // Type is Icon

			public const short EnhancedMetafile = 4; // Type is Enhanced metafile

			#region Nested type: BMPPICTDESC

			[StructLayout(LayoutKind.Sequential)]
			public class BitmapDescriptor
			{
				/// <summary>
				/// The first field must hold the size of the struct, which OleCreatePictureIndirect
				/// needs.
				/// </summary>
				internal int SizeInBytes = Marshal.SizeOf(typeof(PictureDispConverter.PictureDescriptorTypes.BitmapDescriptor));
				internal int PictureType = PictureDescriptorTypes.Bitmap;
				internal IntPtr BitmapHandle = IntPtr.Zero;
				internal IntPtr PaletteHandle = IntPtr.Zero;
				internal int ReservedValue = 0;

				internal BitmapDescriptor(System.Drawing.Bitmap bitmap)
				{
					this.BitmapHandle = bitmap.GetHbitmap();
				}
			}

			#endregion

			#region Nested type: ICONPICTDESC

			[StructLayout(LayoutKind.Sequential)]
			public class IconDescriptor
			{
				internal int SizeInBytes = Marshal.SizeOf(typeof(PictureDispConverter.PictureDescriptorTypes.IconDescriptor));
				internal int PictureType = PictureDescriptorTypes.Icon;
				internal IntPtr IconHandle = IntPtr.Zero;
				/// <summary>
				/// These two fields pad the icon form out to the same size as the bitmap form.
				/// </summary>
				internal int ReservedFirst;
				internal int ReservedSecond;

				internal IconDescriptor(System.Drawing.Icon icon)
				{
					// The icon is turned into a bitmap first, and a new HICON is made from it.
					this.IconHandle = icon.ToBitmap().GetHicon();
				}
			}

			#endregion
		}

		#endregion Nested type: PICTDESC
	}
}
