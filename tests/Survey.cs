using System;
using System.IO;
using System.Text;

namespace Radar3D_Light.Tests
{
    /// <summary>
    /// Section files and a saved analysis made the way the program reads them.
    /// </summary>
    static class Survey
    {
        public const int Lines = 3;
        public const int Pitch = 5;
        static string first;
        static string saved;

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "radar3d-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The first of six .KHS sections: three vertical lines, then three horizontal ones, 5 cm
        /// apart, over a point reflector 15 cm deep below the middle of the grid, made at Er 8.
        /// </summary>
        public static string FirstFile
        {
            get
            {
                if (first == null)
                    first = Make(Lines, Pitch, 15, 8);
                return first;
            }
        }

        /// <summary>
        /// A new folder of 'lines' vertical, then 'lines' horizontal sections 'pitch' cm apart over
        /// a point reflector 'depth' cm below the middle of the grid, made at permittivity er;
        /// returns the first file.
        /// </summary>
        public static string Make(int lines, int pitch, int depth, double er)
        {
            string dir = NewFolder();
            for (int n = 0; n < 2 * lines; n++)
                WriteKhs(Path.Combine(dir, string.Format("L{0:00}.KHS", n + 1)), n % lines * pitch, (lines - 1) * pitch, depth, er);
            return Path.Combine(dir, "L01.KHS");
        }

        /// <summary>
        /// A .r3d7 that Data3D.Save3DData wrote from a read of FirstFile: Er 9.5, depth window 2 to
        /// 17 cm, sensitivity bar 4, core size 7, cursor (0.25, 0.5, 0.3), no reversal or rotation.
        /// </summary>
        public static string R3d7
        {
            get
            {
                if (saved == null)
                {
                    Data3D d = new Data3D();
                    d.Read2D(Lines, Lines, Pitch, 0, FirstFile);
                    d.SetEr(9.5f);
                    saved = Path.Combine(NewFolder(), "survey.r3d7");
                    d.Save3DData(saved, 0.25f, 0.5f, 0.3f, 2, 15, 4, 7, 0, 0, "", "", "");
                }
                return saved;
            }
        }

        /// <summary>
        /// The main window as the program starts it, with the key warning answered and, when load
        /// is set, R3d7 opened through File > read 3D data.
        /// </summary>
        public static MainForm Open(bool load)
        {
            MainForm form = new MainForm();
            using (Answerer a = new Answerer())
            {
                form.Show();
                if (load)
                {
                    a.FilePath = R3d7;
                    Ui.Click(form, "MenuRead3D_Click");
                }
            }
            return form;
        }

        /// <summary>
        /// One section 'line' cm from the edge of a grid 'width' cm wide, its traces 0.25 cm apart
        /// and one beyond: type 0, a text line with the survey date at character 18, the trace
        /// count at 0x68, and each trace the direct wave at time zero (sample 17) and the echo at
        /// the reflector's two-way time, the same pulse inside the program's pass band, stored
        /// times 16.
        /// </summary>
        static void WriteKhs(string path, int line, int width, int depth, double er)
        {
            int traces = width * 4 + 2;
            double mid = width / 2.0;
            byte[] b = new byte[13832 + 3074 * traces];
            byte[] text = Encoding.ASCII.GetBytes("GROUND RADAR    2026/12/13 10:00:00 \r\n");
            Array.Copy(text, 0, b, 2, text.Length);
            b[0x68] = (byte)traces;
            double v = 29.9792458 / Math.Sqrt(er);
            for (int j = 0; j < traces; j++)
            {
                double r2 = (line - mid) * (line - mid) + (j * 0.25 - mid) * (j * 0.25 - mid);
                double t = 17 + 2 * Math.Sqrt(depth * depth + r2) / v / 0.015625;
                for (int i = 0; i < 768; i++)
                {
                    short s = (short)(1000 * (Pulse(i - t) + Pulse(i - 17)) * 16);
                    BitConverter.GetBytes(s).CopyTo(b, 13832 + 3074 * j + 2 * i);
                }
            }
            File.WriteAllBytes(path, b);
        }

        /// <summary>
        /// The pulse 'samples' away from its centre, 1 there.
        /// </summary>
        static double Pulse(double samples)
        {
            double a = samples * samples / 64.0;
            return (1 - 2 * a) * Math.Exp(-a);
        }
    }
}
