// Part of the Report Viewer stand-in: writes an A4 EMF page of text lines, as a header record,
// one EMR_EXTTEXTOUTW record a line and an end record.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    internal static class EmfPage
    {
        private const int Width = 2480, Height = 3508, LineHeight = 40, Margin = 100;

        public static byte[] Write(IList<string> lines)
        {
            MemoryStream records = new MemoryStream();
            BinaryWriter w = new BinaryWriter(records);
            for (int i = 0; i < lines.Count; i++)
            {
                byte[] text = Encoding.Unicode.GetBytes(lines[i]);
                int chars = lines[i].Length;
                int textSize = (text.Length + 3) / 4 * 4;
                w.Write(84); w.Write(76 + textSize + 4 * chars);     // EMR_EXTTEXTOUTW, size
                w.Write(0); w.Write(0); w.Write(Width - 1); w.Write(Height - 1);
                w.Write(1); w.Write(0f); w.Write(0f);                 // GM_COMPATIBLE, scales
                w.Write(Margin); w.Write(Margin + i * LineHeight);  // reference point
                w.Write(chars); w.Write(76);                         // characters, string offset
                w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.Write(0); // options, clip rectangle
                w.Write(76 + textSize);                              // spacing offset
                w.Write(text); w.Write(new byte[textSize - text.Length]);
                for (int c = 0; c < chars; c++)
                    w.Write(LineHeight / 2);
            }
            w.Write(14); w.Write(20); w.Write(0); w.Write(16); w.Write(20); // EMR_EOF

            MemoryStream page = new MemoryStream();
            BinaryWriter h = new BinaryWriter(page);
            h.Write(1); h.Write(88);                                  // EMR_HEADER, size
            h.Write(0); h.Write(0); h.Write(Width - 1); h.Write(Height - 1);
            h.Write(0); h.Write(0); h.Write(21000); h.Write(29700);  // frame in 0.01 mm
            h.Write(0x464D4520); h.Write(0x10000);                    // " EMF", version
            h.Write(88 + (int)records.Length); h.Write(lines.Count + 2);
            h.Write((short)1); h.Write((short)0);                     // handles, reserved
            h.Write(0); h.Write(0); h.Write(0);                       // description, palette
            h.Write(Width); h.Write(Height); h.Write(210); h.Write(297);
            h.Write(records.ToArray());
            return page.ToArray();
        }
    }
}
