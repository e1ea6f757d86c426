// SkinResources: build-time tool (run under mono by SkinResources.targets) that writes the placeholder
// resources the program reads at run time: the skins Classic and NSeries (blank bitmaps and "R,G,B"
// colour strings under every ID the UI asks for, read by DllReader), MainForm's $this.Icon, and a device theme
// (a zip of the same bitmaps as PNG files and the NSeries colours in colors.xml, read by ZipSkinReader).
// Usage: SkinResources.exe <Classic|NSeries|MainForm|Theme> <output .resources or .zip file>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Resources;

namespace SkinResources
{
    public static class Program
    {
        // Bitmap IDs asked for by the UI (ranges inclusive)
        private static readonly int[][] m_bitmapRanges =
        {
            new[] { 1000, 1024 }, new[] { 2000, 2014 }, new[] { 3000, 3008 }, new[] { 4000, 4008 }, new[] { 4010, 4010 },
            new[] { 5000, 5006 }, new[] { 5008, 5009 }, new[] { 6000, 6002 }, new[] { 7000, 7005 },
            new[] { 9000, 9014 }, new[] { 9021, 9037 }, new[] { 9039, 9042 }, new[] { 9044, 9049 }, new[] { 9051, 9052 },
            new[] { 9054, 9057 }, new[] { 9059, 9059 }, new[] { 9061, 9062 }, new[] { 9066, 9070 }, new[] { 9077, 9086 },
            new[] { 9090, 9092 }, new[] { 10000, 10002 }, new[] { 10004, 10012 }
        };

        // Colour IDs asked for by the UI: ID, Classic, NSeries ("R,G,B" as DllReader reads them)
        private static readonly string[][] m_colors =
        {
            new[] { "COLOR1000", "0,51,102", "40,40,40" },        // form border, title gradient start
            new[] { "COLOR1001", "214,227,242", "230,230,230" },  // menu background, title gradient end
            new[] { "COLOR1002", "160,190,230", "190,190,190" },  // menu selection
            new[] { "COLOR1004", "0,0,0", "0,0,0" },              // list text
            new[] { "COLOR1005", "255,255,255", "255,255,255" },  // selected list text
            new[] { "COLOR1007", "200,200,200", "180,180,180" },  // separators, column headers
            new[] { "COLOR1008", "0,51,102", "40,40,40" },        // status bar text
            new[] { "COLOR3000", "0,0,0", "0,0,0" },              // button text
            new[] { "COLOR3001", "0,51,153", "51,51,51" },        // checked button text, hovered tree row
            new[] { "COLOR4000", "240,244,250", "245,245,245" },  // panel gradient start
            new[] { "COLOR4001", "214,227,242", "225,225,225" },  // panel gradient end
            new[] { "COLOR4002", "255,255,255", "255,255,255" },  // sub panel gradient start
            new[] { "COLOR4003", "230,236,245", "235,235,235" },  // sub panel gradient end
            new[] { "COLOR4004", "0,0,0", "0,0,0" },              // texts
            new[] { "COLOR4005", "64,64,64", "64,64,64" },
            new[] { "COLOR4006", "0,51,153", "51,51,51" },
            new[] { "COLOR4007", "0,0,0", "0,0,0" },
            new[] { "COLOR4008", "255,255,255", "255,255,255" },
            new[] { "COLOR4009", "64,64,64", "64,64,64" },
            new[] { "COLOR5000", "0,102,204", "0,102,153" },      // links
            new[] { "COLOR5001", "0,0,0", "0,0,0" },
            new[] { "COLOR5002", "96,96,96", "96,96,96" },
            new[] { "COLOR5003", "0,0,0", "0,0,0" },
            new[] { "COLOR6000", "0,0,0", "0,0,0" },
            new[] { "COLOR7000", "255,255,255", "255,255,255" },  // header text
            new[] { "COLOR7002", "64,64,64", "64,64,64" },
            new[] { "COLOR8000", "0,0,0", "0,0,0" },
            new[] { "COLOR10000", "240,244,250", "245,245,245" }, // gradients
            new[] { "COLOR10001", "214,227,242", "225,225,225" },
            new[] { "COLOR11000", "255,255,255", "255,255,255" },
            new[] { "COLOR11001", "230,236,245", "235,235,235" },
            new[] { "COLOR11002", "0,51,102", "40,40,40" },
            new[] { "COLOR11003", "214,227,242", "230,230,230" },
            new[] { "COLOR11004", "160,160,160", "160,160,160" }  // item border
        };

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: SkinResources.exe <Classic|NSeries|MainForm|Theme> <output .resources or .zip file>");
                return 1;
            }

            if (args[0] == "Theme")
            {
                using (ZipArchive zip = new ZipArchive(File.Create(args[1]), ZipArchiveMode.Create))
                {
                    foreach (KeyValuePair<string, Size> bitmap in Bitmaps())
                    {
                        MemoryStream png = new MemoryStream();
                        Placeholder(bitmap.Key, bitmap.Value).Save(png, ImageFormat.Png);
                        using (Stream entry = zip.CreateEntry(bitmap.Key + ".png").Open())
                        {
                            png.WriteTo(entry);
                        }
                    }
                    using (StreamWriter colors = new StreamWriter(zip.CreateEntry("colors.xml").Open()))
                    {
                        colors.Write("<colors>");
                        foreach (string[] color in m_colors)
                        {
                            string[] rgb = color[2].Split(',');
                            colors.Write("<color name=\"{0}\" red=\"{1}\" green=\"{2}\" blue=\"{3}\" />", color[0], rgb[0], rgb[1], rgb[2]);
                        }
                        colors.Write("</colors>");
                    }
                }
                return 0;
            }

