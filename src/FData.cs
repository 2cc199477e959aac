/*
 * Pads an integer volume into power-of-two complex buffers and filters or migrates it in the
 * frequency domain, using native float buffers from Module1.calloc and Module1.free. MakeFData
 * copies slices from zShift on into the layout y*(FXSize*FZSize) + z*FXSize + x, replicates edges
 * into the padding and calls fft3d. Filter then tapers the Z axis with ncut_hanning and inverts
 * the transform, while Migration remaps the spectrum along Z and inverts it, and ReFormat writes
 * the real part back into an int array. StartErChk2 copies a spectrum into FFTR/FFTI and runs
 * ErChk through a delegate on another thread, pumping messages until ErChkCompleted stores the
 * score, frees the copies and nulls INPUT. AGC and GetNoizeLevel work on the int arrays directly,
 * and every method shares the sizes set in the constructor.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

unsafe partial class FData : IDisposable
{
    /// <summary>
    /// Matches ErChk's signature, so a check can run asynchronously and be collected in ErChkCompleted.
    /// </summary>
    public delegate int Method(float Er, float MX, float MT, byte[] chktable);

    /// <summary>
    /// Input volume dimensions; the int arrays passed in are read as (z*YSize + y)*XSize + x, as
    /// the MakeFData copy loop and ReFormat show.
    /// </summary>
    private int XSize;
    private int YSize;
    private int ZSize;
    /// <summary>
    /// FXSize and FYSize are powers of two strictly above XSize and YSize. FZSize is ZSize
    /// unchanged, so the radix-2 fft along Z is a true DFT only when ZSize is itself a power of
    /// two.
    /// </summary>
    private int FXSize;
    private int FYSize;
    private int FZSize;
    /// <summary>
    /// Element count of each padded buffer, FXSize*FZSize*FYSize; every calloc here asks for this
    /// many 4-byte floats.
    /// </summary>
    private int FXYZSize;
    /// <summary>
    /// Count of leading input slices left out of the transform: input slice zShift lands in padded
    /// slice 0, and ReFormat writes back from data slice zShift on.
    /// </summary>
    private int zShift;
    /// <summary>
    /// Written by ErChkCompleted on the thread that completes the asynchronous call and read by
    /// ErResult; it keeps its last value between runs.
    /// </summary>
    private int ErChkResult;
    /// <summary>
    /// Native spectrum copies owned by one StartErChk2 run: allocated there, read by ErChk, freed
    /// by ErChkCompleted or FreeBuffers.
    /// </summary>
    private float* FFTR;
    private float* FFTI;
    /// <summary>
    /// Input volume for ErChk; it also serves as the completion flag that StartErChk2 polls, since
    /// it becomes null only after ErChkResult is set.
    /// </summary>
    private int[] INPUT;

    public FData(int x, int y, int z,int shift)
    {
        XSize = x;
        YSize = y;
        ZSize = z;
        int n = 0;
        // Finds the smallest power of two strictly greater than x. x = 100 stops at n = 7 and
        // gives 128, while x = 128 goes on to 256 because the test is >=.
        do
        {
            n++;
        } while (x >= (int)Math.Pow((double)2.0, (double)n));
        FXSize = Convert.ToInt32(Math.Pow((double)2.0, (double)n));
        n = 0;
        do
        {
            n++;
        } while (YSize >= (int)Math.Pow((double)2.0, (double)n));
        FYSize = Convert.ToInt32(Math.Pow((double)2.0, (double)n));
        // Z is not padded, so every Z transform runs over exactly ZSize points.
        FZSize = ZSize;
        zShift = shift;
        INPUT = null;
        FFTR = null;
        FFTI = null;
        FXYZSize = FXSize * FZSize * FYSize;
    }
    /// <summary>
    /// Returns a count of floats, not bytes; buffers handed to MakeFData and Migration need this
    /// many elements each.
    /// </summary>
    public int GetFDataSize()
    {
        return FXYZSize;
    }
    /// <summary>
    /// Band-passes the volume along Z and writes it back into data in place: forward transform,
    /// Hanning-tapered cut, inverse transform, ReFormat. Returns 0, or -1 when an allocation or
    /// MakeFData fails. On every path, the finally block frees whatever is still allocated.
    /// </summary>
    public int Filter(int[] data, int fl, int fh, int fw)
    {
        float* fftr = null, ffti = null;
        float* outr = null, outi = null;
        try
        {
            fftr = (float*)Module1.calloc((uint)FXYZSize, 4);
            ffti = (float*)Module1.calloc((uint)FXYZSize, 4);
            if (fftr != null && ffti != null)
            {
                // DoEvents between stages keeps the window repainting while this long computation
                // runs on the UI thread.
                Application.DoEvents();
                if (0 > MakeFData(data, fftr, ffti))
                {
                    Debug.WriteLine("error");
                    return -1;
                }
                Application.DoEvents();
                // fl, fh and fw divide the Z length into bin indices, so none may be zero. With
                // FZSize 512, fl 64, fh 4 and fw 128, the band edges are bins 8 and 128 with a
                // 4-bin taper.
                int n = FZSize;
                ncut_hanning(fftr, ffti, FXSize, n, FYSize,
                    n / fl, n / fh, n / fw);
                Application.DoEvents();
                outr = (float*)Module1.calloc((uint)FXYZSize, 4);
                outi = (float*)Module1.calloc((uint)FXYZSize, 4);
                if (outr != null && outi != null)
                {
                    Application.DoEvents();
                    // ifft3d uses fftr/ffti as scratch and overwrites them, so they are freed
                    // straight after rather than reused.
                    ifft3d(fftr, ffti, outr, outi, FXSize, FZSize, FYSize);
                    Application.DoEvents();
                    // Each freed pointer is set to null so finally does not free it again; outr is
                    // left for finally because ReFormat still reads it.
                    Module1.free(fftr);
                    fftr = null;
                    Module1.free(ffti);
                    ffti = null;
                    Module1.free(outi);
                    outi = null;
                    // Only data slices from zShift up are rewritten; lower slices keep their input
                    // values.
                    ReFormat(data, outr);
                    return 0;
                }
                Debug.WriteLine("error");
                return -1;
            }
            Debug.WriteLine("error");
            return -1;
        }
        finally
        {
            if(fftr!=null)
                Module1.free(fftr);
            if (ffti != null)
                Module1.free(ffti);
            if (outr != null)
                Module1.free(outr);
            if (outi != null)
                Module1.free(outi);
        }
    }
    /// <summary>
    /// Builds the padded volume and writes its forward transform to fftr/ffti, laid out as
    /// y*(FXSize*FZSize) + z*FXSize + x. Input slice zShift+z goes to padded slice z. The data is
    /// centred in X by xOffset = (FXSize-XSize)/2 and in Y by yOffset = (FYSize-YSize)/2, so XSize
    /// 100 gives an offset of 14. The copy does not write padded slices from ZSize-zShift up.
    /// Returns 0, or -1 when a buffer cannot be allocated.
    /// </summary>
    public int MakeFData(int[] input, float* fftr, float* ffti)
    {
        float* r = null, i = null;
        try
        {
            int FFTSIZE = FXYZSize;
            // fft3d overwrites its inputs, so r and i are only working buffers, freed in finally;
            // fftr/ffti alone carry the result.
            r = (float*)Module1.calloc((uint)FFTSIZE, 4);
            i = (float*)Module1.calloc((uint)FFTSIZE, 4);
            if (r != null && i != null)
            {
                int xOffset;
                int yOffset;
                int sliceSize;
                int sliceStart;
                int zRow;
                int rowStart;
                int planeStart;
                int dstRow;
                int srcRow;
                int dst;
                int src;
                int x;
                int y;
                int z;

                xOffset = (FXSize - XSize) / 2;
                yOffset = (FYSize - YSize) / 2;
                sliceSize = XSize * YSize;

                // Padded slices from ZSize-zShift up stay zero from calloc, and the Y and X
                // padding below replicate those zeros too.
                for (z = zShift; z < ZSize; z++)
                {
                    zRow = (z - zShift) * FXSize;
                    sliceStart = z * sliceSize;
                    for (y = 0; y < YSize; y++)
                    {
                        // Example: FXSize 128, FZSize 512, yOffset 14, y 0 and z-zShift 3 give
                        // dstRow = 14*65536 + 384 = 917888.
                        dstRow = (y + yOffset) * (FXSize * FZSize) + zRow;
                        srcRow = XSize * y + sliceStart;
                        for (x = 0; x < XSize; x++)
                        {
                            dst = x + dstRow + xOffset;
                            r[dst] = (float)input[x + srcRow];
                            i[dst] = 0.0f;
                        }
                    }
                }
                // Y padding comes first, only for data columns and over every slice. Rows before
                // yOffset repeat row yOffset, and rows after the data repeat the last data row.
                for (x = xOffset; x < XSize + xOffset; x++)
                {
                    for (z = 0; z < FZSize; z++)
                    {
                        rowStart = FXSize * z;
                        for (y = 0; y < yOffset; y++)
                        {
                            dst = y * (FXSize * FZSize) + rowStart + x;
                            r[dst] = r[yOffset * (FXSize * FZSize) + rowStart + x];
                            i[dst] = 0.0f;
                        }
                        int yAfter = YSize + yOffset;
                        while (yAfter < FYSize)
                        {
                            dst = yAfter * (FXSize * FZSize) + rowStart + x;
                            src = (yOffset + YSize - 1) * (FXSize * FZSize) + rowStart + x;
                            r[dst] = r[src];
                            i[dst] = 0.0f;
                            yAfter++;
                        }
                    }
                }
                // X padding runs after the Y padding and over every row, so corner cells copy from
                // rows already replicated. Columns before xOffset repeat column xOffset, and those
                // after the data repeat column xOffset+XSize-1.
                for (y = 0; y < FYSize; y++)
                {
                    planeStart = y * (FXSize * FZSize);
                    for (z = 0; z < FZSize; z++)
                    {
                        rowStart = FXSize * z;
                        for (x = 0; x < xOffset; x++)
                        {
                            dst = rowStart + planeStart + x;
                            r[dst] = r[rowStart + planeStart + xOffset];
                            i[dst] = 0.0f;
                        }
                        for (x = XSize + xOffset; x < FXSize; x++)
                        {
                            dst = planeStart + rowStart + x;
                            src = XSize + planeStart + rowStart + xOffset - 1;
                            r[dst] = r[src];
                            i[dst] = 0.0f;
                        }
                    }
                }
                // Sizes go in as (FXSize, FZSize, FYSize), so fft3d's inner axis is X, its middle
                // Z and its outer Y, matching the layout built above.
                fft3d(r, i, fftr, ffti, FXSize, FZSize, FYSize);
            }
            else
            {
                Debug.WriteLine("error");
                return -1;
            }
        }
        finally
        {
            if(r!=null)
                Module1.free(r);
            if(i!=null)
                Module1.free(i);
        }
        return 0;
    }
    /// <summary>
    /// Stolt (f-k) migration of the spectrum that MakeFData made, for permittivity Er. MX is the
    /// trace spacing in metres on X and Y, MT the sample interval in seconds. Each output bin
    /// (kx, ky, kz) takes the input at f = sign(kz)*sqrt(kz^2 + (v/2)^2*(kx^2 + ky^2)), with
    /// v = C0/sqrt(Er), interpolated along the frequency axis of its ky plane and scaled by
    /// |kz|/|f|. The migrated volume is written to result from slice zShift on; fftr and ffti
    /// are left unchanged. Returns 0, or -1 when a buffer cannot be allocated.
    /// </summary>
    public int Migration(float* fftr, float* ffti, int[] result, float Er, float MX, float MT)
    {
        float* mr = null, mi = null;
        float* outr = null, outi = null;
        try
        {
            mr = (float*)Module1.calloc((uint)FXYZSize, 4);
            mi = (float*)Module1.calloc((uint)FXYZSize, 4);
            outr = (float*)Module1.calloc((uint)FXYZSize, 4);
            outi = (float*)Module1.calloc((uint)FXYZSize, 4);
            if (mr == null || mi == null || outr == null || outi == null)
            {
                Debug.WriteLine("error");
                return -1;
            }
            // v/2 in z bins per (cycle/m): a z bin is 1/(FZSize*MT) Hz.
            double a = 299792458.0 / Math.Sqrt((double)Er) / 2.0 * FZSize * MT;
            // yh splits Z bins into kz = 0..yh-1 and negative kz = -yh..-1; for FZSize 512, bin
            // 300 is kz -212.
            int yh = FZSize / 2;
            int plane = FXSize * FZSize;
            for (int y = 0; y < FYSize; y++)
            {
                // ky and kx are in cycles per metre with the usual FFT wrap: for FYSize 128 and MX
                // 0.05, y 1 gives 0.15625 and y 127 gives -0.15625.
                double ky = ((y < FYSize / 2) ? y : y - FYSize) / (FYSize * (double)MX);
                for (int z = 0; z < FZSize; z++)
                {
                    int kz = (z < yh) ? z : z - FZSize;
                    // The kz = 0 row stays zero from calloc; skipping it also avoids 0/0 in the
                    // scale at kx = ky = 0, where f would be 0.
                    if (kz == 0)
                        continue;
                    for (int x = 0; x < FXSize; x++)
                    {
                        double kx = ((x < FXSize / 2) ? x : x - FXSize) / (FXSize * (double)MX);
                        // f is never below |kz|, so each bin reads an equal or higher frequency of
                        // the same sign; once floor(f) reaches yh-1, linear returns 0.
                        double f = Math.Sqrt((double)kz * kz + a * a * (kx * kx + ky * ky));
                        float lr, li;
                        // Each Y plane is interpolated only along Z within its own kx column; ky
                        // enters only through f.
                        linear(fftr + y * plane, ffti + y * plane, FXSize, FZSize, x,
                            (float)(kz > 0 ? f : -f), yh, &lr, &li);
                        float scale = (float)(Math.Abs(kz) / f);
                        int n = y * plane + z * FXSize + x;
                        mr[n] = lr * scale;
                        mi[n] = li * scale;
                    }
                }
            }
            // DcFilter zeroes the kz = 0 row, already zero here, and the kx = 0 column of every ky
            // plane before the inverse transform.
            DcFilter(mr, mi, FXSize, FZSize, FYSize);
            ifft3d(mr, mi, outr, outi, FXSize, FZSize, FYSize);
            // Only result slices from zShift up are written; lower slices keep what result held,
            // which in ErChk is zero.
            ReFormat(result, outr);
            return 0;
        }
        finally
        {
            if (mr != null)
                Module1.free(mr);
            if (mi != null)
                Module1.free(mi);
            if (outr != null)
                Module1.free(outr);
            if (outi != null)
                Module1.free(outi);
        }
    }
    /// <summary>
    /// Runs ErChk on copies of the spectra through the Method delegate, keeping the window
    /// responsive until ErChkCompleted has stored its value, and returns ErResult(). Returns 0 when the
    /// copies cannot be allocated.
    /// </summary>
    public int StartErChk2(float* fftr, float* ffti, int[] input, float Er, float MX, float MT, byte[] chktable)
    {
        FFTR = (float*)Module1.calloc((uint)FXYZSize, 4);
        FFTI = (float*)Module1.calloc((uint)FXYZSize, 4);
        if (FFTR == null || FFTI == null)
        {
            FreeBuffers();
            return 0;
        }
        // ErChk migrates these copies, not the caller's buffers, and ErChkCompleted frees them.
        Buffer.MemoryCopy(fftr, FFTR, (long)FXYZSize * 4, (long)FXYZSize * 4);
        Buffer.MemoryCopy(ffti, FFTI, (long)FXYZSize * 4, (long)FXYZSize * 4);
        // INPUT must be set before BeginInvoke: ErChk reads it on the worker, and a null value
        // would end the wait loop at once.
        INPUT = input;
        Method method = new Method(ErChk);
        // The delegate itself is passed as state so ErChkCompleted can call EndInvoke on it.
        method.BeginInvoke(Er, MX, MT, chktable, new AsyncCallback(ErChkCompleted), method);
        // ErChkCompleted clears INPUT last, after it has stored the return value.
        while (INPUT != null)
        {
            // Sleep(1) keeps the poll from spinning a core while DoEvents keeps the form
            // responsive.
            Application.DoEvents();
            System.Threading.Thread.Sleep(1);
        }
        return ErResult();
    }
    /// <summary>
    /// Migrates FFTR/FFTI with Er and scores the result against INPUT. Returns the integer mean of
    /// the excesses over a tolerance at cells marked in chktable, 0 when Er is 0 or no cell exceeds
    /// it, and -1 when Migration cannot allocate.
    /// </summary>
    public int ErChk(float Er, float MX, float MT, byte[] chktable)
    {
        // Er = 0 returns before Migration, which would divide by sqrt(0).
        if (Er == 0.0f)
            return 0;
        int[] result;
        int cmp_p, cmp_n;
        int maxP, maxN;
        int x, y, size;
        int[] input;

        float* r = FFTR;
        float* i = FFTI;
        input = INPUT;
        // result, input and chktable all use the unpadded index (z*YSize + y)*XSize + x and must
        // each hold at least ZSize*YSize*XSize entries.
        size = ZSize * YSize * XSize;
        result = new int[size];
        if (0 > Migration(r, i, result, Er, MX, MT))
            return -1;
        int n;
        // Tolerances come from cells whose input is exactly 1 or 2: maxP is the largest |result-1|
        // at 1 cells, maxN the largest |result-2| at 2 cells; other values are ignored here.
        for (maxN = maxP = n = 0; n < size; ++n)
        {
            int data = input[n];
            if (1 == data)
            {
                int fp = Math.Abs(result[n] - 1);
                if (fp > maxP)
                    maxP = fp;
            }
            else if (2 == data)
            {
                int fn = Math.Abs(result[n] - 2);
                if (fn > maxN)
                    maxN = fn;
            }
        }
        // Both tolerances are cut to 90% and truncated toward zero, so 50 becomes 45 and 7 becomes
        // 6.
        maxP = (int)((float)maxP * 0.9);
        maxN = (int)((float)maxN * 0.9);
        int total = 0;
        int sum = 0;
        // chktable selects the test per cell: at 1 the excess is result-input above maxP, at 2 it
        // is input-result above maxN. Example: maxP 45, result 100 and input 40 add 60 to sum.
        for (int slice = 0; slice < ZSize; ++slice)
        {
            for (y = 0; y < YSize; ++y)
            {
                int pos = (slice * YSize + y) * XSize;
                for (x = 0; x < XSize; ++x, ++pos)
                {
                    if (1 == chktable[pos])
                    {
                        cmp_p = result[pos] - input[pos];
                        if (cmp_p > maxP)
                        {
                            sum += cmp_p;
                            ++total;
                        }
                    }
                    else if (2 == chktable[pos])
                    {
                        cmp_n = input[pos] - result[pos];
                        if (cmp_n > maxN)
                        {
                            sum += cmp_n;
                            ++total;
                        }
                    }
                }
            }
        }
        if (total != 0)
            return (sum / total);
        return 0;
    }
    /// <summary>
    /// Scales data in place: a per-slice gain from smoothed slice levels when Type is 3 or 4, then
    /// one global gain bringing the RMS of the first zsize slices to 32. zsize may differ from
    /// ZSize, but data must hold YSize*XSize*zsize values.
    /// </summary>
    public void AGC(int[] data, int zsize, int span, int Type, int Zero)
    {
        int n = 0;
        int n2 = 0;
        int count = 0;
        float sumSquares = 0f;
        float totalSquares = 0f;
        int sliceSize = YSize * XSize;
        int size = sliceSize * zsize;
        int slice = 0;

        float[] level = new float[zsize];
        float[] avg = new float[zsize];
        // Slice level in dB is 10*log10 of the mean square of non-zero samples only, and an
        // all-zero slice gets -100. Example: non-zero samples 10 and -10 give mean square 100 and
        // 20 dB.
        for (int loop3 = 0; loop3 < zsize; loop3++)
        {
            sumSquares = 0f;
            int cnt = 0;
            for (int y = 0; y < YSize; y++)
            {
                int rowStart = y * XSize + slice * sliceSize;
                for (int x = 0; x < XSize; x++)
                {
                    int index = rowStart + x;
                    {
                        // Math.Abs(v) <= 0 holds only for zero, so zeros count toward neither the
                        // sum nor cnt.
                        if (Math.Abs(data[index]) <= 0)
                            continue;
                        sumSquares = Convert.ToSingle(Math.Pow(Convert.ToDouble(data[index]), 2.0)) + sumSquares;
                        ++cnt;
                    }
                }
            }
            if (0 < cnt)
            {
                level[slice] = Convert.ToSingle(Math.Log10((double)(sumSquares / cnt)) * 10.0);
            }
            else
            {
                level[slice] = -100f;
            }
            // slice advances with loop3, so both index the same slice.
            ++slice;
        }
        // Moving average of slice levels over slice-span to slice+span, clipped to the volume, with
        // count holding the number of slices in the window. span must not exceed zsize, since the
        // first loop reads level[0] to level[span-1].
        float sum = 0f;
        // Example: with span 2 and zsize 10, slice 0 averages levels 0 to 2 over count 3, slice 5
        // averages 3 to 7 over count 5, and slice 9 averages 7 to 9 over count 3.
        count = 0;
        while (count < span)
        {
            sum = level[count] + sum;
            ++count;
        }
        slice = 0;
        while (slice < zsize)
        {
            int first = slice - span;
            if (span + slice < zsize)
            {
                sum = level[span + slice] + sum;
                ++count;
            }
            if (first > 0)
            {
                sum -= level[first - 1];
                --count;
            }
            avg[slice] = sum / Convert.ToSingle(count);
            ++slice;
        }
        if (3 == Type)
        {
            for (slice = 0; slice < zsize; ++slice)
            {
                // The gain 10^((30 - avg)/20) pulls each slice toward 30 dB, capped at 10. avg 30
                // gives 1, avg 50 gives 0.1, and avg 0 would give about 31.6 but is held at 10.
                float gain = Convert.ToSingle(Math.Pow((double)10, ((double)avg[slice] - (double)30) / (-20.0)));
                if (10f < gain)
                {
                    gain = 10f;
                }
                for (int y = 0; y < YSize; y++)
                {
                    int rowStart = XSize * y + slice * sliceSize;
                    for (int x = 0; x < XSize; x++)
                    {
                        int index = rowStart + x;
                        {
                            // Convert.ToInt32 rounds to the nearest integer, halves to even, and
                            // throws OverflowException if the product leaves the int range.
                            data[index] = Convert.ToInt32((float)data[index] * gain);
                        }
                    }
                }
            }
        }
        // Type 4 walks each slice column by column rather than row by row, but applies the same
        // gain to the same cells as Type 3. Any other Type skips the per-slice step.
        if (4 == Type)
        {
            for (slice = 0; slice < zsize; ++slice)
            {
                float gain = Convert.ToSingle(Math.Pow((double)10, ((double)avg[slice] - (double)30) / (-20.0)));
                if (10f < gain)
                {
                    gain = 10f;
                }
                for (int x = 0; x < XSize; ++x)
                {
                    int columnStart = x + slice * sliceSize;
                    for (int y = 0; y < YSize; y++)
                    {
                        int index = columnStart + XSize * y;
                        {
                            data[index] = Convert.ToInt32((float)data[index] * gain);
                        }
                    }
                }
            }
        }
        // The global step runs for every Type over size cells; an RMS of 8, for example, gives
        // gain 4 and so an RMS of 32.
        n2 = 0;
        while (n2 < size)
        {
            totalSquares = Convert.ToSingle(Math.Pow(Convert.ToDouble(data[n2]), 2.0)) + totalSquares;
            ++n2;
        }
        // An all-zero volume has no RMS to divide by, so it is written as zeros.
        if (totalSquares > 0f)
        {
            float gain = Convert.ToSingle((double)32 / Math.Sqrt((double)(totalSquares / (float)size)));
            for (n = 0; n < size; ++n)
            {
                data[n] = Convert.ToInt32((float)data[n] * gain);
            }
        }
        else
        {
            for (n = 0; n < size; ++n)
            {
                data[n] = 0;
            }
        }
    }
    /// <summary>
    /// Mean absolute sample value, truncated by integer division; an empty array throws
    /// DivideByZeroException. Example: 3, -5, 0, 4 gives 12/4 = 3.
    /// </summary>
    public int GetNoizeLevel(int[] data)
    {
        int loop;
        int sum = 0;
        for (loop = 0; loop < data.Length; loop++)
        {
            sum += Math.Abs(data[loop]);
        }
        return sum / data.Length;
    }
    /// <summary>
    /// Runs as the BeginInvoke callback on the completing thread: it collects ErChk's return value
    /// through EndInvoke, then frees the copied spectra. INPUT is cleared last because the wait
    /// loop in StartErChk2 treats null as done.
    /// </summary>
    public void ErChkCompleted(IAsyncResult ar)
    {
        Method method = (Method)ar.AsyncState;
        ErChkResult = method.EndInvoke(ar);
        float* fr = FFTR;
        if (null != fr)
        {
            Module1.free(fr);
            FFTR = null;
        }
        float* fi = FFTI;
        if (null != fi)
        {
            Module1.free(fi);
            FFTI = null;
        }
        if(null!=INPUT)
            INPUT = null;
    }
    /// <summary>
    /// Returns 0 until ErChkCompleted has run.
    /// </summary>
    public int ErResult() { return ErChkResult; }
    /// <summary>
    /// Zeroes, in every outer plane, index 0 of the middle axis across the whole inner axis and
    /// index 0 of the inner axis across every middle row. Called with (FXSize, FZSize, FYSize),
    /// this clears kz = 0 and kx = 0 in each ky plane.
    /// </summary>
    public void DcFilter(float* fr, float* fi, int x, int y, int z)
    {
        int xy = x * y;
        int i, j, k;
        for (k = 0; k < z; k++)
        {
            for (i = 0; i < x; i++)
            {
                fr[k * xy + i] = 0.0f;
                fi[k * xy + i] = 0.0f;
            }
        }
        for (k = 0; k < z; k++)
        {
            for (j = 0; j < y; j++)
            {
                fr[k * xy + j * x] = 0.0f;
                fi[k * xy + j * x] = 0.0f;
            }
        }
    }
    /// <summary>
    /// Releases the ErChk copies and drops INPUT, each step in its own try so one failure still
    /// lets the others run; errors go to a message box instead of propagating.
    /// </summary>
    private void FreeBuffers()
    {
        try
        {
            float* fr = FFTR;
            if (null != fr)
            {
                Module1.free(fr);
                FFTR = null;
            }
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
        }

        try
        {
            float* fi = FFTI;
            if (null != fi)
            {
                Module1.free(fi);
                FFTI = null;
            }
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
        }
        try
        {
            if (null != INPUT)
            {
                INPUT = null;
            }
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
        }
    }
    /// <summary>
    /// Forward 3-D DFT of ir/ii into or/oi. Each pass transforms the contiguous axis in place, then
    /// trans rotates the layout; three rotations bring the output back to the input layout. In the
    /// volume's own terms the passes run along X, then Y, then Z. ir and ii are overwritten as
    /// scratch and must not overlap or/oi.
    /// </summary>
    private void fft3d(float* ir, float* ii, float* or, float* oi, int fxsize, int fysize, int fzsize)
    {
        float* x, y;
        float* s, t;
        float* q, r;
        int i, j, k;
        int z, zx, zz, yy, xz;
        int xy;
        zx = fxsize * fzsize;
        z = fxsize * fysize;
        zz = fysize * fzsize;
        for (k = 0; k < fzsize; ++k)
        {
            xy = k * z;
            for (j = 0; j < fysize; ++j)
            {
                xz = j * fxsize;
                x = &ir[xy + xz];
                y = &ii[xy + xz];
                fft(x, y, fxsize);	// X
            }
        }
        // Layout goes from [fzsize][fysize][fxsize] to [fysize][fxsize][fzsize], making the outer
        // axis contiguous.
        trans(ir, ii, or, oi, fxsize, fysize, fzsize);

        for (j = 0; j < fysize; ++j)
        {
            yy = j * zx;
            for (i = 0; i < fxsize; ++i)
            {
                xz = i * fzsize;
                s = &or[yy + xz];
                t = &oi[yy + xz];
                fft(s, t, fzsize);	// Z
            }
        }
        // Layout goes to [fxsize][fzsize][fysize], making the middle axis contiguous.
        trans(or, oi, ir, ii, fzsize, fxsize, fysize);

        for (i = 0; i < fxsize; ++i)
        {
            yy = i * zz;
            for (k = 0; k < fzsize; ++k)
            {
                xz = k * fysize;
                q = &ir[yy + xz];
                r = &ii[yy + xz];
                fft(q, r, fysize);	// Y
            }
        }
        // The final rotation restores [fzsize][fysize][fxsize] in or/oi.
        trans(ir, ii, or, oi, fysize, fzsize, fxsize);
    }
    /// <summary>
    /// Same passes and rotations as fft3d but with ifft, so it undoes fft3d including the
    /// 1/(fxsize*fysize*fzsize) scale; it also overwrites ir and ii.
    /// </summary>
    private void ifft3d(float* ir, float* ii, float* or, float* oi, int fxsize, int fysize, int fzsize)
    {
        float* x, y;
        float* s, t;
        float* q, r;
        int i, j, k;
        int z, zx, zz, yy, xz;
        int xy;
        zx = fxsize * fzsize;
        z = fxsize * fysize;
        zz = fysize * fzsize;
        for (k = 0; k < fzsize; ++k)
        {
            xy = k * z;
            for (j = 0; j < fysize; ++j)
            {
                xz = j * fxsize;
                x = &ir[xy + xz];
                y = &ii[xy + xz];
                ifft(x, y, fxsize);	// 周波数軸逆変換 X
            }
        }
        trans(ir, ii, or, oi, fxsize, fysize, fzsize);

        for (j = 0; j < fysize; ++j)
        {
            yy = j * zx;
            for (i = 0; i < fxsize; ++i)
            {
                xz = i * fzsize;
                s = &or[yy + xz];
                t = &oi[yy + xz];
                ifft(s, t, fzsize);	// 周波数軸逆変換 Z
            }
        }
        trans(or, oi, ir, ii, fzsize, fxsize, fysize);

        for (i = 0; i < fxsize; ++i)
        {
            yy = i * zz;
            for (k = 0; k < fzsize; ++k)
            {
                xz = k * fysize;
                q = &ir[yy + xz];
                r = &ii[yy + xz];
                ifft(q, r, fysize);	// 周波数軸逆変換 Y
            }
        }
        trans(ir, ii, or, oi, fysize, fzsize, fxsize);
    }
    /// <summary>
    /// Rotates a volume stored as [s3][s2][s1] (s1 fastest) into [s2][s1][s3]: in[j*s1*s2 + i*s1 +
    /// k] goes to out[i*s1*s3 + k*s3 + j]. Example with s1 2, s2 3, s3 4: in[11] goes to out[21].
    /// in and out must not overlap.
    /// </summary>
    private void trans(float* in_r, float* in_i, float* out_r, float* out_i, int s1, int s2, int s3)
    {
        float* in_rp, in_ip;
        float* out_rp, out_ip;
        int i, j, k;
        int size1s3 = s1 * s3;
        int size1s2 = s1 * s2;

        for (j = 0; j < s3; ++j)
        {
            for (i = 0; i < s2; ++i)
            {
                in_rp = in_r + j * size1s2 + i * s1;
                in_ip = in_i + j * size1s2 + i * s1;
                out_rp = out_r + j + i * size1s3;
                out_ip = out_i + j + i * size1s3;
                for (k = 0; k < s1; ++k)
                {
                    *out_rp = *in_rp;
                    *out_ip = *in_ip;
                    out_rp += s3;
                    out_ip += s3;
                    ++in_rp;
                    ++in_ip;
                }
            }
        }
    }
    /// <summary>
    /// In-place radix-2 forward DFT with kernel e^(-2*pi*i*j*k/n) and no scaling; n must be a power
    /// of two, and n = 1 leaves the data unchanged. Bit-reversal reordering comes first, then
    /// butterfly stages that double the span q from 2 to n.
    /// </summary>
    private void fft(float* xr, float* xi, int n)
    {
        float ss;
        float er, ei;
        int q, qq, i, j, k;
        int N2 = n >> 1;
        for (i = 0, j = 0; j < n - 1; ++j)
        {
            // Swapping only when i > j exchanges each bit-reversed pair once.
            if (i > j)
            {
                er = xr[i];
                xr[i] = xr[j];
                xr[j] = er;
                ei = xi[i];
                xi[i] = xi[j];
                xi[j] = ei;
            }
            // i is a bit-reversed counter: the do-loop clears leading ones from the top bit down,
            // and the next line sets the first zero. For n = 8, i runs 0, 4, 2, 6, 1, 5, 3 as j
            // counts up.
            q = N2;
            if (i >= N2)
            {
                do
                {
                    i -= q;
                    q >>= 1;
                } while (i >= q);
            }
            i += q;
        }
        for (q = 2; q <= n; q <<= 1)
        {
            qq = q >> 1;
            ss = 0.0f;
            // x and ss hold the twiddle's cosine and sine, rotated by -pi/qq each step through rc
            // and rs instead of calling Cos and Sin per butterfly.
            float x = 1.0f;
            float w = (float)(Math.PI / qq);
            float rc = (float)Math.Cos(w);
            float rs = (float)(-1.0 * Math.Sin(w));
            for (i = 0; i < qq; ++i)
            {
                for (j = i; j < n; j += q)
                {
                    k = j + qq;
                    // er + i*ei is the twiddle times element k; the butterfly writes the sum to j
                    // and the difference to k.
                    er = x * xr[k] - xi[k] * ss;
                    ei = xi[k] * x + ss * xr[k];
                    xr[k] = xr[j] - er;
                    xi[k] = xi[j] - ei;
                    xr[j] = xr[j] + er;
                    xi[j] = xi[j] + ei;
                }
                float wss = rc * ss + rs * x;
                x = rc * x - rs * ss;
                ss = wss;
            }
        }
    }
    /// <summary>
    /// Inverts by conjugation: negates the imaginary parts, runs the forward fft, then divides by n
    /// and negates again through the division by -n, giving the inverse DFT with 1/n scaling.
    /// </summary>
    private void ifft(float* xr, float* xi, int n)
    {
        int i;
        for (i = 0; i < n; i++)
        {
            xi[i] = -xi[i];
        }
        fft(xr, xi, n);
        for (i = 0; i < n; ++i)
        {
            xr[i] = xr[i] / n;
            xi[i] = xi[i] / (-n);
        }
    }
    /// <summary>
    /// Weights only the middle axis, which in the layout y*(FXSize*FZSize) + z*FXSize + x is Z. For
    /// each k below fzsize/2, one weight scales row k and its mirror row fzsize-k-1 across all X in
    /// every Y plane. With fzsize odd, the middle row is never scaled. Below low the weight is 0,
    /// and from low to low+width it rises as a half cosine: k = low gives 0 and k = low+width/2
    /// gives 0.5. From high-width to high it falls the same way to 0, above high it is 0, and in
    /// the middle band 1.
    /// </summary>
    private void ncut_hanning(float* ar, float* ai, int fxsize, int fzsize, int fysize,
        int low, int high, int width)
    {
        float* A1, B1, A2, B2;
        float t, angle;
        int i, k;
        int xy;
        int x0 = 0;
        int width_2 = fzsize >> 1;
        angle = (float)Math.PI / (float)width;
        int second = low + width;
        int third = high - width;
        xy = fxsize * fzsize;
        for (x0 = 0; x0 < fysize; x0++)
        {
            for (k = 0; k < width_2; k++)
            {
                // The tests run in order, so where the tapers overlap (low+width above high-width)
                // the rising taper wins for k below low+width. With low 0 or more, row 0 and the
                // last row always get weight 0.
                if (k < low)
                {
                    t = 0.0f;
                }
                else if (k < second)
                {
                    t = (float)(0.5 - Math.Cos((k - low) * angle) * 0.5);
                }
                else if (k > high)
                    t = 0.0f;
                else if (k > third)
                {
                    t = (float)(0.5 - Math.Cos((high - k) * angle) * 0.5);
                }
                else
                {
                    t = 1.0f;
                }
                for (A1 = &ai[(k * fxsize + x0 * xy)],
                    B1 = &ar[(k * fxsize + x0 * xy)],
                    A2 = &ai[((fzsize - k - 1) * fxsize + x0 * xy)],
                    B2 = &ar[((fzsize - k - 1) * fxsize + x0 * xy)],
                    i = 0; i < fxsize; i++, A1++, B1++, A2++, B2++)
                {
                    *B1 *= t;
                    *A1 *= t;
                    *B2 *= t;
                    *A2 *= t;
                }
            }
        }
    }
    /// <summary>
    /// Reads one column of a single plane, rows of fxsize and fysize rows, at fractional row w,
    /// interpolating between rows floor(w) and floor(w)+1 with negative rows wrapped by +fysize.
    /// Outside -yh to yh-1 it returns 0.
    /// </summary>
    private void linear(float* ir, float* ii, int fxsize, int fysize,
        int z0x, float w, int yh, float* lir, float* lii)
    {
        float hgh, hgl;
        float ws, wp;
        int h, ph;
        ws = (float)Math.Floor(w);
        wp = (float)(w - ws);
        hgl = (1.0f - wp);
        hgh = wp;
        // Both floor(w) and floor(w)+1 must fall in -yh..yh-1, hence ws < yh-1. Example: fysize
        // 512, w -2.3 gives ws -3, rows 509 and 510, weights 0.3 and 0.7.
        if ((int)ws < (yh - 1) && (int)ws >= -yh)
        {
            if (ws < 0)
                h = (int)ws + fysize;
            else
                h = (int)ws;
            if ((ws + 1) < 0)
                ph = fysize + (int)ws + 1;
            else
                ph = (int)ws + 1;
            *lir = ir[ph * fxsize + z0x]
                * hgh + ir[h * fxsize + z0x]
                * hgl;
            *lii = ii[ph * fxsize + z0x]
                * hgh + ii[h * fxsize + z0x]
                * hgl;
        }
        else
        {
            *lir = 0.0f;
            *lii = 0.0f;
        }
    }
    /// <summary>
    /// Smallest power of two strictly greater than data, by the same loop as the constructor: 100
    /// gives 128, 128 gives 256, 0 gives 2.
    /// </summary>
    private int calc_2(int data)
    {
        int loop = 0;
        do
        {
            loop++;
        } while (data >= (int)Math.Pow((double)2.0, (double)loop));
        return Convert.ToInt32(Math.Pow((double)2.0, (double)loop));
    }
    /// <summary>
    /// Copies the real part of a padded volume back into the int layout, flooring each value (-0.5
    /// becomes -1): padded slice z, past xOffset and yOffset, goes to data slice zShift+z. Data
    /// slices below zShift are left as they were.
    /// </summary>
    private void ReFormat(int[] data, float* input)
    {
        float* inptr;
        int zRow, sliceStart, rowStart, yOffset, xOffset;
        int sliceSize;
        int z, y, x;
        int zDataSize;
        zDataSize = ZSize - zShift;
        sliceSize = XSize * YSize;
        xOffset = (FXSize - XSize) / 2;
        yOffset = (FYSize - YSize) / 2;
        for (z = 0; z < zDataSize; z++)
        {
            sliceStart = (zShift + z) * sliceSize;
            zRow = FXSize * z;
            for (y = 0; y < YSize; y++)
            {
                rowStart = XSize * y + sliceStart;
                // inptr starts at the first data column of row z in plane y+yOffset and then steps
                // along X.
                inptr = input + (y + yOffset) * FZSize * FXSize
                    + zRow + xOffset;
                for (x = 0; x < XSize; x++)
                {
                    data[x + rowStart] = (int)Math.Floor(*inptr);
                    inptr++;
                }
            }
        }
    }

    /// <summary>
    /// Only Disposing true frees the ErChk copies; false releases nothing here.
    /// </summary>
    protected virtual void Dispose(Boolean Disposing)
    {
        if(Disposing)
        {            
            FreeBuffers();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
