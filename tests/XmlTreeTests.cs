using System;
using System.IO;
using FilterSpace;
using Xunit;

public unsafe class XmlTreeTests
{
    [Fact]
    public void NodeLookupsSettersAndSize()
    {
        xml_node root = new xml_node(null, "Root", "", "");
        root.XmlSetChildValueByName("Width", "640", false);
        root.XmlAddTag("Tag");
        root.XmlAddTag("tag");

        xml_node found = null;
        Assert.True(root.XmlIsChildExist("WIDTH"));
        Assert.True(root.XmlGetChildByName(&found, "width"));
        Assert.Equal("640", found.value);
        Assert.False(root.XmlGetChildByName(null, "Height"));

        root.XmlSetChildValueByName("WIDTH", "800", true);
        root.XmlSetChildValueByName("Height", 480, true);
        Assert.Equal("640", root.children[0].value);
        Assert.Equal("480", root.children[3].value);
        root.XmlSetChildValueByName("width", 800);
        Assert.Equal("800", root.children[0].value);

        root.XmlRemoveChildByName("TAG");
        Assert.Equal(3, root.children.Count);
        Assert.Equal("tag", root.children[1].name);

        int n = 7;
        root.value = "seven";
        Assert.False(root.XmlGetIntValue(&n));
        Assert.Equal(7, n);
        Assert.True(root.children[0].XmlGetIntValue(&n));
        Assert.Equal(800, n);

        // Root 2*(4+5)+16, Width 2*(5+3)+16, tag 2*3+16, Height 2*(6+3)+16.
        Assert.Equal(34 + 32 + 22 + 34, root.DangerousGetSize());
    }

    [Fact]
    public void CreateImageSettingWritesChildrenInOrder()
    {
        xml_node fs = new xml_node(null, "Image", "", "");
        fs.XmlAddTag("Old");
        ImageFilterBase.CreateImageSetting(fs, "Input", 640, 480, 644, 0, 1, 3, 8, (byte*)1234);
        string[] names = { "PinName", "Width", "Height", "Stride", "Packed", "Interleaved", "ChannelCount", "PixelSize", "Data", "ChannelsBitAllocation" };
        string[] values = { "Input", "640", "480", "644", "0", "1", "3", "8", "1234", "" };
        Assert.Equal(names.Length, fs.children.Count);
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Equal(names[i], fs.children[i].name);
            Assert.Equal(values[i], fs.children[i].value);
            Assert.Same(fs, fs.children[i].parent);
        }
        ImageFilterBase.CreateImageSetting(null, "Input", 1, 1, 1, 0, 0, 1, 1, null);

        // A 64-bit address is stored whole and reads back as the same pointer.
        IntPtr p = IntPtr.Zero, big = new IntPtr(0x123456789AL);
        ImageFilterBase.CreateImageSetting(fs, "Input", 640, 480, 644, 0, 1, 3, 8, (byte*)big);
        Assert.True(fs.children[8].XmlGetIntPtrValue(&p));
        Assert.Equal(big, p);
        fs.children[8].XmlSetIntPtrValue(big + 1);
        Assert.Equal("78187493531", fs.children[8].value);
    }

    static string Write(xml_node node)
    {
        using (StreamWriter sw = new StreamWriter(new MemoryStream()))
        {
            xml_parser.write_xmltree_into_file(sw, node, "");
            sw.Flush();
            sw.BaseStream.Position = 0;
            return new StreamReader(sw.BaseStream).ReadToEnd();
        }
    }

    [Fact]
    public void WriterPutsLeavesOnOneLineAndIndentsClosingTags()
    {
        xml_node leaf = new xml_node(null, "Width", "unit=\"px\"", "640");
        Assert.Equal("<Width unit=\"px\">640</Width>\n", Write(leaf));

        xml_node root = new xml_node(null, "Root", "", "r");
        xml_node mid = new xml_node(root, "Mid", "", "");
        root.children.Add(mid);
        mid.XmlSetChildValueByName("Leaf", "1", false);
        Assert.Equal("<Root>r\n\t<Mid>\n\t\t<Leaf>1</Leaf>\n\t</Mid>\n</Root>\n", Write(root));
    }

    static xml_node Read(string text)
    {
        using (StreamReader sr = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text))))
            return xml_parser.read_xmltree_from_file(sr);
    }

    [Fact]
    public void WrittenTreeReadsBackTheSame()
    {
        xml_node root = new xml_node(null, "Settings", "version=\"2\"", "");
        ImageFilterBase.CreateImageSetting(root, "Input", 640, 480, 640, 0, 0, 1, 1, null);
        xml_node pin = root.children[0];
        pin.children.Add(new xml_node(pin, "Note", "lang=\"hu\" kind=\"text\"", "Skeleton létrehozása"));
        pin.XmlAddTag("Empty");

        string written = Write(root);
        xml_node back = Read(written);
        Assert.Equal(written, Write(back));
        Assert.Equal("version=\"2\"", back.attributes);
        Assert.Equal("Input", back.children[0].value);
        Assert.Same(back.children[0], back.children[0].children[1].parent);
    }

    [Fact]
    public void ReaderSkipsTheDeclarationAndTakesSelfClosingTags()
    {
        xml_node root = Read("<?xml version=\"1.0\"?>\r\n<Root>\r\n\t<Pin name=\"in\" size=\"3\"/>\r\n\t<Width>640</Width>\r\n</Root>\r\n");
        Assert.Equal("Root", root.name);
        Assert.Equal(2, root.children.Count);
        Assert.Equal("Pin", root.children[0].name);
        Assert.Equal("name=\"in\" size=\"3\"", root.children[0].attributes);
        Assert.Empty(root.children[0].children);
        Assert.Equal("640", root.children[1].value);

        Assert.Null(Read(""));
    }
}