            using (ResourceWriter writer = new ResourceWriter(args[1]))
            {
                if (args[0] == "MainForm")
                {
                    writer.AddResource("$this.Icon", Icon.FromHandle(new Bitmap(32, 32).GetHicon()));
                }
                else
                {
                    int column = args[0] == "NSeries" ? 2 : 1;

                    foreach (KeyValuePair<string, Size> bitmap in Bitmaps())
                    {
                        writer.AddResource(bitmap.Key, Placeholder(bitmap.Key, bitmap.Value));
                    }

                    foreach (string[] color in m_colors)
                    {
                        writer.AddResource(color[0], color[column]);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Every bitmap the UI asks for, by name, with its size.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, Size>> Bitmaps()
        {
            foreach (int[] range in m_bitmapRanges)
            {
                for (int id = range[0]; id <= range[1]; id++)
                {
                    yield return new KeyValuePair<string, Size>("PNG" + id, BitmapSize(id));
                }
            }
            yield return new KeyValuePair<string, Size>("CatalogsNotSupportedFileFormatIcon", new Size(32, 32));
            yield return new KeyValuePair<string, Size>("default_preview", new Size(120, 160));
            yield return new KeyValuePair<string, Size>("PGSubPanelHeader", new Size(200, 24));
        }

        private static Bitmap Blank(Size size)
        {
            return new Bitmap(size.Width, size.Height);
        }

        /// <summary>
        /// A blank bitmap; those that a user must see to use them (check boxes, plus/minus signs, tabs, the
        /// Mobile tab's copy and delete buttons, a download's cancel button) get a frame (the chosen tab's black, a dimmed
        /// button's light), a checked box a filled square, a plus/minus sign its lines, a download's progress a grey fill.
        /// </summary>
        private static Bitmap Placeholder(string name, Size size)
        {
            Bitmap bitmap = Blank(size);
            int id;
            if (!int.TryParse(name.Substring(3), out id) || !(In(id, 9026, 9029) || In(id, 9034, 9037) || In(id, 9047, 9049) || In(id, 9055, 9057)
                || In(id, 9090, 9091) || In(id, 7004, 7005)))
            {
                return bitmap;
            }
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                int w = size.Width - 1;
                int h = size.Height - 1;
                if (In(id, 9047, 9049))
                {
                    g.Clear(Color.Gray);
                }
                g.DrawRectangle(id == 9029 ? Pens.LightGray : id == 7004 ? Pens.Black : Pens.Gray, 0, 0, w, h);
                if (id == 9036 || id == 9037)
                {
                    g.FillRectangle(Brushes.Black, 3, 3, w - 5, h - 5);
                }
                if (id == 9090 || id == 9091)
                {
                    g.DrawLine(Pens.Black, 3, h / 2, w - 3, h / 2);
                }
                if (id == 9090)
                {
                    g.DrawLine(Pens.Black, w / 2, 3, w / 2, h - 3);
                }
            }
            return bitmap;
        }

        private static bool In(int id, int first, int last)
        {
            return id >= first && id <= last;
        }

        /// <summary>
        /// A plausible size per group of IDs; most are left/middle/right pieces of bars, headers and buttons.
        /// </summary>
        private static Size BitmapSize(int id)
        {
            if (In(id, 7000, 7002))
                return new Size(8, 34);     // tab control header, the tabs stand in it
            if (id == 7003)
                return new Size(8, 6);      // line below the tabs
            if (In(id, 7004, 7005))
                return new Size(130, 26);   // tabs
            if (In(id, 9034, 9037) || In(id, 9090, 9091))
                return new Size(12, 12);    // check boxes and plus/minus signs of tree and list rows
            if (In(id, 1006, 1021))
                return new Size(20, 20);    // caption buttons
            if (id == 2000)
                return new Size(200, 400);  // device panel background
            if (id == 2014)
                return new Size(120, 200);  // device image
            if (In(id, 2007, 2013) || id == 9052 || id == 9054 || id == 9059 || In(id, 9061, 9062)
                || In(id, 9067, 9070) || id == 9077 || id >= 10000)
                return new Size(16, 16);    // icons, animation frames
            if (In(id, 3000, 3002))
                return new Size(200, 24);   // navigation panel background, tiled top to bottom
            if (In(id, 3003, 3008))
                return new Size(190, 43);   // navigation buttons, as wide as the navigation panel
            if (In(id, 9026, 9033) || In(id, 9039, 9042) || In(id, 9055, 9057) || id == 9066)
                return new Size(24, 24);    // state images of buttons
            if (id == 4010 || id == 5000 || id == 5008)
                return new Size(120, 90);   // pictures
            if (id == 5009)
                return new Size(400, 60);   // banner
            if (In(id, 9021, 9025))
                return new Size(200, 16);   // progress bar and its frames
            if (id == 9092)
                return new Size(200, 100);  // description background
            return new Size(8, 24);
        }
    }
}
