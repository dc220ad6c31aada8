// Stands in for the image-processing host program that loads the plug-in, which can't be had
// here: it does the host's part and no more. It reads an image into the plug-in's binary input
// buffer, shows the settings dialog, thins the image and writes the result with its description.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FilterSpace;
using FilterTemplate;

static class Program
{
    [STAThread]
    static unsafe int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: ThinningHost.exe <input image> <output image>");
            return 2;
        }

        Console.WriteLine("group:       " + ImageFilter.GetFilterGroupName());
        Console.WriteLine("name:        " + ImageFilter.GetFilterName());
        Console.WriteLine("version:     " + ImageFilter.GetFilterVersion());
        Console.WriteLine("API version: " + ImageFilter.GetAPIVersion());

        int width, height, stride;
        byte[] input, output;
        using (Bitmap image = new Bitmap(args[0]))
        {
            width = image.Width;
            height = image.Height;
            stride = width;
            input = new byte[stride * height];
            output = new byte[stride * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if (image.GetPixel(x, y).GetBrightness() >= 0.5f) input[y * stride + x] = 255;
        }

        fixed (byte* inData = input, outData = output)
        {
            filtersettings fs = new filtersettings { width = width, height = height, stride = stride, input = inData, output = outData };
            using (SettingsForm form = new SettingsForm(&fs))
            {
                Application.Run(form);
                if (form.FilterCancelled)
                {
                    Console.WriteLine("cancelled: nothing written");
                    return 1;
                }
            }

            ImageFilter.FilterImage(&fs);

            using (Bitmap result = new Bitmap(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        result.SetPixel(x, y, output[y * stride + x] != 0 ? Color.White : Color.Black);
                result.Save(args[1]);
            }

            xml_node description = new xml_node(null, "ImageSetting", "", "");
            ImageFilterBase.CreateImageSetting(description, "Output", width, height, stride, 0, 0, 1, 1, outData);
            using (StreamWriter sw = new StreamWriter(args[1] + ".xml"))
                xml_parser.write_xmltree_into_file(sw, description, "");
            Console.WriteLine("thinned with iterations = " + fs.iterations + ": " + args[1] + ", " + args[1] + ".xml");
        }
        return 0;
    }
}
