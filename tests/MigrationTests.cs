/*
 * Builds a synthetic volume, turns it into a spectrum with FData.MakeFData, and checks Migration,
 * StartErChk2 and Filter against it. Each test gets its own volume and two float arrays from
 * calloc; TearDown frees them along with the FData. The volume is indexed (z * N + y) * N + x, so
 * a flat index n splits back into x = n % N, y = n / N % N and z = n / (N * N).
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using NUnit.Framework;

namespace Radar3D_Light.Tests
{
    /// <summary>
    /// FData.Migration on a synthetic volume: one point reflector under trace (15, 15), 10 cm deep
    /// at Er 8, recorded as a diffraction hyperbola with the program's trace spacing and sample
    /// interval.
    /// </summary>
    [TestFixture]
    public unsafe class MigrationTests
    {
        /// <summary>
        /// 31 by 31 traces of 256 samples; the reflector's apex is at sample 40.
        /// </summary>
        const int N = 31, Z = 256, Apex = 40;
        /// <summary>
        /// MX is the trace spacing in metres and MT the sample interval in seconds.
        /// </summary>
        const float MX = 0.0075f, MT = 4.6875e-11f, Er = 8f;
        int[] volume;
        FData fd;
        float* fr, fi;

        [SetUp]
        public void MakeSpectrum()
        {
            // Half the wave speed, because travel time covers the way down and back. At Er 8 it is
            // about 5.3e7 m/s, so 40 samples of 4.6875e-11 s put the apex near 0.099 m.
            double v2 = 299792458.0 / Math.Sqrt(Er) / 2.0;
            volume = new int[Z * N * N];
            for (int y = 0; y < N; y++)
                for (int x = 0; x < N; x++)
                {
                    double r = Math.Sqrt((x - 15) * (x - 15) + (y - 15) * (y - 15)) * MX;
                    // Arrival time, in samples, along the hyperbola: sqrt(40^2 + (r / v2 / MT)^2).
                    double t = Math.Sqrt(Apex * Apex + Math.Pow(r / v2 / MT, 2));
                    for (int z = 0; z < Z; z++)
                    {
                        double a = (z - t) * (z - t) / 2.0;
                        // A Ricker-shaped pulse centred on that time, 1000 at its peak and
                        // negative on either side.
                        volume[(z * N + y) * N + x] = (int)(1000 * (1 - 2 * a) * Math.Exp(-a));
                    }
                }
            fd = new FData(N, N, Z, 0);
            // GetFDataSize counts floats, so each array holds that many 4-byte elements.
            fr = (float*)Module1.calloc((uint)fd.GetFDataSize(), 4);
            fi = (float*)Module1.calloc((uint)fd.GetFDataSize(), 4);
            // MakeFData returns 0 on success.
            Assert.AreEqual(0, fd.MakeFData(volume, fr, fi));
        }

        [TearDown]
        public void Free()
        {
            fd.Dispose();
            Module1.free(fr);
            Module1.free(fi);
        }

        [Test]
        public void PointReflectorFocusesAtItsApex()
        {
            int[] result = new int[volume.Length];
            Assert.AreEqual(0, fd.Migration(fr, fi, result, Er, MX, MT));
            // Index of the largest value in the result.
            int peak = Enumerable.Range(0, result.Length).OrderByDescending(n => result[n]).First();
            Assert.AreEqual(15, peak % N, "x");
            Assert.AreEqual(15, peak / N % N, "y");
            // The depth may be one sample off the apex.
            Assert.AreEqual(Apex, peak / (N * N), 1, "z");
            // A point on the flank of the hyperbola is spread out: its energy moves to the apex.
            int flank = ((int)Math.Round(Math.Sqrt(Apex * Apex + Math.Pow(12 * MX / (299792458.0 / Math.Sqrt(Er) / 2.0) / MT, 2))) * N + 15) * N + 27;
            // The flank point is twelve traces to the side, at x = 27. There r = 0.09 m is about
            // 36.2 samples of travel, so t = sqrt(1600 + 1312) is about 54, and the sample sits at
            // z = 54, y = 15.
            Assert.Greater(volume[flank], 500);
            // After migration it must hold less than a fifth of the peak.
            Assert.Less(Math.Abs(result[flank]) * 5, result[peak]);
        }

        [Test]
        public void MigrationLeavesTheSpectrumForTheNextRun()
        {
            // Copies the real part before two runs on the same spectra.
            float[] before = new float[fd.GetFDataSize()];
            for (int n = 0; n < before.Length; n++)
                before[n] = fr[n];
            int[] first = new int[volume.Length];
            int[] second = new int[volume.Length];
            fd.Migration(fr, fi, first, Er, MX, MT);
            fd.Migration(fr, fi, second, Er, MX, MT);
            // Both runs give the same output, and fr keeps every value it had.
            Assert.AreEqual(first, second);
            for (int n = 0; n < before.Length; n++)
                Assert.AreEqual(before[n], fr[n]);
        }

        [Test]
        public void StartErChk2ReturnsErChksScore()
        {
            // Marks each sample 1 above 100, 2 below -100 and 0 in between.
            byte[] chk = volume.Select(d => (byte)(d > 100 ? 1 : d < -100 ? 2 : 0)).ToArray();
            int started = fd.StartErChk2(fr, fi, volume, 6f, MX, MT, chk);

            // ErChk itself, on copies of the spectra set where StartErChk2 puts them.
            FData direct = new FData(N, N, Z, 0);
            // A second FData whose spectrum fields and INPUT are set by hand, so ErChk sees the
            // same data that StartErChk2 was given.
            Set(direct, "FFTR", Copy(fr));
            Set(direct, "FFTI", Copy(fi));
            typeof(FData).GetField("INPUT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(direct, volume);
            int expected = direct.ErChk(6f, MX, MT, chk);
            direct.Dispose();
            Assert.AreNotEqual(0, expected);
            Assert.AreEqual(expected, started);
        }

        [Test]
        public void FilterTapersTheHighCut()
        {
            // A cosine on every trace, in the falling edge of the program's band (35, 4, 20):
            // with 256 samples, bins 52 to 64 fall from 1 to 0, and bin 54 keeps most of it.
            int[] wave = new int[Z * 4 * 4];
            // With 4 by 4 traces, n / 16 is the sample number, so all 16 traces of a sample hold
            // the same value, 1000 cos(2 pi 54 s / 256).
            for (int n = 0; n < wave.Length; n++)
                wave[n] = (int)(1000 * Math.Cos(2 * Math.PI * 54 * (n / 16) / Z));
            FData f = new FData(4, 4, Z, 0);
            Assert.AreEqual(0, f.Filter(wave, 35, 4, 20));
            f.Dispose();
            // wave[5] is sample 0 of trace 5 and was 1000 before filtering; it must end within 100
            // of 900.
            Assert.AreEqual(900, wave[5], 100);
        }

        float* Copy(float* from)
        {
            // Same size as the fixture's arrays, so the copy fits the field it is put in.
            float* to = (float*)Module1.calloc((uint)fd.GetFDataSize(), 4);
            for (int n = 0; n < fd.GetFDataSize(); n++)
                to[n] = from[n];
            return to;
        }

        static void Set(FData f, string name, float* p)
        {
            // A method owned by FData, with visibility checks skipped, can store into the class's
            // private pointer field; the IntPtr argument becomes the stored pointer.
            DynamicMethod set = new DynamicMethod("Set", null, new[] { typeof(FData), typeof(IntPtr) }, typeof(FData), true);
            ILGenerator il = set.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, typeof(FData).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Ret);
            set.Invoke(null, new object[] { f, (IntPtr)p });
        }
    }
}
