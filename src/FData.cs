using System;
using System.Diagnostics;
using System.Windows.Forms;

unsafe partial class FData : IDisposable
{
    /// <summary>
    /// Matches ErChk's signature, so a check can run asynchronously and be collected in result.
    /// </summary>
    public delegate int Method(float Er, float MX, float MT, byte[] chktable);

    private int XSize;
    private int YSize;
    private int ZSize;
    private int FXSize;
    private int FYSize;
    private int FZSize;
    private int FXYZSize;
    private int zShift;
    private int ErChkResult;
    private float* FFTR;
    private float* FFTI;
    private int[] INPUT;

    /// <summary>
    /// FXSize and FYSize become the smallest power of two strictly greater than x and y, so a power
    /// of two is doubled: 100 gives 128, 128 gives 256. Z is not padded. shift is the number of
    /// leading slices Filter leaves out.
    /// </summary>
    public FData(int x, int y, int z,int shift)
    {
        XSize = x;
        YSize = y;
        ZSize = z;
        int n = 0;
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
        FZSize = ZSize;
        zShift = shift;
        INPUT = null;
        FFTR = null;
        FFTI = null;
        FXYZSize = FXSize * FZSize * FYSize;
    }
    public int GetFDataSize()
    {
        return FXYZSize;
    }
    /// <summary>
    /// Band-pass filters data in place, slice-major, with at least ZSize*YSize*XSize values.
    /// Returns 0, or -1 when a buffer cannot be allocated or MakeFData fails, and then data is left
    /// unchanged. Up to four FXYZSize float buffers are live at once; 128*128*256 floats is 16 MiB
    /// each.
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
                // DoEvents lets queued window messages run between the long steps, so event
                // handlers can execute in the middle of this call.
                Application.DoEvents();
                if (0 > MakeFData(data, fftr, ffti))
                {
                    Debug.WriteLine("error");
                    return -1;
                }
                Application.DoEvents();
                int n = FZSize;
                // Cut-offs are the Z length divided by the arguments, so a larger divisor gives a
                // lower index. With FZSize 256, fl 64 gives low 4 and fw 32 gives a ramp of 8
                // bins. An fl, fh or fw of 0 throws DivideByZeroException.
                ncut_hanning(fftr, ffti, FXSize, n, FYSize,
                    n / fl, n / fh, n / fw);
                Application.DoEvents();
                outr = (float*)Module1.calloc((uint)FXYZSize, 4);
                outi = (float*)Module1.calloc((uint)FXYZSize, 4);
                if (outr != null && outi != null)
                {
                    Application.DoEvents();
                    ifft3d(fftr, ffti, outr, outi, FXSize, FZSize, FYSize);
                    Application.DoEvents();
                    // Freeing these before ReFormat lowers peak memory. Each pointer is nulled so
                    // the finally block does not free it a second time.
                    Module1.free(fftr);
                    fftr = null;
                    Module1.free(ffti);
                    ffti = null;
                    Module1.free(outi);
                    outi = null;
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
    /// centred in X by x_right = (FXSize-XSize)/2 and in Y by x_left = (FYSize-YSize)/2, so XSize
    /// 100 gives an offset of 14. The copy does not write padded slices from ZSize-zShift up.
    /// Returns 0, or -1 when a buffer cannot be allocated.
    /// </summary>
    public int MakeFData(int[] input, float* fftr, float* ffti)
    {
        float* r = null, i = null;
        try
        {
            int FFTSIZE = FXYZSize;
            r = (float*)Module1.calloc((uint)FFTSIZE, 4);
            i = (float*)Module1.calloc((uint)FFTSIZE, 4);
            if (r != null && i != null)
            {
                int fxsize;
                int y_top;
                int y_right;
                int x_left;
                int x_right;
                int ysize;
                int k1;
                int k2;
                int k3;
                int wr;
                int ein;
                int blr;
                int m;
                int n;
                int R;
                int f;
                int k4;
                int i1;
                int e;
                int c;
                int k6;
                int k5;

                fxsize = FXSize;
                y_top = XSize;
                x_right = (fxsize - y_top) / 2;
                k2 = YSize;
                x_left = (FYSize - k2) / 2;
                k4 = y_top * k2;

                for (k1 = zShift; k1 < ZSize; k1++)
                {
                    f = (k1 - zShift) * FXSize;
                    R = k1 * k4;
                    for (m = 0; m < YSize; m++)
                    {
                        ein = (m + x_left) * (fxsize * FZSize) + f;
                        y_top = XSize;
                        blr = y_top * m + R;
                        for (wr = 0; wr < y_top; wr++)
                        {
                            ysize = wr + ein + x_right;
                            r[ysize] = (float)input[wr + blr];
                            i[ysize] = 0.0f;
                        }
                    }
                }
                // Y padding comes first, only for data columns and over every slice. Rows before
                // x_left repeat row x_left, and rows after the data repeat the last data row.
                for (wr = x_right; wr < XSize + x_right; wr++)
                {
                    for (k1 = 0; k1 < FZSize; k1++)
                    {
                        i1 = FXSize * k1;
                        for (n = 0; n < x_left; n++)
                        {
                            y_right = n * (fxsize * FZSize) + i1 + wr;
                            r[y_right] = r[x_left * (fxsize * FZSize) + i1 + wr];
                            i[y_right] = 0.0f;
                        }
                        y_top = YSize;
                        int yright = y_top + x_left;
                        while (yright < FYSize)
                        {
                            ysize = yright * (fxsize * FZSize) + i1 + wr;
                            k3 = (x_left + y_top - 1) * (fxsize * FZSize) + i1 + wr;
                            r[ysize] = r[k3];
                            i[ysize] = 0.0f;
                            yright++;
                        }
                    }
                }
                // X padding runs after the Y padding and over every row, so corner cells copy from
                // rows already replicated. Columns before x_right repeat column x_right, and those
                // after the data repeat column x_right+XSize-1.
                for (k5 = 0; k5 < FYSize; k5++)
                {
                    k4 = k5 * (fxsize * FZSize);
                    for (k1 = 0; k1 < FZSize; k1++)
                    {
                        k2 = FXSize * k1;
                        for (k6 = 0; k6 < x_right; k6++)
                        {
                            c = k2 + k4 + k6;
                            r[c] = r[k2 + k4 + x_right];
                            i[c] = 0.0f;
                        }
                        y_top = XSize;
                        for (wr = y_top + x_right; wr < FXSize; wr++)
                        {
                            e = k4 + k2 + wr;
                            blr = y_top + k4 + k2 + x_right - 1;
                            r[e] = r[blr];
                            i[e] = 0.0f;
                        }
                    }
                }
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
            int yh = FZSize / 2;
            int plane = FXSize * FZSize;
            for (int y = 0; y < FYSize; y++)
            {
                double ky = ((y < FYSize / 2) ? y : y - FYSize) / (FYSize * (double)MX);
                for (int z = 0; z < FZSize; z++)
                {
                    int kz = (z < yh) ? z : z - FZSize;
                    if (kz == 0)
                        continue;
                    for (int x = 0; x < FXSize; x++)
                    {
                        double kx = ((x < FXSize / 2) ? x : x - FXSize) / (FXSize * (double)MX);
                        double f = Math.Sqrt((double)kz * kz + a * a * (kx * kx + ky * ky));
                        float lr, li;
                        linear(fftr + y * plane, ffti + y * plane, FXSize, FZSize, x,
                            (float)(kz > 0 ? f : -f), yh, &lr, &li);
                        float scale = (float)(Math.Abs(kz) / f);
                        int n = y * plane + z * FXSize + x;
                        mr[n] = lr * scale;
                        mi[n] = li * scale;
                    }
                }
            }
            DcFilter(mr, mi, FXSize, FZSize, FYSize);
            ifft3d(mr, mi, outr, outi, FXSize, FZSize, FYSize);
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
    /// responsive until result has stored its value, and returns ErResult(). Returns 0 when the
    /// copies cannot be allocated.
    /// </summary>
    public int StartErChk2(float* fftr, float* ffti, int[] input, float Er, float MX, float MT, byte[] chktable)
    {
        FFTR = (float*)Module1.calloc((uint)FXYZSize, 4);
        FFTI = (float*)Module1.calloc((uint)FXYZSize, 4);
        if (FFTR == null || FFTI == null)
        {
            du();
            return 0;
        }
        Buffer.MemoryCopy(fftr, FFTR, (long)FXYZSize * 4, (long)FXYZSize * 4);
        Buffer.MemoryCopy(ffti, FFTI, (long)FXYZSize * 4, (long)FXYZSize * 4);
        INPUT = input;
        Method method = new Method(ErChk);
        method.BeginInvoke(Er, MX, MT, chktable, new AsyncCallback(result), method);
        // result clears INPUT last, after it has stored the return value.
        while (INPUT != null)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(1);
        }
        return ErResult();
    }
    /// <summary>
    /// Scores result, as left by Migration, against INPUT. The tolerance for cells of INPUT 1 is
    /// 90% of their largest |result-1|, and likewise for 2, so a largest deviation of 50 gives 45.
    /// Over cells that chktable marks 1 or 2, it returns the truncated mean of the differences
    /// above tolerance (sum 7 over 2 cells gives 3). It returns 0 when none exceed or Er is 0, and
    /// -1 when Migration fails. chktable must follow the same slice-major order.
    /// </summary>
    public int ErChk(float Er, float MX, float MT, byte[] chktable)
    {
        if (Er == 0.0f)
            return 0;
        int[] result;
        int cmp_p, cmp_n;
        int maxP, maxN;
        int x, y, z;
        int[] dimension;

        float* r = FFTR;
        float* i = FFTI;
        dimension = INPUT;
        z = ZSize * YSize * XSize;
        result = new int[z];
        if (0 > Migration(r, i, result, Er, MX, MT))
            return -1;
        int n;
        for (maxN = maxP = n = 0; n < z; ++n)
        {
            int data = dimension[n];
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
        maxP = (int)((float)maxP * 0.9);
        maxN = (int)((float)maxN * 0.9);
        int total = 0;
        int sum = 0;
        for (int slice = 0; slice < ZSize; ++slice)
        {
            for (y = 0; y < YSize; ++y)
            {
                int pos = (slice * YSize + y) * XSize;
                for (x = 0; x < XSize; ++x, ++pos)
                {
                    if (1 == chktable[pos])
                    {
                        // For cells marked 1 only an excess of result over INPUT counts; for cells
                        // marked 2 only a shortfall counts.
                        cmp_p = result[pos] - dimension[pos];
                        if (cmp_p > maxP)
                        {
                            sum += cmp_p;
                            ++total;
                        }
                    }
                    else if (2 == chktable[pos])
                    {
                        cmp_n = dimension[pos] - result[pos];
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
    /// Per-slice gain over zsize slices of YSize*XSize values. A slice's level is 10*log10 of the
    /// mean square of its nonzero samples: all 10 gives 20 dB, and a slice with none gives -100.
    /// </summary>
    public void AGC(int[] data, int zsize, int span, int Type, int Zero)
    {
        int n = 0;
        int n2 = 0;
        int n3 = 0;
        float f = 0f;
        float f2 = 0f;
        int n4 = YSize * XSize;
        int n5 = n4 * zsize;
        int n6 = 0;

        float[] arr = new float[zsize];
        float[] avg = new float[zsize];
        for (int loop3 = 0; loop3 < zsize; loop3++)
        {
            f = 0f;
            int cnt = 0;
            for (int y2 = 0; y2 < YSize; y2++)
            {
                int n7 = y2 * XSize + n6 * n4;
                for (int x1 = 0; x1 < XSize; x1++)
                {
                    int n8 = n7 + x1;
                    {
                        if ((int)Math.Abs(data[n8]) <= 0)
                            continue;
                        float num2 = Convert.ToSingle(Math.Pow(Convert.ToDouble(data[n8]), (double)2.0));
                        float num3 = num2 + f;
                        f = num3;
                        ++cnt;
                    }
                }
            }
            if (0 < cnt)
            {
                arr[n6] = Convert.ToSingle(Math.Log10((double)(f / cnt)) * 10.0);
            }
            else
            {
                arr[n6] = -100f;
            }
            ++n6;
        }
        // Moving average of slice levels over n6-span to n6+span, clipped to the volume, with n3
        // counting the slices in the window. span must not exceed zsize, since the first loop
        // reads arr[0] to arr[span-1].
        float num4 = 0f;
        n3 = 0;
        while (n3 < span)
        {
            num4 = arr[n3] + num4;
            ++n3;
        }
        n6 = 0;
        while (n6 < zsize)
        {
            int num5 = n6 - span;
            if (span + n6 < zsize)
            {
                num4 = arr[span + n6] + num4;
                ++n3;
            }
            if (num5 > 0)
            {
                num4 -= arr[num5 - 1];
                --n3;
            }
            avg[n6] = num4 / Convert.ToSingle(n3);
            ++n6;
        }
        // Gain 10^((30-avg)/20) moves each slice towards 30 dB and is capped at 10: avg 10 dB
        // gives 10, and avg 50 dB gives 0.1. Types 3 and 4 apply the same gain and differ only in
        // visiting order. Any other Type skips this step.
        if (3 == Type)
        {
            for (n6 = 0; n6 < zsize; ++n6)
            {
                float num6 = Convert.ToSingle(Math.Pow((double)10, ((double)avg[n6] - (double)30) / (-20.0)));
                if (10f < num6)
                {
                    num6 = 10f;
                }
                for (int y2 = 0; y2 < YSize; y2++)
                {
                    int n9 = XSize * y2 + n6 * n4;
                    for (int x1 = 0; x1 < XSize; x1++)
                    {
                        int num7 = n9 + x1;
                        {
                            // Convert.ToInt32 rounds to nearest with ties to even, unlike the
                            // floor in ReFormat.
                            data[num7] = Convert.ToInt32((float)data[num7] * num6);
                        }
                    }
                }
            }
        }
        if (4 == Type)
        {
            for (n6 = 0; n6 < zsize; ++n6)
            {
                float num6 = Convert.ToSingle(Math.Pow((double)10, ((double)avg[n6] - (double)30) / (-20.0)));
                if (10f < num6)
                {
                    num6 = 10f;
                }
                for (int x1 = 0; x1 < XSize; ++x1)
                {
                    int n8 = x1 + n6 * n4;
                    for (int y2 = 0; y2 < YSize; y2++)
                    {
                        int num7 = n8 + XSize * y2;
                        {
                            data[num7] = Convert.ToInt32((float)data[num7] * num6);
                        }
                    }
                }
            }
        }
        // Scales the whole volume, zeros included, to an RMS of 32, so RMS 8 gives a factor of 4.
        // The slice levels above skip zeros, but this step does not.
        n2 = 0;
        while (n2 < n5)
        {
            float num8 = Convert.ToSingle(Math.Pow(Convert.ToDouble(data[n2]), (double)2.0));
            float num9 = num8 + f2;
            f2 = num9;
            ++n2;
        }
        if (f2 > 0f)
        {
            float num6 = Convert.ToSingle((double)32 / Math.Sqrt((double)(f2 / (float)n5)));
            for (n = 0; n < n5; ++n)
            {
                data[n] = Convert.ToInt32((float)data[n] * num6);
            }
        }
        else
        {
            for (n = 0; n < n5; ++n)
            {
                data[n] = 0;
            }
        }
    }
    /// <summary>
    /// Truncated mean absolute value: {3, -4, 0} gives 2. An empty array throws
    /// DivideByZeroException, and Math.Abs throws OverflowException on int.MinValue.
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
    /// Callback for a Method delegate started with BeginInvoke, and AsyncState must be that
    /// delegate. It stores the return value, then frees FFTR and FFTI only after EndInvoke has
    /// returned.
    /// </summary>
    public void result(IAsyncResult ar)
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
    /// Returns 0 until result has run.
    /// </summary>
    public int ErResult() { return ErChkResult; }
    /// <summary>
    /// In each of the z planes of an x by y block, zeros the bins whose first or second index is 0.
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
    private void du()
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
                INPUT = null;
            }
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
        }
    }
    /// <summary>
    /// Three 1D passes with a layout rotation after each. trans turns an (a fastest, b, c) block
    /// into (c fastest, a, b), so after three rotations the result in or/oi is back in the input
    /// order. ir and ii are used as scratch and are overwritten. Every length passed to fft must be
    /// a power of two.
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
        trans(ir, ii, or, oi, fysize, fzsize, fxsize);
    }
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
    /// Copies element (k, i, j) of an s1 x s2 x s3 block, k fastest, to position j + k*s3 +
    /// i*s1*s3, so the last axis becomes the fastest. Input and output must not overlap.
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
    /// In-place, unnormalized forward radix-2 transform. It reorders by bit reversal, then runs
    /// butterflies whose twiddle factor is rotated by -π/qq each step through a cosine/sine
    /// recurrence instead of a Math.Cos call per term. n must be a power of two.
    /// </summary>
    private void fft(float* xr, float* xi, int n)
    {
        float ss;
        float er, ei;
        int q, qq, i, j, k;
        int N2 = n >> 1;
        for (i = 0, j = 0; j < n - 1; ++j)
        {
            if (i > j)
            {
                er = xr[i];
                xr[i] = xr[j];
                xr[j] = er;
                ei = xi[i];
                xi[i] = xi[j];
                xi[j] = ei;
            }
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
            float x = 1.0f;
            float w = (float)(Math.PI / qq);
            float rc = (float)Math.Cos(w);
            float rs = (float)(-1.0 * Math.Sin(w));
            for (i = 0; i < qq; ++i)
            {
                for (j = i; j < n; j += q)
                {
                    k = j + qq;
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
    /// Inverse built from the forward transform: conjugate, transform, then conjugate again and
    /// divide by n. Dividing the imaginary part by -n does the second conjugation. Applied on every
    /// axis, the total scale is 1/(FXSize*FZSize*FYSize), so ifft3d after fft3d returns the input
    /// up to rounding.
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
    /// Linear interpolation between rows floor(w) and floor(w)+1 at column z0x, with negative rows
    /// wrapping by fysize. w 2.25 gives 0.75*row 2 + 0.25*row 3, and w -0.5 blends row fysize-1 and
    /// row 0 equally. Outside floor(w) from -yh to yh-2, both outputs are 0.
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
    /// Same rule as the constructor: 8 gives 16.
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
    /// Undoes the placement of MakeFData. It reads the centred XSize x YSize window of padded slice
    /// z and writes it to slice zShift+z of data. Slices below zShift are not touched. Values are
    /// floored, so 2.7 gives 2 and -0.5 gives -1.
    /// </summary>
    private void ReFormat(int[] data, float* input)
    {
        float* inptr;
        int xsize = XSize, ysize = YSize;
        int inpxsize = FXSize, inpzsize = FZSize;
        int zFData, riD, xD, x_left, x_right;
        int xysize;
        int z, y, x;
        float index;
        int zDataSize;
        zDataSize = ZSize - zShift;
        xysize = xsize * ysize;
        x_right = (inpxsize - xsize) / 2;
        x_left = (FYSize - ysize) / 2;
        for (z = 0; z < zDataSize; z++)
        {
            riD = (zShift + z) * xysize;
            zFData = FXSize * z;
            for (y = 0; y < ysize; y++)
            {
                xD = xsize * y + riD;
                inptr = input + (y + x_left) * inpzsize * inpxsize
                    + zFData + x_right;
                for (x = 0; x < xsize; x++)
                {
                    index = Convert.ToSingle(Math.Floor((double)(*inptr)));
                    data[x + xD] = (int)(Convert.ToDouble(index));
                    inptr++;
                }
            }
        }
    }

    /// <summary>
    /// Only the disposing path frees the buffers; Dispose(false) does nothing.
    /// </summary>
    protected virtual void Dispose(Boolean Disposing)
    {
        if(Disposing)
        {            
            du();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
