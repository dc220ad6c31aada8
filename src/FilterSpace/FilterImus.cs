using System;
using System.Threading;
using System.ComponentModel.Design;

namespace FilterSpace{
    public unsafe struct filtersettings
    {
        public int iterations;       // 0 = skeleton, 1..40 = at most that many thinning passes

        // 8-bit one-channel binary image: 0 = background, any other value = foreground
        public int width, height, stride;
        public byte* input;          // read by FilterCore
        public byte* output;         // written by FilterCore, same geometry as input
        public int subiteration;     // which half-pass of a thinning pass to run: 0 or 1
    }

    public unsafe class nCoreProcessor : IDisposable
    {
        public nCoreProcessor (filtersettings* fs, int sx, int sy, int sw, int sh)
        {
            fset = fs;
            x = sx; y = sy; w = sw; h = sh;
            sync = new Semaphore(0, 1);
            upd = new Semaphore(0, 1);
            thread = new Thread(Work);
            thread.IsBackground = true;
            thread.Start();
        }
        
        private filtersettings* fset = null;

        int x, y, w, h;

        Semaphore sync, upd;
        Thread thread;
        bool changed, stop;

        // the thread runs FilterCore on its rectangle each time sync is released
        private void Work()
        {
            while (true)
            {
                sync.WaitOne();
                if (stop) return;
                changed = ImageFilter.FilterCore(fset, x, y, w, h);
                upd.Release();
            }
        }

        public void Start()
        {
            sync.Release();
        }

        // waits for the run that Start began, and tells whether it deleted a pixel
        public bool Finish()
        {
            upd.WaitOne();
            return changed;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                stop = true;
                sync.Release();
                thread.Join();
                sync.Close();
                upd.Close();
            }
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

	        fs.children.Add(new xml_node(fs, "Width", "", Width.ToString()));
	        fs.children.Add(new xml_node(fs, "Height", "", Height.ToString()));
	        fs.children.Add(new xml_node(fs, "Stride", "", Stride.ToString()));
	        fs.children.Add(new xml_node(fs, "Packed", "", Packed.ToString()));
	        fs.children.Add(new xml_node(fs, "Interleaved", "", Interleaved.ToString()));
	        fs.children.Add(new xml_node(fs, "ChannelCount", "", ChannelCount.ToString()));
	        fs.children.Add(new xml_node(fs, "PixelSize", "", PixelSize.ToString()));
		// XmlSetIntPtrValue stores the pointer in the form XmlGetIntPtrValue reads back.
		xml_node data = new xml_node(fs, "Data", "", "");
		data.XmlSetIntPtrValue((IntPtr)Data);
		fs.children.Add(data);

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
		        return "Morfológiai vékonyítás";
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
	
	        // 1 for a foreground pixel, 0 for background and for anything outside the image
	        static unsafe int Pixel(filtersettings* f, int x, int y)
	        {
                if (x < 0 || y < 0 || x >= f->width || y >= f->height) return 0;
                return f->input[y * f->stride + x] != 0 ? 1 : 0;
	        }

	        /// <summary>
	        /// One half-pass of Zhang-Suen thinning over the rectangle: reads f->input, writes every
	        /// pixel of the rectangle into f->output, and returns true when it deleted a pixel.
	        /// </summary>
	        public static unsafe bool FilterCore (filtersettings* f, int sx, int sy, int sw, int sh)
	        {
                bool deleted = false;
                int* p = stackalloc int[8];
                for (int y = sy; y < sy + sh; y++)
                    for (int x = sx; x < sx + sw; x++)
                    {
                        byte v = f->input[y * f->stride + x];
                        if (v != 0)
                        {
                            // the neighbours P2..P9, clockwise from north
                            p[0] = Pixel(f, x, y - 1); p[1] = Pixel(f, x + 1, y - 1);
                            p[2] = Pixel(f, x + 1, y); p[3] = Pixel(f, x + 1, y + 1);
                            p[4] = Pixel(f, x, y + 1); p[5] = Pixel(f, x - 1, y + 1);
                            p[6] = Pixel(f, x - 1, y); p[7] = Pixel(f, x - 1, y - 1);
                            int b = 0, a = 0;
                            for (int i = 0; i < 8; i++)
                            {
                                b += p[i];
                                if (p[i] == 0 && p[(i + 1) % 8] == 1) a++;
                            }
                            bool rule = f->subiteration == 0
                                ? p[0] * p[2] * p[4] == 0 && p[2] * p[4] * p[6] == 0
                                : p[0] * p[2] * p[6] == 0 && p[0] * p[4] * p[6] == 0;
                            if (b >= 2 && b <= 6 && a == 1 && rule)
                            {
                                v = 0;
                                deleted = true;
                            }
                        }
                        f->output[y * f->stride + x] = v;
                    }
                return deleted;
                }

	        /// <summary>
	        /// Thins the whole image of f, one horizontal band a processor: full passes until a pass
	        /// deletes nothing, or iterations passes when that is not 0. f->input stays as it is, and
	        /// the result is in f->output.
	        /// </summary>
	        public static unsafe void FilterImage(filtersettings* f)
	        {
                int n = Math.Min(Environment.ProcessorCount, f->height);
                byte[] between = new byte[f->stride * f->height];
                fixed (byte* tmp = between)
                {
                    filtersettings s = *f;
                    nCoreProcessor[] cores = new nCoreProcessor[n];
                    for (int i = 0; i < n; i++)
                    {
                        int top = i * f->height / n, bottom = (i + 1) * f->height / n;
                        cores[i] = new nCoreProcessor(&s, 0, top, f->width, bottom - top);
                    }

                    // the first half-pass reads the host's input; after that each half-pass reads
                    // what the last one wrote, into tmp and back, so every full pass ends in output
                    bool changed = true;
                    for (int pass = 0; changed && (f->iterations == 0 || pass < f->iterations); pass++)
                    {
                        changed = false;
                        for (s.subiteration = 0; s.subiteration < 2; s.subiteration++)
                        {
                            s.output = s.input == tmp ? f->output : tmp;
                            for (int i = 0; i < n; i++) cores[i].Start();
                            for (int i = 0; i < n; i++) changed |= cores[i].Finish();
                            s.input = s.output;
                        }
                    }

                    for (int i = 0; i < n; i++) cores[i].Dispose();
                }
	        }
        }
}
