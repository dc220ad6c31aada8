using System;
using System.Threading;
using System.ComponentModel.Design;

namespace FilterSpace{
    public unsafe struct filtersettings
    {
        public int iterations;       // 0 = skeleton, 1..40 = at most that many thinning passes
    }

    public unsafe class nCoreProcessor : IDisposable
    {
        public nCoreProcessor ()
        {

        }
        
        private filtersettings* fset = null;

        int x, y, w, h;

        Semaphore sync, upd;
        Thread thread;

        protected virtual void Dispose(bool disposing)
        {
        }
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

    public unsafe class ImageFilterBase
        {
            /// <summary>
            /// Replaces every child of fs with the image description, in a fixed order. The old
            /// children are cleared without being disposed.
            /// </summary>
            public static void CreateImageSetting(xml_node fs, string pin_name
                                 , int Width
                                 , int Height
                                 , int Stride
                                 , int Packed
                                 , int Interleaved
                                 , int ChannelCount
                                 , int PixelSize
                                 , byte* Data)
                {
                // A null node is ignored and nothing is written.
                if (fs == null) return;

	        fs.children.Clear();
	        fs.children.Add(new xml_node(fs, "PinName", "", pin_name));

		int i=Width;
	        fs.children.Add(new xml_node(fs, "Width", "", i.ToString()));
		i=Height;
	        fs.children.Add(new xml_node(fs, "Height", "", i.ToString()));
		i=Stride;
	        fs.children.Add(new xml_node(fs, "Stride", "", i.ToString()));
		i=Packed;
	        fs.children.Add(new xml_node(fs, "Packed", "", i.ToString()));
		i=Interleaved;
	        fs.children.Add(new xml_node(fs, "Interleaved", "", i.ToString()));
		i=ChannelCount;
	        fs.children.Add(new xml_node(fs, "ChannelCount", "", i.ToString()));
		i=PixelSize;
	        fs.children.Add(new xml_node(fs, "PixelSize", "", i.ToString()));
		// The pointer is stored as its int value in decimal, the form XmlGetIntPtrValue reads
		// back.
		i=(int)Data;
		fs.children.Add(new xml_node(fs, "Data", "", i.ToString())); // should be stringified address

	        // ChannelsBitAllocation is always added, with an empty value.
	        fs.children.Add(new xml_node(fs, "ChannelsBitAllocation", "", ""));
            }
        }

        public class ImageFilter:ImageFilterBase
        {
                public static int GetAPIVersion()
	        {
		        return 1020000;
	        }
	        public static string GetFilterName()
	        {
                string fname = "Morfológiai vékonyítás";
		        return fname;
	        }
	        public static string GetFilterGroupName()
	        {
		        return "Morfológiai (bináris) szűrők";
	        }
	        public static int GetFilterVersion()
	        {
		        return 1000000;
	        }
	        public static bool CanLocalize()
	        {
		        return true;
	        }
	
	        public static unsafe bool FilterCore (filtersettings* f, int sx, int sy, int sw, int sh)
	        {
                return false;
                }
        }
}
