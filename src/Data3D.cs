/*
 * Turns the line files of one folder into a 3D sample volume, processes it and draws views of it.
 * In Read2D, Make3DData reads and decimates each line with ReadHS200Data, interpolates across
 * parallel lines with DataHokan and merges both directions into CompData with DataComposit.
 * Filter, AGC, a Fourier transform into native buffers and migration with the coefficient Er then
 * fill MigData. The slice, plan-view and export methods only index these shared arrays, so they
 * need a finished read, reported by HasData. Sizes and tables set by SetType feed every stage, and
 * Save3DData and Read3DData store and restore CompData.
 */
using System;
using System.Runtime;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;

/// <summary>
/// Every volume array here (CompData, MigData and the input to migration) is stored depth slice
/// first: the sample at column x, row y and depth z sits at (z * YSize + y) * XSize + x, so one
/// depth slice is XSize * YSize contiguous ints. Arrays read from line files are trace-major
/// instead, with ZSize samples per trace, and the interpolated per-direction arrays are
/// column-major with depth innermost; DataComposit and SurfaceProc2 convert between these layouts.
/// </summary>
unsafe class Data3D
{
    // メンバー変数
    public string[,] msgTable;      // メッセージテーブル
    /// <summary>
    /// These five are filled only by Read3DData, from the third memo string split at commas when it
    /// has at least five fields, and are emptied by ClearData.
    /// </summary>
    public string mCompany;         // データ情報　会社名
    public string mUser;            // データ情報　利用者
    public string mSite;            // データ情報　地名
    public string mRegion;          // データ情報　領域名
    public string mDevice;          // データ情報　探査機器

    /// <summary>
    /// Set by SetSubtract and read by Make3DData, which loads the chosen trace into mSubtractWave
    /// when the file name is not empty.
    /// </summary>
    public string mSubtractFile;    // 差分ファイル格納先
    public double mSubtractLine;    // 差分する測線
    /// <summary>
    /// Holds SmplZ samples that ReadHS200Data subtracts from the same sample index of every trace;
    /// Make3DData and Make3DData_ver7 allocate it zero-filled before any line file is read, so it
    /// subtracts nothing unless ReadSubtractData filled it.
    /// </summary>
    public short[] mSubtractWave;   // 差分波形データ

    /// <summary>
    /// Becomes true only at the end of a completed Read2D, Read2D_ver7 or Read3DData, and false in
    /// ClearData; SetEr relies on it to know that fftr, ffti and MigData exist.
    /// </summary>
    private bool hasData;   // データ有無

    /// <summary>
    /// SetType returns either 4 or 0, and the file readers overwrite this field from each file
    /// header, so it can change while Make3DData runs.
    /// </summary>
    private int Type;       // データタイプ
    /// <summary>
    /// Read3DData rejects a saved Er outside minEr..maxEr, and the manual path of Read2D clamps it
    /// into that range before migrating.
    /// </summary>
    private float Er;       // フィルター係数
    private float minEr;    // フィルター係数最小値
    private float maxEr;    // フィルター係数最大値
    /// <summary>
    /// SmplZ is the sample count of one stored trace (768 after SetType(4)); FSmplZ and SFCount are
    /// used only by changeFormat and ReadHSData.
    /// </summary>
    private int SmplZ;      // 1測線サンプル数
    private int FSmplZ;     // 1測線サンプル数　フォーマット
    private int SFCount;    // サンプル番号の追記数
    private float DX;       // 測点ピッチ
    private float DZ;       // 時間軸方向のサンプリングピッチ
    /// <summary>
    /// Decimation steps: each volume sample is the mean of (IntervalX + 1) traces by (IntervalZ +
    /// 1) samples, so with both at 2 a 3 by 3 block of read values becomes one volume sample.
    /// </summary>
    private int IntervalX;  // 測線方向間引き量
    private int IntervalZ;  // 時間方向間引き量 
    private int Span;       // ゲインの立ち上がりの鋭さ
    private int ZeroShift;  // 表面の検出位置補正量
    private int FilterLow;  // フィルター設定 0-90度ローパス
    private int FilterHigh; // フィルター設定 0-90度ハイパス
    private int FilterWidth;// フィルター設定 45-90度エッジ部分

    /// <summary>
    /// Volume dimensions after decimation and interpolation. ZSize must equal SmplZ / (IntervalZ +
    /// 1), 768 / 3 = 256, because the decimation loops produce that many samples per trace while
    /// arrays are sized with ZSize; Read3DData checks this for loaded files.
    /// </summary>
    private int YSize;      // 三次元データのY方向サンプル数
    private int XSize;      // 三次元データのX方向サンプル数
    private int ZSize;      // 時間方向サンプル数（深度方向サンプル数）

    /// <summary>
    /// Line counts and spacing passed to Read2D; Make3DData converts Pitch into a number of volume
    /// columns through DX and IntervalX.
    /// </summary>
    private int VCount;     // 垂直方向測線数
    private int HCount;     // 水平方向測線数
    private int Pitch;      // 測線間隔

    private float C0 = 299792458;   // 空気中の光速 [m/s]

    /// <summary>
    /// Offset subtracted from every unpacked sample in changeFormat and passed to AGC; SetType sets
    /// it to 0.
    /// </summary>
    private int ZERO;       // 原点のシフト量
    /// <summary>
    /// Mode 0 shows samples as stored; any other value makes the A-mode and slice views divide by
    /// STC_A, makes the plan views track the most negative sample instead of the largest, and makes
    /// SetStcTable build its table in code instead of reading a file.
    /// </summary>
    private int Mode;       // 校正タイプ
    /// <summary>
    /// 0 migrates with the current Er clamped to its range; any other value lets ChkEr pick Er from
    /// trial migrations.
    /// </summary>
    private int ErMode;     // Er決定の自動、手動
    private string FileName;// 入力ファイル名
    private string MjDate;  // 探査時刻

    /// <summary>
    /// One gain per undecimated sample index (SmplZ entries) that ReadHS200Data multiplies into
    /// every trace; views in a Mode other than 0 divide by it at index (IntervalZ + 1) * k for
    /// decimated sample k.
    /// </summary>
    private float[] STC_A;  // STC_A;
    /// <summary>
    /// One row per file of the depth-table folder in sorted name order, SmplZ columns each. The row
    /// is chosen as (Er - minEr) * 10, so with minEr 2 an Er of 8 uses row 60, and values are
    /// divided by 10 when GetZcm and GetMaxDepth read them.
    /// </summary>
    private int[,] DepthTable;// 深度テーブル

    /// <summary>
    /// The merged, filtered volume in the depth-slice layout; Save3DData writes it and Read3DData
    /// restores it.
    /// </summary>
    private int[] CompData; // 3D分析データ

    /// <summary>
    /// Migrated copy of CompData with the same length and layout; SetEr rewrites it from fftr and
    /// ffti.
    /// </summary>
    private int[] MigData;  // マイグレーションデータの格納場所

    /// <summary>
    /// Exists only while Read2D or Read2D_ver7 runs; Make3DData and Make3DData_ver7 post progress
    /// to it, so they must be called from those methods.
    /// </summary>
    private ProcMessage procMsg;    // 処理中の進捗状況表示ウィンドウ

    /// <summary>
    /// Native buffers from Module1.calloc, sized by FData.GetFDataSize and owned by this object.
    /// Each reader frees and nulls them before allocating new ones, ClearData frees them, and SetEr
    /// reuses them to migrate again without a new transform.
    /// </summary>
    private float* // 入力データのフーリエ変換データ格納場所
        fftr,       // 実数部
        ffti;       // 虚数部

    /// <summary>
    /// Sets default line counts, pitch and Er, then loads the message table before SetType, because
    /// SetType's helpers report their errors through GetMessage.
    /// </summary>
    public Data3D()
    {
        VCount = 11;
        HCount = 11;
        Pitch = 5;
        Er = 8;

        hasData = false;

        // ReadMessageFile returns -1 when the message file cannot be read; the process ends
        // because no message text would be available.
        if (ReadMessageFile() < 0)
            Environment.Exit(0);

        // Type is still 0 here, so SetType cannot take its early return and loads the STC and
        // depth tables.
        int result = SetType(4);    // ハードウエアキーのタイプ（3D-SE 200 固定）
        this.Type = result;

        // タイプ情報をセットできなかったらシステム停止
        if (result == 0)
        {
            MessageBox.Show(GetMessage("TypeSelectErr") + "\r\n" + GetMessage("ApplicationQuit"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Environment.Exit(0);
        }
    }   // end of Data3D() コンストラクタ

    public bool HasData()
    {
        return this.hasData;
    }

    /// <summary>
    /// Uses the last depth-table entry of the current Er row. Example: Er 8 and minEr 2 give row
    /// round(60.0) = 60; an entry of 1234 at column 767 gives floor(123.4) = 123.
    /// </summary>
    public int GetMaxDepth()
    {
        int erIndex = Convert.ToInt32(((double)this.Er - this.minEr) * 10);
        return Convert.ToInt32(Math.Floor((float)DepthTable[erIndex, (SmplZ - 1)] / 10));
    }   // end of GetMaxDepth()

    public float GetEr()
    {
        return this.Er;
    }   // end of GetEr()

    /// <summary>
    /// Stores Er and, when data is loaded, migrates again from the stored transform into MigData.
    /// No clamping is done here, and MigDataAvg is not applied afterwards, so MigData is left
    /// unsmoothed, unlike after Read2D.
    /// </summary>
    public void SetEr(float er)
    {
        this.Er = er;
        if (this.hasData)
        {
            // The last FData argument is the zero shift in decimated samples: 17 / 3 = 5 with
            // integer division after SetType(4).
            FData FFT = new FData(XSize, YSize, ZSize, (ZeroShift / (IntervalZ + 1)));
            // The spacings passed are column pitch (IntervalX + 1) * DX scaled by 1e-2 and sample
            // pitch (IntervalZ + 1) * DZ scaled by 1e-9: 3 * 0.25 * 1e-2 = 0.0075 and 3 * 0.015625
            // * 1e-9 = 4.6875e-11.
            FFT.Migration(fftr, ffti, MigData, this.Er, (float)(((IntervalX + 1) * DX) * 1e-2), (float)(((IntervalZ + 1) * DZ) * 1e-9));
            if (FFT != null) FFT.Dispose();
        }
    }   // enf of SetEr()

    public float GetErMin()
    {
        return this.minEr;
    }   // end of GetErMin()

    public float GetErMax()
    {
        return this.maxEr;
    }   // end of GetErMax()

    /// <summary>
    /// Ratio of rows to columns for sizing views; returns 1 while XSize is 0, as after ClearData,
    /// instead of dividing by zero. Example: 68 rows by 68 columns gives 1.
    /// </summary>
    public float GetVpH()
    {
        if (this.XSize == 0)
        {
            return 1;
        }
        else
        {
            return (float)this.YSize / this.XSize;
        }
    }   // end of GetVpH()

    public void SetMode(int mode)
    {
        this.Mode = mode;
    }   // end of SetMode

    public void SetSubtract(string fileName, double line)
    {
        this.mSubtractFile = fileName;
        this.mSubtractLine = line;
    }   // end of SetSubtract

    public int GetMode()
    {
        return this.Mode;
    }   // end of GetMode

    public int GetVCount()
    {
        return this.VCount;
    }   // end of GetVCount()

    public int GetHCount()
    {
        return this.HCount;
    }   // end of GetHCount()

    public int GetPitch()
    {
        return this.Pitch;
    }   // end of GetPitch()

    /// <summary>
    /// Scales a fraction 0..1 of the width into the units of DX: (IntervalX + 1) * (XSize - 1) * DX
    /// * x, so with 68 columns and x = 0.5 the result is 3 * 67 * 0.25 * 0.5 = 25.125.
    /// </summary>
    public float GetXcm(float x)
    {
        return (float)(((IntervalX + 1) * (this.XSize - 1) * DX) * x);
    }   // end of GetXcm()

    /// <summary>
    /// Same as GetXcm over the YSize - 1 row gaps; IntervalX applies here too because Make3DData
    /// sizes rows and columns with the same decimated pitch.
    /// </summary>
    public float GetYcm(float y)
    {
        return (float)(((IntervalX + 1) * (this.YSize - 1) * DX) * y);
    }   // end of GetYcm()

    /// <summary>
    /// Looks up the depth for a fraction z of the trace length in the current Er row. A negative Er
    /// offset is clamped to row 0 and z above 1 to the last column; z is not clamped below 0.
    /// Example: Er 8 and z 0.5 give row 60 and column round(383.5) = 384 (half to even), and an
    /// entry of 500 returns 50.
    /// </summary>
    public float GetZcm(float z)
    {
        float erm, Zm;
        erm = (float)(Er - minEr);
        if (erm < 0) erm=0;
        float Z = z;
        if (z > 1) Z = 1;

        Zm = DepthTable[Convert.ToInt32(erm * 10), Convert.ToInt32((this.SmplZ - 1) * Z)] / 10.0F;
        if (Zm < 0) Zm = 0;
        return Zm;
    }   // end of GetZcm()

    /// <summary>
    /// Builds the volume from the line files in the folder of fileName and processes it:
    /// Make3DData, then Filter, AGC, the Fourier transform into fftr/ffti, migration into MigData
    /// and MigDataAvg. An error or a cancel returns early with hasData unchanged, and the finally
    /// block disposes the transform object and closes the progress window on every exit.
    /// </summary>
    public void Read2D(int V, int H, int P, int ER, string fileName)
    {
        // The one-element array is handed to the progress window and read between stages; a
        // nonzero element stops processing with a message.
        int[] cancel = new int[1];
        cancel[0] = 0;
        this.VCount = V;
        this.HCount = H;
        this.Pitch = P;
        this.ErMode = ER;
        this.FileName = fileName;

        FData FFT = null;

        Module1.clock();

        try
        {
            string date = "";
            // Only the first line of the chosen file is read here, to take the measurement date
            // once Make3DData has succeeded.
            using (StreamReader sr = new StreamReader(fileName))
            {
                date = sr.ReadLine();
            }           

            this.procMsg = new ProcMessage(cancel, GetMessage("FrmProcTitle"), GetMessage("FrmProcButton"));
            procMsg.SetlblText(GetMessage("ProcMessage"));
            procMsg.SetMessage(GetMessage("ProcMessage"), 30);
            procMsg.Show(null);

            // Make3DData returns -1, -2 or -3 on failure; only -3 gets its message here, since the
            // other paths have already shown their own or none.
            int status = Make3DData();
            if (status < 0)
            {
                if (status == -3)
                {
                    MessageBox.Show(GetMessage("FileFormatError"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }

            // Type was set from the file headers during Make3DData. For type 4 the date is the 20
            // characters starting at index 18, so the first line must be at least 38 characters
            // long or Substring throws; other types take the text after the first colon.
            if (this.Type == 4) this.MjDate = date.Substring(18, 20);
            else
            {
                int position = date.IndexOf(':') + 1;
                if (position == 0)
                {
                    MessageBox.Show(GetMessage("Read2DFileErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                this.MjDate = date.Substring(position, date.Length - position);
            }

            procMsg.SetMessage(GetMessage("ProcMessage"), 30);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Created only after Make3DData has fixed XSize, YSize and ZSize, which FData receives
            // here.
            FFT = new FData(XSize, YSize, ZSize, (ZeroShift / (IntervalZ + 1)));
            // Filter and AGC change CompData in place; AGC gets the decimated trace length, 768 /
            // 3 = 256.
            FFT.Filter(CompData, FilterLow, FilterHigh, FilterWidth);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            procMsg.SetMessage(GetMessage("ProcFilt"), 40);
            // Pumps pending window messages so the progress window can repaint and respond while
            // processing continues on this thread.
            Application.DoEvents();

            FFT.AGC(CompData, SmplZ / (IntervalZ + 1), Span, this.Type, ZERO);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            procMsg.SetMessage(GetMessage("ProcAGC"), 50);

            // Buffers from a previous read are freed first and set to null so ClearData or a later
            // read cannot free them a second time.
            if (this.fftr != null)
            {
                Module1.free((void*)this.fftr);
                this.fftr = (float*)0;
            }
            if (this.ffti != null)
            {
                Module1.free((void*)this.ffti);
                this.ffti = (float*)0;
            }

            // フーリエ変換データ格納場所の確保
            this.fftr = (float*)Module1.calloc((uint)FFT.GetFDataSize(), sizeof(float));
            this.ffti = (float*)Module1.calloc((uint)FFT.GetFDataSize(), sizeof(float));

            // フーリエ変換
            FFT.MakeFData(CompData, this.fftr, this.ffti);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            procMsg.SetMessage(GetMessage("ProcMig"), 60);

            // Column pitch and sample pitch for migration, computed as in SetEr.
            float MX = (float)((IntervalX + 1) * DX * 1e-2);
            float MT = (float)((IntervalZ + 1) * DZ * 1e-9);

            // マイグレーション格納場所をクリア
            if (this.MigData != null)
            {
                MigData = null;
            }

            // A fresh zero-filled array of CompData's length, which Migration fills.
            this.MigData = new int[CompData.Length];

            // Manual mode clamps Er into minEr..maxEr before migrating; automatic mode searches
            // for it.
            if (this.ErMode == 0)       // Er係数決定の自動、手動
            {
                if (this.Er < this.minEr)
                {
                    this.Er = this.minEr;
                }
                else if (this.Er > this.maxEr)
                {
                    this.Er = this.maxEr;
                }
                // マイグレーション
                FFT.Migration(fftr, ffti, MigData, this.Er, MX, MT);
            }
            else
            {
                // ChkInputData2 keeps a central, upper part of the volume with weak samples
                // zeroed, and ChkEr runs trial migrations on it. A result of 0 means one trial
                // counted nothing, and the read ends with a message.
                int[] dataCheck = ChkInputData2(CompData, this.XSize, this.YSize, this.ZSize);
                float temp = ChkEr(fftr, ffti, dataCheck, MX, MT);
                dataCheck = null;

                if (temp == 0f)
                {
                    MessageBox.Show(GetMessage("MomoryErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                this.Er = temp;

                procMsg.SetMessage(GetMessage("ProcMig"), 70);

                // マイグレーション
                FFT.Migration(fftr, ffti, MigData, this.Er, MX, MT);
            }

            procMsg.SetMessage(GetMessage("ProcMig"), 90);
            // Smooths MigData with a five-point cross in each depth slice.
            this.MigDataAvg();

            // Reached only when no stage returned early.
            this.hasData = true;
        }
        finally
        {
            // Runs on every early return too, so the progress window never outlives this call.
            if (FFT != null) FFT.Dispose();
            if (procMsg != null)
            {
                this.procMsg.Close();
                this.procMsg.Dispose();
                this.procMsg = null;
            }
        }
    }   // end of Read2D()

    /// <summary>
    /// Same pipeline as Read2D with these differences: Make3DData_ver7 skips the _V/_H name filter,
    /// the subtraction file and SurfaceProc2, Filter and AGC run twice here, and MigDataAvg is not
    /// applied. A failure of Make3DData_ver7 returns without a message here.
    /// </summary>
    public void Read2D_ver7(int V, int H, int P, int ER, string fileName)
    {
        int[] cancel = new int[1];
        cancel[0] = 0;
        this.VCount = V;
        this.HCount = H;
        this.Pitch = P;
        this.ErMode = ER;
        this.FileName = fileName;

        FData FFT = null;

        Module1.clock();

        try
        {
            string date = "";
            using (StreamReader sr = new StreamReader(fileName))
            {
                date = sr.ReadLine();
            }

            this.procMsg = new ProcMessage(cancel, GetMessage("FrmProcTitle"), GetMessage("FrmProcButton"));
            procMsg.SetlblText(GetMessage("ProcMessage"));
            procMsg.Show(null);

            int status = Make3DData_ver7();
            if (status < 0)
            {
                return;
            }

            if (this.Type == 4) this.MjDate = date.Substring(18, 20);
            else
            {
                int position = date.IndexOf(':') + 1;
                if (position == 0)
                {
                    MessageBox.Show(GetMessage("Read2DFileErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                this.MjDate = date.Substring(position, date.Length - position);
            }

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            FFT = new FData(XSize, YSize, ZSize, (ZeroShift / (IntervalZ + 1)));
            procMsg.SetMessage(GetMessage("ProcFilt"), 10);
            FFT.Filter(CompData, FilterLow, FilterHigh, FilterWidth);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Application.DoEvents();
            procMsg.SetMessage(GetMessage("ProcAGC"), 20);
            FFT.AGC(CompData, SmplZ / (IntervalZ + 1), Span, this.Type, ZERO);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Second Filter and AGC pass over the already processed CompData.
            procMsg.SetMessage(GetMessage("ProcFilt"), 25);
            FFT.Filter(CompData, FilterLow, FilterHigh, FilterWidth);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            procMsg.SetMessage(GetMessage("ProcAGC"), 35);
            FFT.AGC(CompData, SmplZ / (IntervalZ + 1), Span, this.Type, ZERO);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (this.fftr != null)
            {
                Module1.free((void*)this.fftr);
                this.fftr = (float*)0;
            }
            if (this.ffti != null)
            {
                Module1.free((void*)this.ffti);
                this.ffti = (float*)0;
            }

            procMsg.SetMessage(GetMessage("ProcMig"), 40);
            // フーリエ変換データ格納場所の確保
            this.fftr = (float*)Module1.calloc((uint)FFT.GetFDataSize(), sizeof(float));
            this.ffti = (float*)Module1.calloc((uint)FFT.GetFDataSize(), sizeof(float));
            // フーリエ変換
            FFT.MakeFData(CompData, this.fftr, this.ffti);

            if (cancel[0] != 0)
            {
                MessageBox.Show(GetMessage("FrmProcStop"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            float MX = (float)((IntervalX + 1) * DX * 1e-2);
            float MT = (float)((IntervalZ + 1) * DZ * 1e-9);

            // マイグレーション格納場所をクリア
            if (this.MigData != null)
            {
                MigData = null;
            }

            this.MigData = new int[CompData.Length];

            procMsg.SetMessage(GetMessage("ProcMig"), 50);
            if (this.ErMode == 0)       // Er係数決定の自動、手動
            {
                if (this.Er < this.minEr)
                {
                    this.Er = this.minEr;
                }
                else if (this.Er > this.maxEr)
                {
                    this.Er = this.maxEr;
                }
                // マイグレーション
                FFT.Migration(fftr, ffti, MigData, this.Er, MX, MT);
            }
            else
            {
                int[] dataCheck = ChkInputData2(CompData, this.XSize, this.YSize, this.ZSize);
                float temp = ChkEr(fftr, ffti, dataCheck, MX, MT);
                dataCheck = null;

                if (temp == 0f)
                {
                    MessageBox.Show(GetMessage("MomoryErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                this.Er = temp;

                procMsg.SetMessage(GetMessage("ProcMig"), 70);

                // マイグレーション
                FFT.Migration(fftr, ffti, MigData, this.Er, MX, MT);
            }

            procMsg.SetMessage(GetMessage("ProcMig"), 90);
            this.hasData = true;
        }
        finally
        {
            if (FFT != null) FFT.Dispose();
            if (procMsg != null)
            {
                this.procMsg.Close();
                this.procMsg.Dispose();
                this.procMsg = null;
            }
        }
    }   // end of Read2D_ver7()

    /// <summary>
    /// Returns one point per decimated sample of the trace at column fraction X and row fraction Y,
    /// for drawing an amplitude-versus-depth curve in a w by h box. mode selects MigData over
    /// CompData; a Mode other than 0 divides each sample by its STC_A gain first.
    /// </summary>
    public Point[] GetAMode(float X, float Y, int w, int h, int sens, bool mode)
    {
        // Fractions are rounded to the nearest index; a fraction of 1 gives XSize, so it is
        // stepped back to the last column.
        int jP = Convert.ToInt32(XSize * X);
        if (XSize <= jP) jP -= 1;
        int iP = Convert.ToInt32(YSize * Y);
        if (YSize <= iP) iP -= 1;
        int kP = SmplZ / (IntervalZ + 1);
        // Each sens step multiplies the display gain by about 1.414, so sens 2 gives about 2.0 and
        // sens -2 about 0.5.
        float Sens = (float)Math.Pow(1.414, (float)sens);

        Point[] buf = new Point[kP];

        if (this.Mode == 0) // 角度補正無しの場合
        {
            if (mode)       // マイグレーションデータのとき
            {
                for (int k = 0; k < kP; k++)
                {
                    // Samples are scaled by w / 768 around the box's centre line. Example: w 400,
                    // sample 192 and sens 0 give 192 * 400 / 768 = 100, so X = 300.
                    buf[k].X = Convert.ToInt32((float)MigData[(YSize * k + iP) * XSize + jP] * Sens * w / 768.0) + w / 2;
                    // Depth is spread over the full height: k from 0 to kP - 1 = 255 maps to Y
                    // from 0 to h.
                    buf[k].Y = h * k / (kP - 1);
                }
            }
            else
            {
                for (int k = 0; k < kP; k++)
                {
                    buf[k].X = Convert.ToInt32((float)CompData[(YSize * k + iP) * XSize + jP] * Sens * w / 768.0) + w / 2;
                    buf[k].Y = h * k / (kP - 1);
                }
            }
        }
        else    // 角度補正後の場合
        {
            if (mode)       // マイグレーションデータのとき
            {
                for (int k = 0; k < kP; k++)
                {
                    // STC_A is indexed with the undecimated sample number, (IntervalZ + 1) * k,
                    // because the gain table has one entry per stored sample; decimated sample 10
                    // uses STC_A[30].
                    buf[k].X = Convert.ToInt32((float)MigData[(YSize * k + iP) * XSize + jP] / STC_A[(IntervalZ + 1) * k] * Sens * w / 768.0)
                        + w / 2;
                    buf[k].Y = h * k / (kP - 1);
                }
            }
            else
            {
                for (int k = 0; k < kP; k++)
                {
                    buf[k].X = Convert.ToInt32((float)CompData[(YSize * k + iP) * XSize + jP] / STC_A[(IntervalZ + 1) * k] * Sens * w / 768.0) + w / 2;
                    buf[k].Y = h * k / (kP - 1);
                }
            }
        }

        return buf;
    }   // end of GetAMode()

    /// <summary>
    /// Vertical section at column fraction X: the bitmap is depth samples wide (256) and YSize rows
    /// high, with row 0 of the volume drawn at the bottom.
    /// </summary>
    public Bitmap GetXSlice(float X, int sens, bool mig)
    {
        int iP;
        int kP = YSize;
        int jP = SmplZ / (IntervalZ + 1);
        int buf, R;

        int tracesNo = Convert.ToInt32(XSize * X);
        // Same rounding and clamp as GetAMode, so X = 1 picks the last column.
        if (XSize <= tracesNo) tracesNo = tracesNo - 1;
        int iSP, k;
        int BMP_W = jP;             // 横
        int Hp = kP;              // 高さ
        Bitmap BMP = new Bitmap(BMP_W, Hp);
        float Sens = (float)Math.Pow(1.414, sens);

        if (Mode == 0)              // 角度補正無しの場合
        {
            if (mig) // マイグレーションデータのとき
            {
                // iP runs down while iSP runs up, flipping the rows so the first row of data lands
                // on the bottom pixel row.
                for (iP = (kP - 1), iSP = 0; iSP < kP; iP--, iSP++)
                {
                    for (k = 0; k < jP; k++)
                    {
                        buf = MigData[(YSize * k + iSP) * XSize + tracesNo];
                        // Grey level is half the scaled sample around mid-grey 128, clamped to
                        // 0..255. Example: sample 100 at sens 0 gives 178; -300 gives -22, clamped
                        // to 0.
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=0;k<jP;k++)
                }   // end of for(iP=(kP-1),i=0;i<kP;iP--,i++)
            }   // end of if(mig)
            else
            {
                for (iP = (kP - 1), iSP = 0; iSP < kP; iP--, iSP++)
                {
                    for (k = 0; k < jP; k++)
                    {
                        buf = CompData[(YSize * k + iSP) * XSize + tracesNo];
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=0;k<jP;k++)
                }   // end of for(iP=(kP-1),i=0;i<kP;iP--,i++)
            }   // end of if(mig)...else
        }   // end of if(Mode==0)
        else                        // 角度補正有りの場合
        {
            if (mig) // マイグレーションデータのとき
            {
                for (iP = (kP - 1), iSP = 0; iSP < kP; iP--, iSP++)
                {
                    for (k = 0; k < jP; k++)
                    {
                        buf = Convert.ToInt32((float)MigData[(YSize * k + iSP) * XSize + tracesNo] / STC_A[(IntervalZ + 1) * k]);
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=0;k<jP;k++)
                }   // end of for(iP=(kP-1),i=0;i<kP;iP--,i++)
            }   // end of if(mig)
            else
            {
                for (iP = (kP - 1), iSP = 0; iSP < kP; iP--, iSP++)
                {
                    for (k = 0; k < jP; k++)
                    {
                        buf = Convert.ToInt32((float)CompData[(YSize * k + iSP) * XSize + tracesNo] / STC_A[(IntervalZ + 1) * k]);
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=0;k<jP;k++)
                }   // end of for(iP=(kP-1),i=0;i<kP;iP--,i++)
            }   // end of if(mig)...else
        }	// end of if(mode)...else

        return BMP;
    }   // end of GetXSlice()

    /// <summary>
    /// Section at row fraction Y: the bitmap is XSize columns wide and depth samples high, with
    /// depth growing downward and columns mirrored left to right.
    /// </summary>
    public Bitmap GetYSlice(float Y, int sens, bool mig)
    {
        int iP;
        int kP = XSize;
        int jP = SmplZ / (IntervalZ + 1);
        int buf, R;

        // Same rounding and clamp as GetXSlice, applied to rows, so Y = 1 picks the last row.
        int tracesNo = Convert.ToInt32(YSize * Y);
        if (YSize <= tracesNo) tracesNo = tracesNo - 1;
        int iSP, k;
        int BMP_W = kP;             // 横
        int Hp = jP;              // 高さ
        Bitmap BMP = new Bitmap(BMP_W, Hp);
        float Sens = (float)Math.Pow(1.414, sens);

        if (Mode == 0)              // 角度補正無しの場合
        {
            if (mig) // マイグレーションデータのとき
            {
                for (iP = 0; iP < jP; iP++)
                {
                    // k counts down as iSP counts up, so column 0 of the data is drawn at the
                    // right edge.
                    for (k = (kP - 1), iSP = 0; iSP < kP; k--, iSP++)
                    {
                        buf = MigData[(YSize * iP + tracesNo) * XSize + iSP];
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=(kP-1),iSP=0;iSP<R;k--,iSP++)
                }   // end of for(iP=0;iP<jP;iP++)
            }   // end of if(mig)
            else
            {
                for (iP = 0; iP < jP; iP++)
                {
                    for (k = (kP - 1), iSP = 0; iSP < kP; k--, iSP++)
                    {
                        buf = CompData[(YSize * iP + tracesNo) * XSize + iSP];
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=(kP-1),iSP=0;iSP<R;k--,iSP++)
                }   // end of for(iP=0;iP<jP;iP++)
            }   // end of if(mig)...else
        }   // end of if(Mode==0)
        else                        // 角度補正有りの場合
        {
            if (mig) // マイグレーションデータのとき
            {
                for (iP = 0; iP < jP; iP++)
                {
                    for (k = (kP - 1), iSP = 0; iSP < kP; k--, iSP++)
                    {
                        buf = Convert.ToInt32((float)MigData[(YSize * iP + tracesNo) * XSize + iSP]
                            / STC_A[(IntervalZ + 1) * iP]);
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=(kP-1),iSP=0;iSP<kP;k--,iSP++)
                }   // end of for(iP=0;iP<jP;iP++)
            }   // end of if(mig)
            else
            {
                for (iP = 0; iP < jP; iP++)
                {
                    for (k = (kP - 1), iSP = 0; iSP < kP; k--, iSP++)
                    {
                        buf = Convert.ToInt32((float)CompData[(YSize * iP + tracesNo) * XSize + iSP] / STC_A[(IntervalZ + 1) * iP]);
                        R = Convert.ToInt32((float)buf * Sens * 0.5) + 128;

                        if (R > 255) R = 255;
                        else if (R < 0) R = 0;

                        Color col = Color.FromArgb(R, R, R);
                        BMP.SetPixel(k, iP, col);
                    }   // end of for(k=(kP-1),iSP=0;iSP<R;k--,iSP++)
                }   // end of for(iP=0;iP<jP;iP++)
            }   // end of if(mig)...else
        }	// end of if(mode)...else

        return BMP;
    }   // end of GetYSlice()

    /// <summary>
    /// Plan view over the depth band d0..d1 in the units of GetZcm: each pixel shows the strongest
    /// sample of its column inside the band, with both axes mirrored. Mode 0 takes the largest
    /// value; other modes take the most negative.
    /// </summary>
    public Bitmap GetViewA(int d0, int d1, int sens, bool mig)
    {
        int j, Ms, R;
        int Js = XSize;
        int Ks = YSize;

        if (d0 < 0) d0 = 0;
        if (d1 < 0) d1 = 0;

        // Converts the band limits into decimated sample indices as a fraction of the maximum
        // depth times 256. Example: maximum depth 100 and d0 20 give 20 / 100 * 768 / 3 = 51.2,
        // rounded to 51.
        Ms = Convert.ToInt32((float)d0 / GetZcm(1.0F) * (float)SmplZ / (float)(IntervalZ + 1));
        int Me = Convert.ToInt32((float)d1 / GetZcm(1.0F) * (float)SmplZ / (float)(IntervalZ + 1));

        Bitmap BMP = new Bitmap(Js, Ks);

        float Koike = (float)Math.Pow(1.414, (float)sens);
        int BS;

        if (Mode == 0) // 角度補正無しの場合
        {
            for (j = 0; j < Js; j++)                 // X軸方向(左から右へ)
            {
                for (int k = 0; k < Ks; k++)         // Y軸方向(手前から奥へ)
                {
                    BS = 0;
                    // When the band is empty (Ms >= Me) BS stays 0, which maps to black below.
                    if (Ms < Me)
                    {
                        int sliceSize = YSize * XSize;
                        int index = (YSize * Ms + k) * XSize + j;
                        // index starts at the column's sample at depth Ms and steps one whole
                        // depth slice (XSize * YSize) per iteration.
                        for (int i = Me - Ms; i > 0; i--)        // 深さ方向(浅い方から深い方へ)
                        {
                            if (mig)
                                R = MigData[index];
                            else
                                R = CompData[index];
                            // BS starts at 0, so a column with only negative samples in the band
                            // keeps 0.
                            if (R > BS)
                                BS = R;

                            index += sliceSize;
                        }
                    }

                    // Grey = (BS - 32) * gain, rounded and doubled, then clamped to 0..255.
                    // Example: BS 100 at sens 0 gives 68 * 2 = 136; any BS at or below 32 is
                    // black.
                    BS = (Convert.ToInt32(((float)BS - 32.0F) * Koike)) << 1;
                    if (BS < 0)
                    {
                        BS = 0;
                    }
                    else if (BS > 255)
                    {
                        BS = 255;
                    }

                    Color col = Color.FromArgb(BS, BS, BS);
                    BMP.SetPixel(Js - 1 - j, Ks - k - 1, col);
                }
            }
        }
        else
        {                        // 角度補正有りの場合
            for (int i = 0; i < Js; i++)                 // X軸方向(左から右へ)
            {
                for (int j2 = 0; j2 < Ks; j2++)         // Y軸方向(手前から奥へ)
                {
                    BS = 0;
                    for (int k = Ms; k < Me; k++)        // 深さ方向(浅い方から深い方へ)
                    {
                        // Depth index 0 is not read; BS keeps its start value 0 for it.
                        if (k > 0)
                        {
                            if (mig)
                                R = Convert.ToInt32((float)MigData[(YSize * k + j2) * XSize + i]);
                            else
                                R = Convert.ToInt32((float)CompData[(YSize * k + j2) * XSize + i]);

                            if (R < BS)
                                BS = R;
                        }
                        else
                        {
                            BS = 0;
                        }
                    }
                    // Counterpart of the mode 0 rule for negative peaks: grey = (-32 - BS) * gain
                    // * 2. Example: BS -100 at sens 0 gives 68 * 2 = 136; a minimum of -32 or
                    // above is black.
                    BS = Convert.ToInt32((float)(-32 - BS) * Koike * 2);
                    if (BS < 0)
                    {
                        BS = 0;
                    }
                    else if (BS > 255)
                    {
                        BS = 255;
                    }

                    Color col = Color.FromArgb(BS, BS, BS);
                    BMP.SetPixel((Js - i - 1), (Ks - j2 - 1), col);
                }
            }
        }   // end of if(Mode==0)

        return BMP;
    }   // end of GetViewA()

    /// <summary>
    /// Depth-coloured plan view: a black background, optionally a grey mark where the full-depth
    /// peak of a column passes the threshold, then within the band d0..d1 each passing column is
    /// coloured by the depth of its peak through GetColor.
    /// </summary>
    public Bitmap GetViewB(int d0, int d1, int sens, bool ViewMode, bool mig)
    {
        int j, d;
        int Js = XSize;
        int Ks = YSize;

        if (d0 < 0) d0 = 0;
        if (d1 < 0) d1 = 0;

        Bitmap BitM;
        int BS, R, Rs, Ge;

        // Band limits become decimated sample indices the same way as in GetViewA; Ge is the
        // decimated trace length, 256.
        int iP = Convert.ToInt32((float)d0 / GetZcm(1.0F) * (float)SmplZ / (float)(IntervalZ + 1.0F));
        int iSP, k;
        int BMP_W = Js, BMP_H = Ks;
        Ge = Convert.ToInt32((float)SmplZ / (float)(IntervalZ + 1));
        float Koike = (float)Math.Pow(1.414, sens);
        BitM = new Bitmap(BMP_W, BMP_H);
        // Fills the whole bitmap black first because the later passes only paint pixels that pass
        // the threshold.
        for (j = 0; j < Js; j++)
            for (k = 0; k < Ks; k++)
            {
                Color col = Color.Black;
                BitM.SetPixel(j, k, col);
            }

        int d2 = Convert.ToInt32((float)d1 / GetZcm(1.0F) * (float)SmplZ / (float)(IntervalZ + 1));

        if (Mode == 0)              // 角度補正無しの場合
        {
            // ViewMode marks with grey (96) every column whose peak over the full depth passes the
            // threshold; columns that also pass inside the band are painted over below.
            if (ViewMode)
            {
                for (j = 0; j < Js; j++)
                {
                    for (k = 0; k < Ks; k++)
                    {
                        BS = 0;
                        int buf;
                        for (int i = 0; i < Ge; i++)
                        {
                            if (mig)
                                buf = MigData[(YSize * i + k) * XSize + j];
                            else
                                buf = CompData[(YSize * i + k) * XSize + j];
                            if (buf > BS)
                                BS = buf;
                        }
                        // Threshold: ((BS - 32) * gain) rounded and doubled must exceed 64; at
                        // sens 0 that needs BS of at least 65.
                        if ((Convert.ToInt32(((float)BS - 32.0F) * Koike)) << 1 > 64)
                        {
                            Color col = Color.FromArgb(96, 96, 96);
                            BitM.SetPixel(Js - j - 1, Ks - k - 1, col);
                        }
                    }
                }
            }
            // d records the depth index of the peak inside the band, which decides the colour.
            for (int i = 0; i < Js; i++)
            {
                for (k = 0; k < Ks; k++)
                {
                    BS = 0; d = 0;
                    for (iSP = iP; iSP < d2; iSP++)
                    {
                        if (mig)
                            R = MigData[(YSize * iSP + k) * XSize + i];
                        else
                            R = CompData[(YSize * iSP + k) * XSize + i];
                        if (R > BS)
                        {
                            BS = R;
                            d = iSP;
                        }
                    }
                    if ((Convert.ToInt32(((float)BS - 32.0F) * Koike)) << 1 > 64)
                    {
                        // The peak's depth is taken back through GetZcm, placed within d0..d1 and
                        // quantized to 15 steps. Example: d0 0, d1 60 and a peak at 30 give 0.5 *
                        // 15 = 7.5, rounded half to even to 8, so 8 / 15 = 0.533 goes to GetColor.
                        float tmp = (float)(Convert.ToInt32((float)((Convert.ToInt32(GetZcm(d / (float)Ge))) - d0)
                            / (float)(d1 - d0) * 15)) / 15;
                        Color col = GetColor(tmp);
                        BitM.SetPixel(Js - i - 1, Ks - k - 1, col);
                    }
                }
            }
        }
        else
        {                        // 角度補正有りの場合
            // Negative-peak version of the grey mark; sampling starts at depth index 1, skipping
            // the first sample.
            if (ViewMode)
            {
                int Js2 = Convert.ToInt32((float)SmplZ / (float)(IntervalZ + 1));
                for (int i = 0; i < Js; i++)
                {
                    for (j = 0; j < Ks; j++)
                    {
                        BS = 0;
                        for (iSP = 1; iSP < Js2; iSP++)
                        {
                            if (mig)
                                Rs = Convert.ToInt32((float)MigData[(YSize * iSP + j) * XSize + i]);
                            else
                                Rs = Convert.ToInt32((float)CompData[(YSize * iSP + j) * XSize + i]);
                            if (Rs < BS)
                                BS = Rs;
                        }

                        // (-32 - BS) * gain * 2 must be positive, which at sens 0 means a minimum
                        // below -32.
                        if (Convert.ToInt32((float)(-32 - BS) * Koike * 2) > 0)
                        {
                            Color col = Color.FromArgb(96, 96, 96);
                            BitM.SetPixel(Js - i - 1, Ks - j - 1, col);
                        }
                    }
                }
            }   // end of if(ViewMode)

            for (k = 0; k < Js; k++)
            {
                for (int l = 0; l < Ks; l++)
                {
                    BS = 0;
                    d = 0;
                    for (iSP = iP; iSP < d2; iSP++)
                    {
                        if (iSP > 0)
                        {
                            if (mig)
                                Rs = Convert.ToInt32((float)MigData[(YSize * iSP + l) * XSize + k]);
                            else
                                Rs = Convert.ToInt32((float)CompData[(YSize * iSP + l) * XSize + k]);
                            if (Rs < BS)
                            {
                                BS = Rs;
                                d = iSP;
                            }
                        }
                        else
                        {
                            BS = 0;
                        }
                    }
                    if (Convert.ToInt32((float)(-32 - BS) * Koike * 2) > 0)
                    {
                        // Same depth-to-colour quantization as the mode 0 branch, using the depth
                        // of the most negative sample.
                        float tmp = (float)(Convert.ToInt32((float)((Convert.ToInt32(GetZcm(d / (float)Ge))) - d0)
                            / (float)(d1 - d0) * 15)) / 15;
                        Color col = GetColor(tmp);
                        BitM.SetPixel(Js - k - 1, Ks - l - 1, col);
                    }
                }
            }

        }   // end of if(mode)...else

        return BitM;
    }   // end of GetViewB()

    /// <summary>
    /// Maps 0..1 to a colour ramp: red to yellow up to 0.25, yellow to green up to 0.5, green to
    /// cyan up to 0.75 and cyan to blue up to 1, each leg following a quarter sine wave. Negative
    /// input is treated as 0. Example: 0.125 gives g = sin(pi / 4) * 255 = 180, so (255, 180, 0).
    /// </summary>
    public Color GetColor(float x)
    {
        int r, g, b;

        if (x < 0) x = 0.0F;

        if (x < 0.25)
        {
            r = 255;
            g = Convert.ToInt32(Math.Sin(x * Math.PI * 2) * 255);
            b = 0;
        }
        else if (x < 0.5)
        {
            r = Convert.ToInt32(Math.Sin(x * Math.PI * 2) * 255);
            g = 255; b = 0;
        }
        else if (x < 0.75)
        {
            r = 0;
            g = 255;
            b = Convert.ToInt32(Math.Sin((x - 0.5) * Math.PI * 2) * 255);
        }
        else
        {
            r = 0;
            // Above 1 this leg makes g negative, which Color.FromArgb rejects with an exception,
            // so callers must keep x at or below 1.
            g = Convert.ToInt32(Math.Sin((1 - x) * Math.PI * 2) * 255);
            b = 255;
        }

        return Color.FromArgb(r, g, b);
    }   // end of GetColor()   

    /// <summary>
    /// Linear search over the message IDs; returns an empty string when the ID is not present.
    /// </summary>
    public string GetMessage(string ID)
    {
        int i;
        string msg = "";
        // msgTable has 2 rows, so Length / 2 is its column count, 100.
        for (i = 0; i < msgTable.Length / 2; i++)
        {
            if (msgTable[0, i].CompareTo(ID) == 0)
            {
                msg = msgTable[1, i];
                break;
            }
        }
        return msg;
    }   // end of GetMessage()

    public string GetMjDate()
    {
        return this.MjDate;
    }   // end of GetMjDate

    /// <summary>
    /// Writes the volume in the binary layout that Read3DData reads back field by field, so the two
    /// must change together. Returns 0 when it finishes; file and conversion errors surface as
    /// exceptions.
    /// </summary>
    public int Save3DData(string filename, float curX, float curY, float curZ, int viewTop, int viewWidth, int sens, int coreSize, int reverse, int rotate, string memA, string memB, string memC)
    {
        int i;
        int d = 0;
        // Creates or replaces the file. Header fields follow in a fixed order; Convert.ToByte and
        // Convert.ToInt16 throw OverflowException for out-of-range values, so counts, intervals
        // and view settings must fit 0..255, sizes a signed 16-bit value, and Er is stored as Er *
        // 10 (8.5 as 85).
        BinaryWriter bw = new BinaryWriter(File.Open(filename, FileMode.Create));

        // 測定日時
        bw.Write(MjDate);
        // データタイプ
        bw.Write(Convert.ToByte(this.Type));
        // 垂直方向測線数
        bw.Write(Convert.ToByte(VCount));
        // 水平方向測線数
        bw.Write(Convert.ToByte(HCount));
        // 垂直、水平測線間隔
        bw.Write(Convert.ToByte(Pitch));
        // 測線方向間引き量
        bw.Write(Convert.ToByte(IntervalX));
        // 時間方向間引き量
        bw.Write(Convert.ToByte(IntervalZ));
        // X方向サンプル数（水平測線間引き後）
        bw.Write(Convert.ToInt16(XSize));
        // Y方向サンプル数（垂直測線間引き後）
        bw.Write(Convert.ToInt16(YSize));
        // Z方向サンプル数（時間方向間引き後）
        bw.Write(Convert.ToInt16(ZSize));
        // 表示領域　上端位置
        bw.Write(Convert.ToByte(viewTop));
        // 表示領域　幅
        bw.Write(Convert.ToByte(viewWidth));
        // 最浅コンター表示感度
        bw.Write(Convert.ToByte(sens));
        // 欠陥部RGB表示のしきい値
        bw.Write(Convert.ToByte(coreSize));
        // フィルター固定値
        bw.Write(Convert.ToInt16(this.Er * 10));
        // 現在位置（X座標）
        bw.Write(Convert.ToDouble(curX));
        // 現在位置（Y座標）
        bw.Write(Convert.ToDouble(curY));
        // 現在位置（Z座標）
        bw.Write(Convert.ToDouble(curZ));
        // 補正処理モード
        bw.Write(Convert.ToByte(this.Mode));
        // 左右反転
        bw.Write(Convert.ToByte(reverse));
        // 時計回り回転
        bw.Write(Convert.ToByte(rotate));
        // 測定者
        bw.Write(memA);
        // 探査現場名
        bw.Write(memB);
        // 測線名
        bw.Write(memC);

        // データ本体を2Byteで書く
        int[] buf = this.CompData;
        // Each sample is shifted left by 2 and stored as a signed 16-bit value; Read3DData shifts
        // right by 2 again. Example: 100 is stored as 400. A sample whose shifted value leaves
        // -32768..32767 makes Convert.ToInt16 throw.
        for (i = 0; i < buf.Length; i++)
        {
            d = Convert.ToInt16((buf[i]) << 2);
            bw.Write((Int16)(d));
        }
        bw.Close();
        if (bw != null) bw.Dispose();

        return 0;
    }   // end of Save3DData()

    /// <summary>
    /// Restores a volume saved by Save3DData and rebuilds the transform and migration from it. cur
    /// needs three elements, view six and mem three. Returns -1 after a message when the type, a
    /// header read or the size check fails, and 0 on success.
    /// </summary>
    public int Read3DData(string filename, float[] cur, int[] view, string[] mem)
    {
        int i;
        BinaryReader br = new BinaryReader(File.Open(filename, FileMode.Open));

        // A header cut short or broken in the file ends the read as a format error.
        try
        {
            // 測定日時
            this.MjDate = br.ReadString();
            // データタイプ
            int tp = br.ReadByte();
            // SetType returns either 4 or 0, so the test below rejects every stored type byte
            // other than 4; when Type is already 4 the tables are not reloaded.
            this.Type = this.SetType(tp);
            if (this.Type < 3)      // タイプ情報が2D-HS以下であれば
            {
                MessageBox.Show(GetMessage("3DReadErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                br.Close();
                if (br != null) br.Dispose();
                return -1;
            }
            // 垂直方向測線数
            this.VCount = br.ReadByte();
            // 水平方向測線数
            this.HCount = br.ReadByte();
            // 垂直、水平測線間隔
            this.Pitch = br.ReadByte();
            // 測線方向間引き量
            this.IntervalX = br.ReadByte();
            // 時間方向間引き量
            this.IntervalZ = br.ReadByte();
            // X方向サンプル数（水平測線間引き後）
            this.XSize = br.ReadInt16();
            // Y方向サンプル数（垂直測線間引き後）
            this.YSize = br.ReadInt16();
            // Z方向サンプル数（時間方向間引き後）
            this.ZSize = br.ReadInt16();
            // 表示領域　上端位置
            view[0] = br.ReadByte();
            // 表示領域　幅
            view[1] = br.ReadByte();
            // 最浅コンター表示感度
            view[2] = br.ReadByte();
            // 欠陥部RGB表示のしきい値
            view[3] = br.ReadByte();
            // フィルター固定値
            this.Er = br.ReadInt16() / 10.0F;
            // 現在位置（X座標）
            cur[0] = Convert.ToSingle(br.ReadDouble());
            // 現在位置（Y座標）
            cur[1] = Convert.ToSingle(br.ReadDouble());
            // 現在位置（Z座標）
            cur[2] = Convert.ToSingle(br.ReadDouble());
            // 補正処理モード
            this.Mode = br.ReadByte();
            // 左右反転
            view[4] = br.ReadByte();
            // 時計回り回転
            view[5] = br.ReadByte();
            // メモ情報
            this.mCompany = "";
            this.mUser = "";
            this.mSite = "";
            this.mRegion = "";
            this.mDevice = "";

            // Save3DData writes each memo as a string: a 7-bit encoded length, more than one byte
            // from 128 bytes on, then the UTF-8 bytes.
            mem[0] = br.ReadString();
            mem[1] = br.ReadString();
            mem[2] = br.ReadString();
        }
        catch (Exception)
        {
            MessageBox.Show(GetMessage("FileFormatError"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            br.Close();
            if (br != null) br.Dispose();
            ClearData();
            return -1;
        }

        // The third memo may carry five comma-separated fields; with fewer than five the memo
        // fields stay empty.
        if (mem[2].Length > 0)
        {
            char[] separator = new char[] { ',' };
            string[] str = mem[2].Split(separator);
            if (str.Length >= 5)
            {
                this.mCompany = str[0];
                this.mUser = str[1];
                this.mSite = str[2];
                this.mRegion = str[3];
                this.mDevice = str[4];
            }
        }

        // サイズ情報とデータ本体の整合性チェック
        long cdSizeL = (long)ZSize * YSize * XSize;
        // ZSize must match SmplZ / (IntervalZ + 1) for the stored interval, Er must lie in
        // minEr..maxEr, and at least 2 bytes per sample must remain. Example: 68 by 68 by 256
        // samples need 2,367,488 bytes after the header. The product is formed in long so large
        // stored sizes cannot wrap.
        if (XSize <= 0 || YSize <= 0 || ZSize != SmplZ / (IntervalZ + 1)
            || this.Er < this.minEr || this.Er > this.maxEr
            || cdSizeL * 2 > br.BaseStream.Length - br.BaseStream.Position)
        {
            MessageBox.Show(GetMessage("FileFormatError"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            br.Close();
            if (br != null) br.Dispose();
            ClearData();
            return -1;
        }

        // 比較用データ格納場所をクリア
        if (this.CompData != null)
        {
            this.CompData = null;
        }
        // 2Dフーリエ変換の結果を格納している場所を開放
        if (fftr != null)
        {
            // The previous transform buffers are released before new ones are allocated below.
            Module1.free((void*)this.fftr);
            this.fftr = (float*)0;
        }
        if (ffti != null)
        {
            Module1.free((void*)this.ffti);
            this.ffti = (float*)0;
        }

        // The size check above guarantees enough bytes for this loop.
        int CD_Size = ZSize * YSize * XSize;
        // 比較用データ領域確保
        this.CompData = new int[CD_Size];
        for (i = 0; i < CD_Size; i++)
        {
            this.CompData[i] = br.ReadInt16();
            // Right shift by 2 keeps the sign, undoing Save3DData's left shift: 400 becomes 100,
            // -400 becomes -100.
            this.CompData[i] >>= 2;
        }

        br.Close();
        if (br != null) br.Dispose();

        // Rebuilds fftr/ffti and MigData with the stored Er, which the size check has already
        // placed in range.
        FData FFT = new FData(XSize, YSize, ZSize, (ZeroShift / (IntervalZ + 1)));

        // フーリエ変換データ格納場所の確保
        this.fftr = (float*)Module1.calloc((uint)FFT.GetFDataSize(), sizeof(float));
        this.ffti = (float*)Module1.calloc((uint)FFT.GetFDataSize(), sizeof(float));
        // フーリエ変換
        FFT.MakeFData(CompData, this.fftr, this.ffti);

        float MX = (float)((IntervalX + 1) * DX * 1e-2);
        float MT = (float)((IntervalZ + 1) * DZ * 1e-9);

        // マイグレーション格納場所をクリア
        if (this.MigData != null)
        {
            MigData = null;
        }

        this.MigData = new int[CompData.Length];
        FFT.Migration(fftr, ffti, MigData, this.Er, MX, MT);

        // Smoothing matches Read2D, so a reloaded volume gets the same MigData processing.
        this.MigDataAvg();

        if (FFT != null) FFT.Dispose();
        this.hasData = true;
        return 0;
    }   // end of Read3DData()

    /// <summary>
    /// Drops the volume and frees the native transform buffers; XSize and YSize go to 0 so GetVpH
    /// returns 1. ZSize, Er and the tables from SetType are kept.
    /// </summary>
    public void ClearData()
    {
        hasData = false;
        XSize = 0; YSize = 0;
        FileName = "";
        mCompany = "";
        mUser = "";
        mSite = "";
        mRegion = "";
        mDevice = "";

        if (this.CompData != null)
        {
            this.CompData = null;
        }

        if (this.MigData != null)
        {
            this.MigData = null;
        }

        // 2Dフーリエ変換の結果を格納している場所を開放
        if (this.fftr != null)
        {
            Module1.free((void*)this.fftr);
            this.fftr = (float*)0;
        }
        if (this.ffti != null)
        {
            Module1.free((void*)this.ffti);
            this.ffti = (float*)0;
        }
    }   // end of ClearData();

    /// <summary>
    /// Exports voxels of MigData whose scaled value passes the plan-view threshold, in a chunked
    /// binary layout: a file tag and number, then a MAIN chunk holding SIZE, XYZI and RGBA chunks.
    /// Each chunk is a 4-character ASCII tag, an int content size and an int child size.
    /// </summary>
    public void SaveVox(string filename, int sens)
    {
        int zi;
        int xi;
        int yi;
        // Each axis is cut to at most 126 samples; samples beyond that are not exported.
        int zMax = Math.Min(ZSize, 126);
        int xMax = Math.Min(XSize, 126);
        int yMax = Math.Min(YSize, 126);
        int nd = 0;

        // numVoxelsを数える
        float Sens = (float)Math.Pow(1.414, sens);
        // This first pass only counts passing voxels, because chunk sizes written before the voxel
        // list need the count; its test must stay identical to the one in the writing pass.
        for (xi = 0; xi < xMax; xi++)
        {
            for (yi = 0; yi < yMax; yi++)
            {
                for (zi = 0; zi < zMax; zi++)
                {
                    // Threshold: ((v - 32) * gain) rounded and doubled must exceed 64. Example: v
                    // 70 at sens 0 gives 38 * 2 = 76, which passes.
                    if ((Convert.ToInt32((float)(MigData[(YSize * zi + yi) * XSize + xi] - 32) * Sens)) << 1> 64)
                    {
                        nd++;
                    }
                }
            }
        }

        BinaryWriter bw = new BinaryWriter(File.Open(filename, FileMode.Create));

        char[] chars = "VOX ".ToCharArray();
        Encoding ascii = Encoding.GetEncoding("ASCII");
        byte[] buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        // BinaryWriter.Write(int) writes 4 bytes little-endian, so every plain integer literal
        // written here is a 4-byte field.
        bw.Write(150);

        chars = "MAIN".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(0);
        // MAIN's child size adds up its children: XYZI (12 header + 4 + 4 per voxel), SIZE (12 +
        // 12) and RGBA (12 + 1024). With nd = 10 that is 40 + 4 + 12 + 12 + 24 + 1024 = 1116.
        bw.Write(nd * 4 + 4 + 12 + 12 + 24 + 1024);

        chars = "SIZE".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(12);
        bw.Write(0);
        bw.Write(xMax);
        bw.Write(yMax);
        bw.Write(zMax);

        chars = "XYZI".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        // Content size of XYZI: the 4-byte count plus 4 bytes per voxel.
        bw.Write(nd * 4 + 4);
        bw.Write(0);
        bw.Write(nd);

        for (xi = 0; xi < xMax; xi++)
        {
            for (yi = 0; yi < yMax; yi++)
            {
                for (zi = 0; zi < zMax; zi++)
                {
                    if ((Convert.ToInt32((float)(MigData[(YSize * zi + yi) * XSize + xi] - 32) * Sens)) << 1 > 64)
                    {
                        // Each voxel is four bytes: the column mirrored as xMax - xi, the row, the
                        // depth flipped as zMax - zi so shallow samples end up highest, and the
                        // depth index zi as the palette index.
                        bw.Write((byte)(xMax - xi));
                        bw.Write((byte)yi);
                        bw.Write((byte)(zMax - zi));
                        bw.Write((byte)zi);
                    }
                }
            }
        }

        chars = "RGBA".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        // The palette holds 256 RGBA entries of 4 bytes each, 1024 bytes.
        bw.Write(1024);
        bw.Write(0);

        int maxDepth = this.GetMaxDepth();
        int maxSm = Convert.ToInt32((float)SmplZ / (float)(IntervalZ + 1));
        for (int i = 0; i < 256; i++)
        {
            // Entry i is coloured by the depth of decimated sample i relative to the maximum
            // depth, quantized to 15 steps, the same scheme GetViewB uses with a band of 0 to the
            // maximum depth.
            float tmp = (float)(Convert.ToInt32(Convert.ToInt32(GetZcm((float)i / (float)maxSm)) / (float)maxDepth * 15)) / 15;
            Color col = GetColor(tmp);

            bw.Write(col.R);
            bw.Write(col.G);
            bw.Write(col.B);
            bw.Write((byte)255);
        }

        bw.Close();
    }   // end of SaveVox()

    /// <summary>
    /// Variant of SaveVox that merges samples by whole depth units: consecutive samples whose
    /// GetZcm depth truncates to the same integer are averaged, and when the depth moves on, the
    /// finished group becomes one voxel if its mean exceeds 64. The z byte counts down from zMax
    /// once per finished group.
    /// </summary>
    public void SaveVox2(string filename, int sens)
    {
        int zi;
        int xi;
        int yi;
        int zMax = Math.Min(ZSize, 126);
        int xMax = Math.Min(XSize, 126);
        int yMax = Math.Min(YSize, 126);

        // numVoxelsを数える
        float Sens = (float)Math.Pow(1.414, sens);
        int nd = 0;
        // Counting pass; its grouping must stay identical to the writing pass so the count in the
        // headers matches the voxels written.
        for (xi = 0; xi < xMax; xi++)
        {
            for (yi = 0; yi < yMax; yi++)
            {
                int c = 0;
                int ave = 0;
                int num = 0;
                int temp;
                int depth;
                for (zi = 0; zi < zMax; zi++)
                {
                    temp = MigData[(YSize * zi + yi) * XSize + xi] - 32;
                    temp = (Convert.ToInt32(((float)temp * Sens))) << 1;
                    // Depth of sample zi as a fraction of ZSize, truncated to an int; c holds the
                    // depth of the group being summed.
                    depth = (int)GetZcm((float)zi / (float)ZSize);
                    if (c == depth)
                    {
                        ave += temp;
                        num++;
                    }
                    else if (c < depth)
                    {
                        c = depth;
                        // A group is tested only when num > 0, which also keeps the division away
                        // from zero.
                        if (num > 0 && ave / num > 64) nd++;
                        ave = 0; num = 0;
                    }
                }
            }
        }

        BinaryWriter bw = new BinaryWriter(File.Open(filename, FileMode.Create));

        char[] chars = "VOX ".ToCharArray();
        Encoding ascii = Encoding.GetEncoding("ASCII");
        byte[] buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(150);

        chars = "MAIN".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(0);
        bw.Write(nd * 4 + 4 + 12 + 12 + 24 + 1024);

        chars = "SIZE".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(12);
        bw.Write(0);
        bw.Write(xMax);
        bw.Write(yMax);
        bw.Write(zMax);

        chars = "XYZI".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(nd * 4 + 4);
        bw.Write(0);
        bw.Write(nd);

        for (xi = 0; xi < xMax; xi++)
        {
            for (yi = 0; yi < yMax; yi++)
            {
                int c = 0;
                int ave = 0;
                int num = 0;
                int temp;
                int depth;
                int zPos = zMax;
                for (zi = 0; zi < zMax; zi++)
                {
                    temp = MigData[(YSize * zi + yi) * XSize + xi] - 32;
                    temp = (Convert.ToInt32(((float)temp * Sens))) << 1;
                    depth = (int)GetZcm((float)zi / (float)ZSize);
                    if (c == depth)
                    {
                        ave += temp;
                        num++;
                    }
                    else if (c < depth)
                    {
                        c = depth;
                        if (num > 0 && ave / num > 64)
                        {
                            bw.Write((byte)(xMax - xi));
                            bw.Write((byte)yi);
                            // zPos starts at zMax and drops by one for every finished group,
                            // passing or not, so deeper groups sit lower.
                            bw.Write((byte)zPos);
                            bw.Write((byte)zi);
                        }
                        zPos--;
                        ave = 0; num = 0;
                    }
                }
            }
        }

        chars = "RGBA".ToCharArray();
        buffer = ascii.GetBytes(chars);
        bw.Write(buffer);
        bw.Write(1024);
        bw.Write(0);

        int maxDepth = this.GetMaxDepth();
        int maxSm = Convert.ToInt32((float)SmplZ / (float)(IntervalZ + 1));
        for (int i = 0; i < 256; i++)
        {
            float tmp = (float)(Convert.ToInt32(Convert.ToInt32(GetZcm((float)i / (float)maxSm)) / (float)maxDepth * 15)) / 15;
            Color col = GetColor(tmp);

            bw.Write(col.R);
            bw.Write(col.G);
            bw.Write(col.B);
            bw.Write((byte)255);
        }

        bw.Close();
    }   // end of SaveVox2()

    /// <summary>
    /// Loads one trace of a line file into mSubtractWave, converted as in ReadHS200Data but without
    /// gain or subtraction. line becomes a trace number; if the header type is not accepted a
    /// message is shown and the wave is left as it was. It also sets Type.
    /// </summary>
    public void ReadSubtractData(string fileName, double line)
    {
        byte[] fileData;

        FileStream fs = null;
        fileData = null;

        try
        {
            fs = new FileStream(fileName, FileMode.Open);
            fileData = new byte[Convert.ToInt32(fs.Length)];
            fs.Read(fileData, 0, Convert.ToInt32(fs.Length));
        }
        catch (Exception ex)
        {
            MessageBox.Show(GetMessage("Read2DFileErr") + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
            }
        }

        // The first two bytes, low byte first, form a signed 16-bit value; bytes FC FF give -4.
        // Only -4 and 0 are accepted, both as type 4.
        short dataType = (Int16)(fileData[0x01] * 256 + fileData[0x00]);

        if (dataType == -4)           // データタイプ(200)
        {
            this.Type = SetType(4);
        }
        else if (dataType == 0)                   // データタイプ(220)
        {
            this.Type = SetType(4);
        }
        else
        {
            this.Type = 0;
        }

        if (this.Type == 0)            // 既定値を初期化できなかったらメッセージを表示
        {
            MessageBox.Show(GetMessage("TypeSelectErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
            int traceNo = Convert.ToInt32(line / 2.5 - 1);
            if (traceNo < 0) traceNo = 0;

            // 4610 + 9222 = 13832, so trace traceNo starts at traceNo * 3074 + 13832, the same
            // offset ReadHS200Data uses for that trace.
            int subNo = traceNo * 3074 + 4610 + 9222;

            for (int i = 0; i < SmplZ; i++)
            {
                // Each sample is two bytes, low first, read as signed 16-bit and divided by 16
                // with truncation toward zero; mSubtractWave must already hold SmplZ entries.
                mSubtractWave[i] = (Int16)((Int16)(fileData[subNo + i * 2 + 1] * 256 + fileData[subNo + i * 2 + 0]) / 16);
            }
        }
    }   // end of ReadSubtractData()

    /// <summary>
    /// Collects the line files of the folder, reads VCount vertical and HCount horizontal lines,
    /// sizes the volume, interpolates each direction across its lines, evens out each with
    /// SurfaceProc2 and merges them into CompData. Returns 0, or -1, -2 or -3 on failure; -3 means
    /// only line-numbered files were found.
    /// </summary>
    private int Make3DData()
    {
        int i;
        int cnt, status = 0, chk = 0;
        string[] files;
        int[][] V = null, H = null;
        int[][] TV, TH;

        this.procMsg.SetMessage(GetMessage("ProcFileChk"), 1);

        // Accepted layouts: at least two lines in both directions, or any lines in one direction
        // only. Example: V 1 and H 1 is rejected with the message at the end.
        if ((this.VCount > 1 && this.HCount > 1) || (this.VCount > 0 && this.HCount == 0) || (this.VCount == 0 && this.HCount > 0))
        {
            files = Directory.GetFiles(Path.GetDirectoryName(this.FileName));

            // Files whose full path contains _V or _H followed by one or two digits are set aside;
            // only other .KHS files count as data files.
            Regex regV = new Regex("_V[0-9][0-9]?");
            Regex regH = new Regex("_H[0-9][0-9]?");
            bool hasLineFile = false;   // 測線番号付きファイルの有無
            bool hasDataFile = false;   // 対象ファイルの有無

            cnt = 0;
            for (i = 0; i < files.Length; i++)
            {
                string chkF = Path.GetExtension(files[i]);
                // The extension must be exactly four characters and equal .KHS with matching case;
                // every other file is dropped.
                if (chkF.Length != 4)
                {
                    files[i] = null;
                }
                else if (chkF.Equals(".KHS"))
                {
                    Match matchV = regV.Match(files[i]);
                    Match matchH = regH.Match(files[i]);
                    if (!matchV.Success && !matchH.Success)
                    {
                        status = 200;
                        cnt++;
                        hasDataFile = true;
                    }
                    else
                    {
                        files[i] = null;
                        hasLineFile = true;
                    }
                }
                else
                {
                    files[i] = null;
                }
            }
            // Line-numbered files without any plain data file make the read fail with -3, which
            // Read2D reports as a format error.
            if (hasLineFile && !hasDataFile)
            {
                return -3;
            }

            // Compacts the surviving names, in directory order, into newfiles.
            string[] newfiles = new string[cnt];
            int j = 0;
            for (i = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                {
                    newfiles[j] = files[i];
                    j++;
                }
            }

            // tail is the last seven characters, the three before .KHS plus the extension. When
            // they start with V or H the files are grouped by SortVHFiles and reading starts at
            // index 0; otherwise names are sorted and reading starts at the chosen file's
            // position, or 0 when it is not found.
            string tail = (FileName.Length > 7) ? FileName.Substring(FileName.Length - 7) : "";
            if (tail.StartsWith("V") || tail.StartsWith("H"))
            {
                SortVHFiles(FileName, newfiles);
                chk = 0;
            }
            else
            {
                Array.Sort(newfiles);
                for (i = 0; i < newfiles.Length; i++)
                {
                    if (newfiles[i].Equals(FileName))
                    {
                        chk = i; break;
                    }
                }
            }

            // The V files are newfiles[chk .. chk + VCount - 1] and the H files follow, so all of
            // them must exist. Example: 30 files, chk 5 and 11 + 11 lines need 27 entries, which
            // fits.
            if (this.VCount + this.HCount + chk > newfiles.Length)
            {
                MessageBox.Show(GetMessage("MeasureCountErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -2;
            }

            // The subtraction wave is set up before any line is read, because ReadHS200Data
            // subtracts it from every trace.
            if (this.mSubtractWave != null) this.mSubtractWave = null;
            this.mSubtractWave = new short[this.SmplZ];
            if (!string.IsNullOrEmpty(this.mSubtractFile))
            {
                this.ReadSubtractData(this.mSubtractFile, this.mSubtractLine);
            }

            this.procMsg.SetMessage(GetMessage("ProcFileRead"), 2);
            if (this.VCount > 0)
            {
                V = new int[this.VCount][];
                if (status == 200)
                {
                    for (i = 0; i < this.VCount; i++)
                    {
                        // A null line means ReadHS200Data already showed a message; the read ends
                        // with -1.
                        V[i] = ReadHS200Data(newfiles[chk + i]);
                        if (V[i] == null) return -1;
                    }
                }
            }

            if (this.HCount > 0)
            {
                H = new int[this.HCount][];
                if (status == 200)
                {
                    for (i = 0; i < this.HCount; i++)
                    {
                        H[i] = ReadHS200Data(newfiles[this.VCount + chk + i]);
                        if (H[i] == null) return -1;
                    }
                }
            }

            this.procMsg.SetMessage(GetMessage("Proc3D"), 5);

            // Size across a direction with several lines: line span / decimated pitch + 1.
            // Example: Pitch 5 and VCount 11 give 50 / 0.75 = 66.67, rounded to 67, so XSize 68.
            // When only one direction exists, the size along it is the longest line's trace count
            // from GetMaxLine.
            if (this.VCount > 1 && this.HCount > 1)
            {
                // 垂直方向の補間後のサンプル数
                this.XSize = Convert.ToInt32((this.Pitch * (this.VCount - 1)) / ((IntervalX + 1) * this.DX)) + 1;
                // 水平方向の補間後のサンプル数
                this.YSize = Convert.ToInt32(((this.HCount - 1) * this.Pitch) / ((IntervalX + 1) * this.DX)) + 1;
            }
            else if (this.VCount > 1 && this.HCount == 0)
            {
                // 垂直方向の補間後のサンプル数
                this.XSize = Convert.ToInt32((this.Pitch * (this.VCount - 1)) / ((IntervalX + 1) * this.DX)) + 1;
                // 水平方向の測線数
                this.YSize = this.GetMaxLine(V, this.VCount);
            }
            else if (this.HCount > 1 && this.VCount == 0)
            {
                // 垂直方向の補間後のサンプル数
                this.YSize = Convert.ToInt32((this.Pitch * (this.HCount - 1)) / ((IntervalX + 1) * this.DX)) + 1;
                // 水平方向の補間後のサンプル数
                this.XSize = this.GetMaxLine(H, this.HCount);
            }
            else if (this.VCount == 1 && this.HCount == 0)
            {
                // With a single line the crossing size spans one Pitch: 5 / 0.75 = 6.67, rounded
                // to 7, plus 1 gives 8.
                this.XSize = Convert.ToInt32(this.Pitch / ((IntervalX + 1) * this.DX)) + 1;
                this.YSize = this.GetMaxLine(V, this.VCount);
            }
            else if (this.HCount == 1 && this.VCount == 0)
            {
                this.YSize = Convert.ToInt32(this.Pitch / ((IntervalX + 1) * this.DX)) + 1;
                this.XSize = this.GetMaxLine(H, this.HCount);
            }

            TV = new int[this.VCount][];

            for (i = 0; i < this.VCount; i++)
            {
                // Each vertical line is cut or zero-padded to ZSize * YSize so every line has the
                // same length for interpolation.
                TV[i] = new int[ZSize * YSize];
                int[] temp = V[i];
                int tempA = temp.Length;
                int tempB = ZSize * YSize;
                int temp3;
                if (tempA > tempB)
                {
                    temp3 = tempB;
                }
                else
                {
                    temp3 = tempA;
                }
                Array.Copy(temp, TV[i], temp3);
            }


            TH = new int[this.HCount][];

            for (i = 0; i < this.HCount; i++)
            {
                TH[i] = new int[ZSize * XSize];
                int[] temp = H[i];
                int tempA = temp.Length;
                int tempB = ZSize * XSize;
                int temp3;
                if (tempA > tempB)
                {
                    temp3 = tempB;
                }
                else
                {
                    temp3 = tempA;
                }
                Array.Copy(temp, TH[i], temp3);
            }

            this.procMsg.SetMessage(GetMessage("Proc3D1"), 6);

            int[] valDataV = new int[XSize * YSize * ZSize];

            // DataHokan writes valDataV column by column: XSize blocks of YSize traces with ZSize
            // samples each.
            if (this.VCount > 1)
            {
                // 垂直方向の補間
                DataHokan(TV, valDataV, this.VCount, XSize, YSize, ZSize, this.Pitch);
            }
            else if (this.VCount == 1)
            {
                // A single vertical line is copied into every column; its length equals ZSize *
                // YSize here because YSize came from that same line.
                for (i = 0; i < XSize; i++)
                {
                    int temp = ZSize * YSize;
                    Array.Copy(V[0], 0, valDataV, temp * i, temp);
                }
            }

            int[] valDataH = new int[XSize * YSize * ZSize];

            if (this.HCount > 1)
            {
                // 水平方向の補間
                DataHokan(TH, valDataH, this.HCount, YSize, XSize, ZSize, this.Pitch);
            }
            else if (this.HCount == 1)
            {
                for (i = 0; i < YSize; i++)
                {
                    int temp = ZSize * XSize;
                    Array.Copy(H[0], 0, valDataH, temp * i, temp);
                }
            }

            // Clears the references to the read and trimmed lines so their memory can be reclaimed
            // before SurfaceProc2 runs.
            if (this.VCount > 0)
            {
                for (i = 0; i < this.VCount; i++)
                {
                    if (TV[i] != null)
                    {
                        TV[i] = null;
                    }
                    if (V[i] != null)
                    {
                        V[i] = null;
                    }
                }
            }

            if (this.HCount > 0)
            {
                for (i = 0; i < this.HCount; i++)
                {
                    if (TH[i] != null)
                    {
                        TH[i] = null;
                    }
                    if (H[i] != null)
                    {
                        H[i] = null;
                    }
                }
            }

            // SurfaceProc2 replaces each direction's data in place; the horizontal call passes
            // YSize as its outer size to match that array's layout. Both calls run even when a
            // direction has no lines and its array is all zeros.
            status = this.SurfaceProc2(valDataV, this.XSize, this.YSize, this.ZSize);
            if (status < 0)
            {
                MessageBox.Show(GetMessage("ProcErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }         

            status = this.SurfaceProc2(valDataH, this.YSize, this.XSize, this.ZSize);
            if (status < 0)
            {
                MessageBox.Show(GetMessage("ProcErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }

            // 合成用データ領域確保
            if (this.CompData != null)
            {
                this.CompData = null;
            }
            this.procMsg.SetMessage(GetMessage("ProcComp"), 7);
            // CompData is a new zero-filled array, so columns that neither direction covers stay 0
            // after DataComposit.
            this.CompData = new int[ZSize * YSize * XSize];
            // 3Dデータの格納
            this.DataComposit(valDataV, valDataH, this.CompData);

            return 0;
        }
        // Reached only when the line-count combination is not accepted.
        MessageBox.Show(GetMessage("MeasureCountErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return -1;
    }   // end of Make3DData()

    /// <summary>
    /// Variant of Make3DData without the _V/_H name filter, the subtraction file and SurfaceProc2;
    /// the volume is sized, interpolated and merged the same way.
    /// </summary>
    private int Make3DData_ver7()
    {
        int i;
        int cnt;
        string[] files;
        int[][] V = null, H;
        int[][] TV, TH;
        H = null;

        this.procMsg.SetMessage(GetMessage("ProcFileChk"), 1);

        int status;
        int chk = 0;
		
        if ((this.VCount > 1 && this.HCount > 1) || (this.VCount > 0 && this.HCount == 0) || (this.VCount == 0 && this.HCount > 0))
        {
            files = Directory.GetFiles(Path.GetDirectoryName(this.FileName));

            status = 0;

            cnt = 0;
            // Every four-character .KHS file counts here, line-numbered ones included.
            for (i = 0; i < files.Length; i++)
            {
                string chkF = Path.GetExtension(files[i]);
                if (chkF.Length != 4)
                {
                    files[i] = null;
                }
                else if (chkF.Equals(".KHS"))
                {
                    status = 200;
                    cnt++;
                }
                else
                {
                    files[i] = null;
                }
            }

            string[] newfiles = new string[cnt];
            int j = 0;
            for (i = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                {
                    newfiles[j] = files[i];
                    j++;
                }
            }

            string tail = (FileName.Length > 7) ? FileName.Substring(FileName.Length - 7) : "";
            if (tail.StartsWith("V") || tail.StartsWith("H"))
            {
                SortVHFiles(FileName, newfiles);
                chk = 0;
            }
            else
            {
                Array.Sort(newfiles);
                for (i = 0; i < newfiles.Length; i++)
                {
                    if (newfiles[i].Equals(FileName))
                    {
                        chk = i; break;
                    }
                }
            }
            if (this.VCount + this.HCount + chk > newfiles.Length)
            {
                MessageBox.Show(GetMessage("MeasureCountErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -2;
            }

            // Zero-filled, so ReadHS200Data subtracts nothing in this path.
            this.mSubtractWave = new short[this.SmplZ];
            this.procMsg.SetMessage(GetMessage("ProcFileRead"), 2);
            if (this.VCount > 0)
            {
                V = new int[this.VCount][];
                if (status == 200)
                {
                    for (i = 0; i < this.VCount; i++)
                    {
                        V[i] = ReadHS200Data(newfiles[chk + i]);
                        if (V[i] == null) return -1;
                    }
                }
            }

            if (this.HCount > 0)
            {
                H = new int[this.HCount][];
                if (status == 200)
                {
                    for (i = 0; i < this.HCount; i++)
                    {
                        H[i] = ReadHS200Data(newfiles[this.VCount + chk + i]);
                        if (H[i] == null) return -1;
                    }
                }
            }

            this.procMsg.SetMessage(GetMessage("Proc3D"), 5);

            if (this.VCount > 1 && this.HCount > 1)
            {
                this.XSize = Convert.ToInt32((this.Pitch * (this.VCount - 1)) / ((IntervalX + 1) * this.DX)) + 1;
                this.YSize = Convert.ToInt32(((this.HCount - 1) * this.Pitch) / ((IntervalX + 1) * this.DX)) + 1;
            }
            else if (this.VCount > 1 && this.HCount == 0)
            {
                this.XSize = Convert.ToInt32((this.Pitch * (this.VCount - 1)) / ((IntervalX + 1) * this.DX)) + 1;
                this.YSize = this.GetMaxLine(V, this.VCount);
            }
            else if (this.HCount > 1 && this.VCount == 0)
            {
                this.YSize = Convert.ToInt32((this.Pitch * (this.HCount - 1)) / ((IntervalX + 1) * this.DX)) + 1;
                this.XSize = this.GetMaxLine(H, this.HCount);
            }
            else if (this.VCount == 1 && this.HCount == 0)
            {
                this.XSize = Convert.ToInt32(this.Pitch / ((IntervalX + 1) * this.DX)) + 1;
                this.YSize = this.GetMaxLine(V, this.VCount);
            }
            else if (this.HCount == 1 && this.VCount == 0)
            {
                this.YSize = Convert.ToInt32(this.Pitch / ((IntervalX + 1) * this.DX)) + 1;
                this.XSize = this.GetMaxLine(H, this.HCount);
            }

            TV = new int[this.VCount][];

            for (i = 0; i < this.VCount; i++)
            {
                TV[i] = new int[ZSize * YSize];
                int[] temp = V[i];
                int tempA = temp.Length;
                int tempB = ZSize * YSize;
                int temp3;
                if (tempA > tempB)
                {
                    temp3 = tempB;
                }
                else
                {
                    temp3 = tempA;
                }
                Array.Copy(temp, TV[i], temp3);
            }
            

            TH = new int[this.HCount][];

            for (i = 0; i < this.HCount; i++)
            {
                TH[i] = new int[ZSize * XSize];
                int[] temp = H[i];
                int tempA = temp.Length;
                int tempB = ZSize * XSize;
                int temp3;
                if (tempA > tempB)
                {
                    temp3 = tempB;
                }
                else
                {
                    temp3 = tempA;
                }
                Array.Copy(temp, TH[i], temp3);
            }          

            this.procMsg.SetMessage(GetMessage("Proc3D1"), 6);

            int[] valDataV = new int[XSize * YSize * ZSize];

			if (this.VCount > 1)
			{
				DataHokan(TV, valDataV, this.VCount, XSize, YSize, ZSize, this.Pitch);
			}
			else if (this.VCount == 1)
			{
			    for (i=0;i < XSize;i++)
				{
                    int temp = ZSize * YSize;
                    Array.Copy(V[0], 0, valDataV, temp * i, temp);
				}
			}

			int[] valDataH = new int[XSize * YSize * ZSize];

			if (this.HCount > 1)
			{
				DataHokan(TH, valDataH, this.HCount, YSize, XSize, ZSize, this.Pitch);
			}
			else if (this.HCount == 1)
			{
			    for (i=0;i < YSize;i++)
				{
                    int temp = ZSize * XSize;
                    Array.Copy(H[0], 0, valDataH, temp * i, temp);
				}
			}

            if (this.VCount > 0)
            {
                for (i = 0; i < this.VCount; i++)
                {
                    if (TV[i] != null)
                    {
                        TV[i] = null;
                    }
                    if (V[i] != null)
                    {
                        V[i] = null;
                    }
                }
            }
            if (this.HCount > 0)
            {
                for (i = 0; i < this.HCount; i++)
                {
                    if (TH[i] != null)
                    {
                        TH[i] = null;
                    }
                    if (H[i] != null)
                    {
                        H[i] = null;
                    }
                }
            }

            if (this.CompData != null)
            {
                this.CompData = null;
            }
            this.procMsg.SetMessage(GetMessage("ProcComp"), 7);
            this.CompData = new int[ZSize * YSize * XSize];
            this.DataComposit(valDataV, valDataH, this.CompData);
            return 0;
        }
        MessageBox.Show(GetMessage("MeasureCountErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return -1;
    }   // end of Make3DData_ver7()

    /// <summary>
    /// Merges the two interpolated directions into outData column by column. A direction counts as
    /// present in a column when any of its samples there is nonzero; when both are present each
    /// sample takes the one with the larger magnitude, otherwise the present one is copied.
    /// </summary>
    private void DataComposit(int[] X, int[] Y, int[] outData)
    {
        int yy, xx, zz;
        int Yposition;
        int Xposition;
        for (yy = 0; yy < YSize; yy++)
        {
            for (xx = 0; xx < XSize; xx++)
            {
                int Xsum = 0;
                int Xstatus = 0;
                // 垂直方向データの位置（X方向は反転）
                Xposition = (YSize * (XSize - 1 - xx) + yy) * ZSize;
                for (zz = 0; zz < ZSize; zz++)
                {
                    Xsum = Math.Abs(X[Xposition + zz]) + Xsum;
                }
                if (Xsum > 0) Xstatus = 1;

                int Ysum = 0;
                int Ystatus = 0;
                // 水平方向データの位置
                Yposition = (XSize * yy + xx) * ZSize;

                for (zz = 0; zz < ZSize; zz++)
                {
                    // 欠損部判定
                    Ysum = Math.Abs(Y[Yposition + zz]) + Ysum;
                }
                if (Ysum > 0) Ystatus = 2;

                // Xstatus 1 plus Ystatus 2 is 3 only when both directions are present.
                if (Xstatus + Ystatus == 3)
                {
                    for (zz = 0; zz < ZSize; zz++)
                    {
                        // Example: V -50 and H 30 give -50; on equal magnitudes the horizontal
                        // sample wins.
                        if (Math.Abs(X[zz + Xposition]) > Math.Abs(Y[zz + Yposition]))
                        {
                            outData[(YSize * zz + yy) * XSize + xx] = X[zz + Xposition];
                        }
                        else
                        {
                            outData[(YSize * zz + yy) * XSize + xx] = Y[zz + Yposition];
                        }
                    }
                }
                else if (Ystatus == 2)
                {
                    // With horizontal data only, as when VCount is 0 and valDataV stays zero, the
                    // horizontal column is copied.
                    for (zz = 0; zz < ZSize; zz++)
                        outData[(YSize * zz + yy) * XSize + xx] = Y[zz + Yposition];
                }
                else if (Xstatus == 1)
                {
                    for (zz = 0; zz < ZSize; zz++)
                        outData[(YSize * zz + yy) * XSize + xx] = X[zz + Xposition];
                }
            }
        }
    }   // end of DataComposit();

    /// <summary>
    /// Resamples x parallel lines onto xSize evenly spaced columns. Each output column gets ySize
    /// traces of zSize samples from a weighted sum of nearby lines: copied when on a line, linear
    /// next to the first and last line, and cubic convolution over four lines elsewhere.
    /// </summary>
    private void DataHokan(int[][] data, int[] outData, int x, int xSize, int ySize, int zSize, int pitch)
    {
        int yy, yIndex2;
        for (yy = 0, yIndex2 = 0; yy < xSize; yy++, yIndex2 = yIndex2 + ySize)
        {

            // Column position in units of line spacing: (IntervalX + 1) * yy * DX / pitch.
            // Example: pitch 5 and yy 20 give 3 * 20 * 0.25 / 5 = 3.0, exactly on line index 3.
            float w = (((IntervalX + 1) * yy) * this.DX) / pitch;       // 注目点の座標[m]
            int W1 = (int)w;                        // (float)w 以下の最大の整数値
            float w2 = w - W1;        // w の小数点以下の端数

            if (w2 < 1e-06f)
            {   // ちょうど測線上の位置
                // 3点補間不要
                for (int i = 0; i < ySize; i++)
                    for (int j = 0; j < zSize; j++)
                        outData[(yIndex2 + i) * zSize + j] = data[W1][i * zSize + j];

                continue;
            }
            else if (w < 1.0f)
            {   // 0.0以上 1.0以下の領域では2点補間にして、3点補間すると上昇部を抑制する
                float[] B = new float[4];
                B[0] = (float)(1.0 - w);
                B[1] = w;

                for (int i = 0; i < ySize; i++)
                    for (int j = 0; j < zSize; j++)
                        outData[(yIndex2 + i) * zSize + j] = Convert.ToInt32((float)data[W1 + 1][i * zSize + j] * B[1] + (float)data[W1][i * zSize + j] * B[0]);

                continue;
            }
            else if (w > (float)x - 2.0f)
            {   // dataの最終列付近では2点補間にして、3点補間すると上昇部を抑制する
                float[] B = new float[4];
                B[0] = (float)(x - 1) - w;
                B[1] = w - (float)(x - 2);

                for (int i = 0; i < ySize; i++)
                    for (int j = 0; j < zSize; j++)
                        outData[(yIndex2 + i) * zSize + j] = Convert.ToInt32((float)data[x - 1][i * zSize + j] * B[1] + (float)data[x - 2][i * zSize + j] * B[0]);

                continue;
            }

            // ここから下で本番計算
            double d1 = (w2 + 1.0), d2;

            if (d1 < 1)
                d2 = 1.0 - 2.0 * d1 * d1 + d1 * d1 * d1;
            else if (d1 < 2)
                d2 = 4.0 - 8.0 * d1 + 5.0 * d1 * d1 - d1 * d1 * d1;
            else
                d2 = 0.0;

            double B1 = d2;

            if (w2 < 1)
                d2 = 1.0 - 2.0 * w2 * w2 + w2 * w2 * w2;
            else if (w2 < 2)
                d2 = 4.0 - 8.0 * w2 + 5.0 * w2 * w2 - w2 * w2 * w2;
            else
                d2 = 0.0;

            double B2 = d2;

            d1 = 1.0 - w2;

            if (d1 < 1)
                d2 = 1.0 - 2.0 * d1 * d1 + d1 * d1 * d1;
            else if (d1 < 2)
                d2 = 4.0 - 8.0 * d1 + 5.0 * d1 * d1 - d1 * d1 * d1;
            else
                d2 = 0.0;

            double B3 = d2;

            d1 = 2.0 - w2;

            if (d1 < 1)
                d2 = 1.0 - 2.0 * d1 * d1 + d1 * d1 * d1;
            else if (d1 < 2)
                d2 = 4.0 - 8.0 * d1 + 5.0 * d1 * d1 - d1 * d1 * d1;
            else
                d2 = 0.0;

            double B4 = d2;

            float[] B5 = new float[4];
            B5[0] = (float)B1;
            B5[1] = (float)B2;
            B5[2] = (float)B3;
            B5[3] = (float)B4;
            for (int i = 0; i < ySize; i++)
                for (int j = 0, yIndex3 = W1 - 1; j < zSize; j++)
                {
                    float out1 = 0.0F;
                    for (int k = 0; k < 4; k++)
                    {
                        out1 = (float)data[yIndex3 + k][i * zSize + j] * B5[k] + out1;
                    }
                    outData[(yIndex2 + i) * zSize + j] = Convert.ToInt32(out1);
                }
        }
    }   // end of DataHokan()

    /// <summary>
    /// Longest line measured in decimated traces: array length divided by ZSize.
    /// </summary>
    private int GetMaxLine(int[][] Data, int Count)
    {
        int max = 0;
        for (int i = 0; i < Count; i++)
        {
            int tmp = Data[i].Length / ZSize;
            if (tmp > max) max = tmp;
        }
        return max;
    }   // end of GetMaxLine

    /// <summary>
    /// For each depth sample k, estimates a robust mean across all lines and subtracts it from that
    /// sample of every trace. Ten rounds narrow an acceptance window: samples outside it add 0 to
    /// the sum but still count in the divisor, and the window becomes the mean plus or minus 0.9 of
    /// the largest in-window deviation.
    /// </summary>
    private void AverageProc(int[][] V, int[][] H, int VCount, int HCount)
    {
        int i, j, k, l, ave;

        const int hyoka = 10;
        int min = 0;
        // Only type 4 gets the starting window -2048..2047; otherwise both limits stay 0 and no
        // sample falls inside the first window.
        int max = 0;
        // -2048~2047以外を異常値とする
        if (this.Type == 4)
        {
            min = -2048;
            max = 2047;
        }

        // min and max are not reset per depth, so each depth starts from the window the previous
        // depth ended with.
        ave = 0;
        for (k = 0; k < ZSize; k++)
        {

            int check = hyoka;
            while (check-- > 0)
            {
                int sum = 0, no = 0, val = 0;
                int max2 = 0;
                ave = 0;
                if (VCount > 0)
                {
                    for (i = 0; i < VCount; i++)
                    {
                        int[] temp = V[i];
                        int tempA = temp.Length / ZSize;
                        if (tempA > 0)
                        {
                            no += tempA;
                            for (l = k, j = 0; j < tempA; j++)
                            {
                                int c = temp[l];
                                if (c > min && c < max) val = c;
                                else if (c <= min) val = 0;
                                else if (c >= max) val = 0;
                                sum += val;
                                l += ZSize;
                            }
                        }
                    }
                }

                if (HCount > 0)
                {
                    for (i = 0; i < HCount; i++)
                    {
                        int[] temp = H[i];
                        int tempA = temp.Length / ZSize;
                        if (tempA > 0)
                        {
                            no += tempA;
                            for (l = k, j = 0; j < tempA; j++)
                            {
                                int c = temp[l];
                                if (c > min && c < max) val = c;
                                else if (c <= min) val = 0;
                                else if (c >= max) val = 0;
                                sum += val;
                                l += ZSize;
                            }
                        }
                    }
                }

                // Integer mean over every sample of this depth, including those counted as 0 for
                // lying outside the window.
                if (no > 0) ave = sum / no;

                if (VCount > 0)
                {
                    for (i = 0; i < VCount; i++)
                    {
                        int tempA = V[i].Length / ZSize;
                        for (j = 0; j < tempA; j++)
                        {
                            int tempB = V[i][(ZSize * j) + k];
                            if (tempB > min && tempB < max && Math.Abs(tempB - ave) > max2)
                            {
                                max2 = Math.Abs(V[i][(ZSize * j) + k] - ave);
                            }
                        }
                    }
                }

                if (HCount > 0)
                {
                    for (i = 0; i < HCount; i++)
                    {
                        int tempA = H[i].Length / ZSize;
                        for (j = 0; j < tempA; j++)
                        {
                            int tempB = H[i][(ZSize * j) + k];
                            if (tempB > min && tempB < max && Math.Abs(tempB - ave) > max2)
                            {
                                max2 = Math.Abs(H[i][(ZSize * j) + k] - ave);
                            }
                        }
                    }
                }

                // Example: mean 10 and largest deviation 100 give tempC 90 and the next window
                // -80..100, both ends exclusive.
                int tempC = Convert.ToInt32((float)max2 * 0.9);
                min = ave - tempC;
                max = tempC + ave;
            }

            if (VCount > 0)
            {
                for (i = 0; i < VCount; i++)
                {
                    int tempA = V[i].Length / ZSize;
                    // Subtracts the final mean of this depth from every line, in place.
                    for (j = 0; j < tempA; j++) V[i][k + (ZSize * j)] -= ave;
                }
            }

            if (HCount > 0)
            {
                for (i = 0; i < HCount; i++)
                {
                    int tempA = H[i].Length / ZSize;
                    for (j = 0; j < tempA; j++) H[i][k + (ZSize * j)] -= ave;
                }
            }
        }
    }   // end of AverageProc

    /// <summary>
    /// Reads a line file in the older formats: a packed binary file or hex text, chosen by the
    /// name, with a fixed signature near the start. Traces after the first SFCount become
    /// differences from the first trace multiplied by STC_A, then are decimated as in
    /// ReadHS200Data.
    /// </summary>
    private int[] ReadHSData(string fileName)
    {
        byte[] fileData;

        FileStream fs = null;
        fileData = null;

        try
        {
            fs = new FileStream(fileName, FileMode.Open);
            fileData = new byte[Convert.ToInt32(fs.Length)];
            fs.Read(fileData, 0, Convert.ToInt32(fs.Length));
        }
        catch (Exception ex)
        {
            MessageBox.Show(GetMessage("Read2DFileErr") + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }

        int JJfile;
        int format;
        int i, j;

        {   // ヘッダーだけを読み取り(まずタイプを判定)
            // The twelfth character from the end of the name decides the format: B selects the
            // packed binary layout, anything else the hex text layout.
            if (fileName.Substring(fileName.Length - 12, 1).Equals("B"))        // Bファイルがどうか調べる
            {
                format = 0;
            }
            else
            {
                format = 1;
            }

            // ファイルフォーマットチェック
            for (int k = 2; k - 2 < 20; k++)
            {
                // Looks for a fixed seven-character signature starting at any of the first 20 byte
                // positions.
                if (fileData[k - 2] == 'N' && fileData[k - 1] == 'J' && fileData[k] == 'J' &&
                    fileData[k + 1] == '-' && fileData[k + 2] == '1' && fileData[k + 3] == '0' && fileData[k + 4] == '5')
                {
                    // Type stays 3 only if it already was 3; any other value, 4 included, becomes
                    // 0 and the read fails below. Without the signature Type is also 0.
                    JJfile = (this.Type == 3) ? 3 : 0;
                    this.Type = JJfile;
                    break;
                }
                this.Type = 0;
            }

            if (this.Type == 0)        // 既定値を初期化できなかったらメッセージを表示
            {
                MessageBox.Show(GetMessage("TypeSelectErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        int Mk = SmplZ;
        int[]
            fs_data = changeFormat(fileData, format);

        // Number of traces kept: all decoded traces minus the SFCount leading ones.
        int sam_zp = fs_data.Length / Mk - SFCount;

        int[] sam = new int[Mk * sam_zp];

        for (j = 0; j < sam_zp; j++)
        {
            Mk = SmplZ;
            int sam_index = Mk * j;
            int sam_index2 = (SFCount + j) * Mk;

            for (i = 0; i < SmplZ; i++)
            {
                // Sample i of kept trace j becomes STC_A[i] times its difference from sample i of
                // the first decoded trace.
                sam[sam_index + i] = Convert.ToInt32(STC_A[i] * (fs_data[sam_index2 + i] - fs_data[i]));
            }
        }

        // Decimation into ZSize samples per output trace, identical to ReadHS200Data.
        int max_i = sam_zp / (IntervalX + 1);
        int[] BUFF = new int[ZSize * max_i];

        int data_zp = (IntervalZ + 1);
        int max_j = (SmplZ / data_zp) * data_zp;

        int ii = 0, jj = 0, ix = 0;
        for (ix = 0; ix < (IntervalX + 1) * max_i; ix += (IntervalX + 1))
        {
            for (int jx = 0; jx < max_j; jx += (IntervalZ + 1))
            {
                for (int x = 0; x < (IntervalX + 1); x++)
                {
                    for (int y = 0; y < (IntervalZ + 1); y++)
                    {
                        int index = (SmplZ * (ix + x) + y) + jx;
                        int index2 = ii + (ZSize * jj);
                        BUFF[index2] = sam[index] + BUFF[index2];
                    }
                }
                int ij = ii + (ZSize * jj);
                BUFF[ij] = BUFF[ij] / ((IntervalZ + 1) * (IntervalX + 1));
                ii++;
            }
            ii = 0;
            jj++;
        }

        return BUFF;
    }   // end of ReadHSData

    /// <summary>
    /// Reads one line file: checks the header type, reads up to 6000 traces of SmplZ samples,
    /// subtracts mSubtractWave, applies STC_A and averages IntervalX + 1 traces by IntervalZ + 1
    /// samples into each output sample. Returns ZSize samples per output trace, trace-major, or
    /// null after a message on failure.
    /// </summary>
    private int[] ReadHS200Data(string fileName)
    {
        byte[] fileData;

        FileStream fs = null;
        fileData = null;

        try
        {
            fs = new FileStream(fileName, FileMode.Open);
            fileData = new byte[Convert.ToInt32(fs.Length)];
            fs.Read(fileData, 0, Convert.ToInt32(fs.Length));
        }
        catch (Exception ex)
        {
            MessageBox.Show(GetMessage("Read2DFileErr") + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
            }
        }

        // Same header type test as ReadSubtractData; a match sets Type through SetType(4).
        short dataType = (Int16)(fileData[0x01] * 256 + fileData[0x00]);

        if (dataType == -4)           // データタイプ(200)
        {
            this.Type = SetType(4);
        }
        else if (dataType == 0)                   // データタイプ(220)
        {
            this.Type = SetType(4);
        }
        else
        {
            this.Type = 0;
        }

        if (this.Type == 0)            // 既定値を初期化できなかったらメッセージを表示
        {
            MessageBox.Show(GetMessage("TypeSelectErr"), "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
        }

        // Trace count from the two bytes at 0x68, low byte first, capped at 6000.
        int traceNum = fileData[0x69] * 256 + fileData[0x68];
        if (6000 < traceNum)
        {
            traceNum = 6000;
        }

        int[] waveData = new int[SmplZ * traceNum];

        int i;
        for (int j = 0; j < traceNum; j++)
        {
            int index = SmplZ * j;
            // Trace j starts at j * 3074 + 13832 bytes; its samples are consecutive 16-bit values.
            int pos = j * 3074 + 13832;
            for (i = 0; i < SmplZ; i++)
            {
                // Signed 16-bit sample divided by 16 with truncation toward zero: 256 gives 16,
                // -17 gives -1. The subtraction wave is removed before the gain is applied.
                short d = (Int16)((Int16)(fileData[pos + i * 2 + 1] * 256 + fileData[pos + i * 2]) / 16);
                waveData[index + i] = Convert.ToInt32((double)(d - mSubtractWave[i]) * STC_A[i]);
            }
        }

        // Only whole groups of IntervalX + 1 traces are used: 100 traces give 33 output traces and
        // the last trace is dropped.
        int max_i = traceNum / (IntervalX + 1);
        int[] BUFF = new int[ZSize * max_i];


        int data_zp = (IntervalZ + 1);
        // max_j = 768 / 3 * 3 = 768, so jx takes 256 steps, one per output sample, which is why
        // ZSize must equal SmplZ / (IntervalZ + 1).
        int max_j = (SmplZ / data_zp) * data_zp;

        int ii = 0, jj = 0, ix = 0;
        for (ix = 0; ix < (IntervalX + 1) * max_i; ix += (IntervalX + 1))
        {
            for (int jx = 0; jx < max_j; jx += (IntervalZ + 1))
            {
                for (int x = 0; x < (IntervalX + 1); x++)
                {
                    for (int y = 0; y < (IntervalZ + 1); y++)
                    {
                        int index = (SmplZ * (ix + x) + y) + jx;
                        int index2 = ii + (ZSize * jj);
                        BUFF[index2] = waveData[index] + BUFF[index2];
                    }
                }
                int ij = ii + (ZSize * jj);
                // Integer mean of the block, truncated toward zero: a sum of 100 over 9 values
                // gives 11.
                BUFF[ij] = BUFF[ij] / ((IntervalZ + 1) * (IntervalX + 1));
                ii++;
            }
            ii = 0;
            jj++;
        }

        return BUFF;
    }   // end of ReadHS200Data

    /// <summary>
    /// Decodes older file contents into SmplZ ints per trace. type 0 unpacks three bytes into two
    /// 12-bit values; type 1 parses hex text, three hex digits per value. Data starts a fixed
    /// distance after the first E, N, D sequence, and ZERO is subtracted from every value. Decoding
    /// runs only when Type is not 1; otherwise the buffer stays zero.
    /// </summary>
    private int[] changeFormat(byte[] tmp, int type)
    {
        int i, j;
        int[] buffer;
        int j3;
        int Header_size = 0;
        int header_fsize;
        int fc, fbo;

        if (type == 0)
        {
            for (i = 0, fbo = tmp.Length - 3; i < fbo; i++)      // ファイルタイプ
            {
                // tmp[(i + 2) - 1] is tmp[i + 1], so this finds the first E N D; data starts 8
                // bytes after the E.
                if (tmp[i] == 'E' && tmp[(i + 2) - 1] == 'N' && tmp[i + 2] == 'D')
                {
                    Header_size = i + 8;
                    break;
                }
            }
            fc = FSmplZ;
            fbo = (tmp.Length - Header_size) / fc;

            buffer = new int[SmplZ * fbo];

            if (Type != 1)
            {
                for (i = 0; i < fbo; i++)
                {
                    j3 = fc * i + Header_size;
                    int k2 = SmplZ * i;
                    if (1 < fc)
                    {
                        for (int m = k2, n = j3 + 3; n - 3 < (fc - 1 + j3); m++, n += 3)
                        {
                            int ss1 = 0, ss2 = 0;

                            ss2 = tmp[n - 2];
                            ss1 = tmp[n];

                            // Two 12-bit values from three bytes. Example: bytes AB, CD, EF at n -
                            // 2, n - 1, n give 0xACD (CD under the high nibble A) and 0xBEF (low
                            // nibble B above EF).
                            buffer[m] = (((tmp[n - 1] | ((ss2 & 0xF0) << 4)) - ZERO));     // & 0x0FFF

                            m++;
                            fc = FSmplZ;
                            buffer[m] = (((((ss2 & 0x0F) << 8) | ss1) - ZERO));          // & 0x0FFF
                        }
                    }
                }
            }
        }
        else
        {
            for (i = 0, fbo = tmp.Length - 3; i < fbo; i++)
            {
                if (tmp[i] == 'E' && tmp[i + 2 - 1] == 'N' && tmp[i + 2] == 'D')
                {
                    // In hex text the data starts 5 bytes after the E of the END sequence.
                    Header_size = i + 5;
                    break;
                }
            }
            fc = FSmplZ;
            int fc4 = fc * 4;
            fbo = (tmp.Length - Header_size) / fc4;

            buffer = new int[SmplZ * fbo];

            if (Type != 1)
            {
                for (i = 0; i < fbo; i++)
                {
                    header_fsize = fc * i * 4 + Header_size;
                    j = SmplZ * i;
                    if (4 < fc4)
                    {
                        for (int l = j, m = header_fsize + 12; m - 12 < (fc4 - 4 + header_fsize);
                             l++, m += 3 * 4)
                        {
                            int b2, TMP3;

                            b2 = hextoint(tmp[m - 7]) << 8;
                            TMP3 = hextoint(tmp[m + 1]) + hextoint(tmp[m]) * 16;
                            // Operator precedence makes this (hex(m-4) * 16 + hex(m-3)) |
                            // (hex(m-8) << 8): three hex digits give one 12-bit value; the second
                            // value is built the same way from m-7, m and m+1.
                            buffer[l] = (((hextoint(tmp[m - 4]) * 16 + hextoint(tmp[m - 3]) | hextoint(tmp[m - 8]) << 8)) - ZERO);
                            l++;
                            buffer[l] = ((b2 | TMP3) - ZERO);
                            fc = FSmplZ;
                            fc4 = fc * 4;
                        }
                    }
                }
            }

        }
        return buffer;
    }   // end of changeFormat()

    /// <summary>
    /// Hex digit to value: c - '0' of 0..9 gives 0..9, 17..22 covers A to F and 49..54 covers a to
    /// f; any other byte gives -1.
    /// </summary>
    private int hextoint(byte c)
    {
        switch (c - '0')
        {
            case 0: return 0;
            case 1: return 1;
            case 2: return 2;
            case 3: return 3;
            case 4: return 4;
            case 5: return 5;
            case 6: return 6;
            case 7: return 7;
            case 8: return 8;
            case 9: return 9;
            case 17: return 10;
            case 18: return 11;
            case 19: return 12;
            case 20: return 13;
            case 21: return 14;
            case 22: return 15;
            case 49: return 10;
            case 50: return 11;
            case 51: return 12;
            case 52: return 13;
            case 53: return 14;
            case 54: return 15;
        }
        return (-1);
    }   // end of hextoint()

    /// <summary>
    /// Loads the constants and the STC and depth tables for a data type. Returns type when it is
    /// already current, without reloading, so a table built under another Mode is kept. Only 4 is
    /// supported; any other type, or a table that fails to load, returns 0.
    /// </summary>
    private int SetType(int type)
    {
        if (this.Type == type) return type;

        if (type == 4)          // 3D-SE 200
        {
            this.minEr = 2.0F;
            this.maxEr = 20.0F;
            this.SmplZ = 768;
            this.FSmplZ = 769;
            this.SFCount = 2;
            this.DX = 0.25F;
            this.DZ = 1.5625e-2F;
            this.IntervalX = 2;
            this.IntervalZ = 2;
            this.Span = 38;
            this.ZeroShift = 17;
            this.ZSize = 256;
            this.FilterLow = 35;
            this.FilterHigh = 4;
            this.FilterWidth = 20;
            this.ZERO = 0;
        }
        else
        {
            return 0;
        }

        if (this.STC_A != null)
        {
            this.STC_A = null;
        }

        this.STC_A = SetStcTable(type);

        if (this.STC_A == null)
        {
            return 0;
        }

        if (this.DepthTable != null)
        {
            this.DepthTable = null;
        }

        this.DepthTable = SetDepthTable(type);

        return ((this.DepthTable != null) ? type : 0);
    }   // end of SetType()

    /// <summary>
    /// Builds the per-sample gain table for type 4. With Mode 0 it reads SmplZ doubles from
    /// STCTable\200.dat beside the executable; any error shows a message and returns null, which
    /// makes SetType fail.
    /// </summary>
    private float[] SetStcTable(int type)
    {
        string resourceFile = "";
        float[] buf = null;

        resourceFile = Application.ExecutablePath;
        // Keeps the folder of the executable, up to the last separator, and appends the table
        // folder.
        resourceFile = resourceFile.Substring(0, resourceFile.LastIndexOf(Path.DirectorySeparatorChar)) + "\\STCTable\\";

        if (type != 4) return null;

        resourceFile += "200.dat";

        int size = SmplZ;
        buf = new float[size];

        BinaryReader br = null;
        if (this.Mode == 0)
        {
            try
            {
                br = new BinaryReader(File.Open(resourceFile, FileMode.Open));

                for (int i = 0; i < size; i++)
                {
                    buf[i] = Convert.ToSingle(br.ReadDouble());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetMessage("STCFileReadErr") + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                buf = null;
                return null;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                    br.Dispose();
                }
            }
        }
        else
        {
            // Other modes build the table in code: a quarter sine rising from 0 over the first 25
            // samples, then a cosine falling from 1 to about 0 until SmplZ / 4 = 192, and 0 after
            // that.
            int i;
            for (i = 0; i < 25; i++)
            {
                buf[i] = (float)Math.Sin((float)i / 25 * (Math.PI / 2));
            }

            int size2 = size / 4;
            float rangeCnt = size2 - 25;
            for (i = 25; i < size2; i++)
            {
                int j = i - 25 + (size2 - 25);
                // Example: at i 25, j is 167 and the value is cos(pi / 2) + 1 = 1; at i 191, j is
                // 333 and the value is cos(333 / 167 * pi / 2) + 1, about 0.00004.
                buf[i] = (float)Math.Cos((float)(j * (Math.PI / 2) / rangeCnt)) + 1;
            }
            for (i = (size / 4); i < size; i++)
            {
                buf[i] = 0;
            }
        }

        return buf;
    }   // end of SetStcTable();

    /// <summary>
    /// Reads every file in DepthTable\200\ beside the executable, sorted by name, as one row of
    /// SmplZ signed 16-bit values. An IOException shows a message and returns null, which makes
    /// SetType fail.
    /// </summary>
    private int[,] SetDepthTable(int type)
    {
        string[] depthFiles;
        int[,] buf;
        string dir = "";
        BinaryReader br = null;

        buf = null;

        dir = System.Windows.Forms.Application.ExecutablePath;
        dir = dir.Substring(0, dir.LastIndexOf(Path.DirectorySeparatorChar)) + "\\DepthTable\\";

        if (type != 4) return null;

        dir += "200\\";

        // 1測線サンプル数
        int size = SmplZ;

        try
        {
            // サンプル時間_波速テーブルのファイル一覧を取得
            depthFiles = System.IO.Directory.GetFiles(dir);
        }
        catch (IOException ex)
        {
            MessageBox.Show(GetMessage("DepthTableReadErr") + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return buf;
        }

        // Sorting by name makes row i the i-th name, and GetZcm takes row (Er - minEr) * 10, so
        // the file order fixes which Er each row serves.
        Array.Sort(depthFiles);
        buf = new int[depthFiles.Length, size];

        for (int i = 0; i < depthFiles.Length; i++)
        {
            try
            {
                // サンプル時間_波速テーブルを読み込む
                br = new BinaryReader(File.Open(depthFiles[i], FileMode.Open));

                for (int j = 0; j < size; j++)
                {
                    buf[i, j] = br.ReadInt16();
                }
            }
            catch (IOException ex)
            {
                MessageBox.Show(GetMessage("DepthTableReadErr") + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (buf != null) buf = null;
                break;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                    br.Dispose();
                    br = null;
                }
            }
        }

        return buf;
    }   // end of SetDepthTable

    /// <summary>
    /// Loads the message table from Jp.dat for a ja-JP culture or En.dat otherwise, beside the
    /// executable. Each line is split at its first comma into ID and text. Returns -1 after a
    /// message on an IOException, else 0.
    /// </summary>
    private int ReadMessageFile()    // メッセージファイルの読込み
    {
        string filename;
        int MaxR = 100;
        StreamReader sr = null;
        string strBuff;    

        // メッセージファイルを開く
        filename = Application.ExecutablePath;
        filename = filename.Substring(0, filename.LastIndexOf(Path.DirectorySeparatorChar));
        if ( Thread.CurrentThread.CurrentCulture.Name.CompareTo("ja-JP") == 0 )
        {
            filename += "\\Jp.dat";
        }
        else
        {
            filename += "\\En.dat";
        }

        msgTable = new string[2, MaxR];

        int i;

        // ファイルの読み込み
        int nRet = 0;
        try
        {
            sr = new StreamReader(filename);
            // Exactly 100 entries are filled; past the end of the file the placeholder *,* pads
            // the table, and lines beyond 100 are ignored.
            for (i = 0; i < MaxR; i++)
            {
                if (sr.EndOfStream)
                {
                    strBuff = "*" + "," + "*";
                }
                else
                {
                    strBuff = sr.ReadLine();
                }

                msgTable[0, i] = strBuff.Substring(0, strBuff.IndexOf(","));
                msgTable[1, i] = strBuff.Substring(strBuff.IndexOf(",") + 1);
            }
        }
        catch (IOException ex)
        {
            MessageBox.Show("SystemFile Read Error" + "\r\n" + ex.Message, "3D_MAKER200 Win", MessageBoxButtons.OK, MessageBoxIcon.Error);
            nRet = -1;
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }

        return nRet;
    }   // end of ReadMessageFile()

    /// <summary>
    /// Picks Er by trial migrations. Samples above 10% of the maximum or below 10% of the minimum
    /// are flagged, FData.StartErChk2 returns a count for each trial Er, and the Er with the
    /// largest count wins. A coarse pass tries 11, 9, 7 and 5, a fine pass the winner plus and
    /// minus 1 and 0.5. Any zero count returns 0.
    /// </summary>
    private float ChkEr(float* fftr, float* ffti, int[] input, float MX, float MT)
    {
        float[] temp = new float[4];

        temp[0] = 11;
        temp[1] = 9;
        temp[2] = 7;
        temp[3] = 5;

        int z, pick = 0, pick2 = 0;
        int max = 0, min = 0;
        FData FFT;
        byte[] flag;
        int[] num = new int[4];

        int size = ZSize * YSize * XSize;
        flag = new byte[size];

        max = 0;
        min = 0;

        for (int i = 0; i < size; i++)
        {
            int value = input[i];
            if (max < value)
            {
                max = value;
            }
            if (min > value)
            {
                min = value;
            }
        }

        // Example: maximum 500 and minimum -300 give limits 50 and -30; flag 1 marks samples above
        // 50, flag 2 samples below -30.
        max = (int)((float)max * 0.1);
        min = (int)((float)min * 0.1);

        for (int i = 0; i < size; i++)
        {
            flag[i] = 0;
            if (input[i] > max) flag[i] = 1;
            if (input[i] < min) flag[i] = 2;
        }

        for (z = 0; z < 4; z++)
        {
            FFT = new FData(XSize, YSize, ZSize, (ZeroShift / (IntervalZ + 1)));
            num[z] = FFT.StartErChk2(fftr, ffti, input, temp[z], MX, MT, flag);
            if (FFT != null) FFT.Dispose();
        }
        // Strict comparison keeps the first of equal counts, so ties go to the larger trial Er in
        // the coarse order.
        for (int xi = pick = 0; xi < 4; xi++)
        {
            int bf = num[xi];
            if (bf == 0)
            {
                return 0.0F;
            }
            else if (pick < bf)
            {
                pick = bf;
                pick2 = xi;
            }
        }
        int c = pick;
        float Er = temp[pick2];

        // Fine trials around the coarse winner; with winner 9 these are 10, 9.5, 8.5 and 8.
        temp[0] = Er + 1.0F;
        temp[1] = Er + 0.5F;
        temp[2] = Er - 0.5F;
        temp[3] = Er - 1.0F;

        for (z = 0; z < 4; z++)
        {
            FFT = new FData(XSize, YSize, ZSize, (ZeroShift / (IntervalZ + 1)));
            num[z] = FFT.StartErChk2(fftr, ffti, input, temp[z], MX, MT, flag);
            if (FFT != null) FFT.Dispose();
        }

        pick2 = 0;
        for (z = pick = 0; z < 4; z++)
        {
            int bf = num[z];
            if (bf == 0)
            {
                return 0;
            }
            else if (pick < bf)
            {
                pick = bf;
                pick2 = z;
            }
        }
        // The fine result replaces the coarse one only if its count is strictly higher. Example:
        // coarse best 55 at 9 and fine counts 50, 60, 58, 45 give 9.5.
        if (pick > c)
        {
            Er = temp[pick2];
        }

        return Er;
    }   // end of ChkEr

    /// <summary>
    /// Copies the central 80% of columns and rows between 10% and 80% of the depth, then zeros
    /// values lying strictly between two thresholds taken from a sorted copy: 40% of the way into
    /// the negative values, and the value 40% of the positive count from the top.
    /// </summary>
    private int[] ChkInputData(int[] input, int X, int Y, int Z)
    {
        int data;
        int[] tmpdata, sorttmp;

        tmpdata = new int[input.Length];
        sorttmp = new int[input.Length];

        int max, min, YY, XX, i, j, ar, x2, y2;
        float z2;

        x2 = Convert.ToInt32(X * 0.8);
        y2 = Convert.ToInt32(Y * 0.8);
        int a, b;
        z2 = Z;
        a = Convert.ToInt32(z2 * 0.1);
        b = Convert.ToInt32(z2 * 0.8);
        for (i = a; i < b; i++)
        {
            for (YY = (Y - y2) / 2; YY < Y - ((Y - y2) / 2); YY++)
            {
                for (XX = (X - x2) / 2; XX < X - ((X - x2) / 2); XX++)
                {
                    data = (i * Y + YY) * X + XX;
                    tmpdata[data] = input[data];
                    sorttmp[data] = input[data];
                }
            }
        }

        max = min = 0;
        for (i = 0; i < tmpdata.Length; i++)
        {
            ar = tmpdata[i];
            if (ar > max)
                max = ar;
            if (ar < min)
                min = ar;
        }

        quicksort(sorttmp, 0, sorttmp.Length - 1);

        i = 0;
        for (int count = sorttmp.Length; i < count; i++)
        {
            if (sorttmp[i] >= 0) break;
        }
        // Example: with 1000 negative values, min is the sorted value at index 400.
        min = sorttmp[(int)System.Math.Floor((i * 0.4))];

        j = 0;
        for (i = sorttmp.Length - 1; 0 <= i; i--)
        {
            if (sorttmp[i] <= 0) break;
            j++;
        }
        max = sorttmp[sorttmp.Length - (int)System.Math.Floor((j * 0.4))];

        for (i = 0; i < tmpdata.Length; i++)
        {
            int temp = tmpdata[i];
            if (temp < max && temp > min)
                tmpdata[i] = 0;
        }

        return tmpdata;
    }   // end of ChkInputData()

    /// <summary>
    /// Copies the central 80% of columns and rows over the top 80% of depth samples, zeros
    /// elsewhere, then clears values strictly between 10% of the minimum and 10% of the maximum,
    /// leaving only strong samples for ChkEr.
    /// </summary>
    private int[] ChkInputData2(int[] input, int X, int Y, int Z)
    {
        int[] tmpdata = new int[input.Length];

        int max, min, YY, XX, i, ar, x2, y2;

        // Example: X 68 gives x2 = round(54.4) = 54 and a margin of 7, so columns 7..60; Z 256
        // gives b = round(204.8) = 205 depth samples.
        x2 = Convert.ToInt32((X) * 0.8);
        y2 = Convert.ToInt32((Y) * 0.8);
        int a, b;
        float z2 = Z;
        a = Convert.ToInt32(z2 * 0.0);
        b = Convert.ToInt32(z2 * 0.8);
        for (i = a; i < b; i++)
        {
            for (YY = (Y - y2) / 2; YY < Y - ((Y - y2) / 2); YY++)
            {
                for (XX = (X - x2) / 2; XX < X - ((X - x2) / 2); XX++)
                {
                    int index = (i * Y + YY) * X + XX;

                    tmpdata[index] = input[index];

                }
            }
        }

        max = min = 0;

        // データの最大、最小値を求める
        if (0 < tmpdata.Length)
        {
            for (int index = 0; index < tmpdata.Length; index++)
            {
                ar = tmpdata[index];
                if (ar > max)
                    max = ar;
                if (ar < min)
                    min = ar;
            }
        }

        // Example: maximum 400 and minimum -250 clear everything between -25 and 40, both
        // exclusive.
        max = Convert.ToInt32(max * 0.1);
        min = Convert.ToInt32(min * 0.1);

        for (i = 0; i < tmpdata.Length; i++)
        {
            int d = tmpdata[i];
            if (d < max && d > min)
                tmpdata[i] = 0;
        }

        return tmpdata;
    }   // end of ChkInputData2()

    /// <summary>
    /// Evens out one direction's interpolated data. It transposes buf into depth-slice order, runs
    /// Filter and AGC twice, migrates a transformed copy, takes the median of each migrated depth
    /// slice, and writes the filtered data minus that median back into buf in its own layout.
    /// Returns -1 when automatic Er selection fails, else 0.
    /// </summary>
    private int SurfaceProc2(int[] buf, int x, int y, int z)
    {
        FData F;
        int k;
        int jsz = x * y;
        int zsz = y * z;

        int[] buf2 = new int[buf.Length];
        // 場所をずらしてフーリエ変換
        for (int zi = 0; zi < z; zi++)
        {
            for (int yi = 0; yi < y; yi++)
            {
                for (int xi = 0; xi < x; xi++)
                {
                    // buf is column-major with depth innermost; buf2 gets the depth-slice layout
                    // that FData works on.
                    buf2[zi * jsz + yi * x + xi] = buf[zi + yi * z + xi * zsz];
                }
            }
        }

        // 一回のフーリエ変換で十分な度合いの平均値化
        F = new FData(x, y, z, (ZeroShift / (IntervalZ + 1)));

        // Two rounds of Filter and AGC on buf2 in place.
        for (k = 0; k < 2; k++)
        {
            F.Filter(buf2, FilterLow, FilterHigh, FilterWidth);
            F.AGC(buf2, SmplZ / (IntervalZ + 1), Span, this.Type, ZERO);
            Application.DoEvents();
        }
        Application.DoEvents();

        // Temporary native buffers for this call only, freed on both exits below.
        float* fztmp, zftmp;

        // フーリエ変換データ格納場所の確保
        zftmp = (float*)Module1.calloc((uint)F.GetFDataSize(), sizeof(float));
        fztmp = (float*)Module1.calloc((uint)F.GetFDataSize(), sizeof(float));
        // フーリエ変換
        F.MakeFData(buf2, zftmp, fztmp);

        float Mx = (float)((IntervalX + 1) * DX * 1e-2);
        float Mt = (float)((IntervalZ + 1) * DZ * 1e-9);

        // マイグレーション格納場所をクリア
        int[] migData = new int[buf2.Length];

        float er;
        // Manual mode clamps a local copy of Er; this.Er is not changed here.
        if (this.ErMode == 0)       // Er係数決定の自動、手動
        {
            er = this.Er;
            if (this.Er < this.minEr)
            {
                er = this.minEr;
            }
            else if (this.Er > this.maxEr)
            {
                er = this.maxEr;
            }

            // マイグレーション
            F.Migration(zftmp, fztmp, migData, er, Mx, Mt);
        }
        else
        {
            int[] dataCheck = ChkInputData2(buf2, x, y, z);
            er = this.ChkEr(zftmp, fztmp, dataCheck, Mx, Mt);
            // A zero from ChkEr releases the transform object and both buffers before failing.
            if (er == 0)
            {
                if (F != null) F.Dispose();
                Module1.free((void*)zftmp);
                Module1.free((void*)fztmp);
                return -1;
            }
            // マイグレーション
            F.Migration(zftmp, fztmp, migData, er, Mx, Mt);
        }

        if (F != null) F.Dispose();
        if (zftmp != null) Module1.free((void*)zftmp);
        if (fztmp != null) Module1.free((void*)fztmp);

        // 中間値
        int[] dataTemp = new int[jsz];
        // Median per depth slice of the migrated data, found by sorting a copy of the slice.
        int[] tempFile1 = new int[z];
        int dataCount;
        for (dataCount = 0; dataCount < z; dataCount++)
        {
            int xg = dataCount * jsz;
            for (int yg = 0; yg < jsz; yg += x)
            {
                for (int v = 0; v < x; v++)
                {
                    dataTemp[yg + v] = migData[xg + yg + v];
                }
            }
            quicksort(dataTemp, 0, jsz - 1);
            // For an even count the upper middle is used: 4624 samples give index 2312; for 5
            // samples the index is 2.
            if ((jsz % 2) == 0)
            {
                tempFile1[dataCount] = dataTemp[(int)System.Math.Floor((double)(jsz / 2))];
            }
            else
            {
                tempFile1[dataCount] = dataTemp[(int)System.Math.Floor((double)((jsz - 1) / 2))];
            }
        }
        dataTemp = null;
        // データ状態を３次元データ状態に戻す
        for (dataCount = 0; dataCount < z; dataCount++)
        {
            int tempD = tempFile1[dataCount];
            for (int yi = 0; yi < y; yi++)
            {
                for (int xi = 0; xi < x; xi++)
                {
                    // The median of the migrated slice is subtracted from the filtered, unmigrated
                    // samples of the same depth.
                    buf[dataCount + yi * z + xi * zsz] = buf2[dataCount * jsz + yi * x + xi] - tempD;
                }
            }
        }

        return 0;
    }   // end of SurfaceProc2()

    /// <summary>
    /// In-place quicksort of a[first..last] with the middle element's value as pivot; both index
    /// runs stop at values equal to the pivot, and each side is then sorted recursively.
    /// </summary>
    private void quicksort(int[] a, int first, int last)
    {
        int i, j, mid, tmp;
        mid = a[(first + last) >> 1];
        i = first;
        j = last;

        while (true)
        {
            while (a[i] < mid)
                i++;
            while (mid < a[j])
                j--;

            if (i >= j)
                break;

            tmp = a[i];
            a[i] = a[j];
            a[j] = tmp;
            i++; j--;
        }

        if (first < i - 1) quicksort(a, first, i - 1);
        if (j + 1 < last) quicksort(a, j + 1, last);

    }   // end of quicksort()

    /// <summary>
    /// Averages each interior column of every depth slice with its four neighbours in x and y.
    /// Reading from the copy velm keeps earlier results from feeding later ones; border columns and
    /// rows keep their values. Integer division truncates: 10, 20, 30, 40 and 50 give 30.
    /// </summary>
    private void MigDataAvg()
    {
        int YS, XS, ZS;
        int[] velm;

        velm = new int[ZSize * YSize * XSize];
        Array.Copy(this.MigData, velm, ZSize * YSize * XSize);
        YS = YSize;
        XS = XSize;
        ZS = ZSize;
        int xyProd = XS * YS;
        for (int xi = 1; xi < XS - 1; xi++)
        {
            for (int yi = 1; yi < YS - 1; yi++)
            {
                for (int zi = 0; zi < ZS; zi++)
                {
                    int index = zi * xyProd + XS * yi + xi;
                    MigData[index] =
                        (velm[index - XS] +
                        velm[index + XS] +
                        velm[index - 1] +
                        velm[index + 1] +
                        velm[index]) / 5;
                }
            }
        }
    }   // end of MigDataAvg()

    /// <summary>
    /// Rearranges files in place: names whose last seven characters start with V come first in
    /// descending order, then those starting with H in ascending order; other names are dropped and
    /// the trailing slots become null.
    /// </summary>
    private void SortVHFiles(string FileName, string[] files)
    {
        string[] vFiles = new string[files.Length];
        string[] hFiles = new string[files.Length];
        int vCount = 0, hCount = 0;
        int i;

        // 垂直、水平の測線ファイルに振り分け
        for (i = 0; i < files.Length; i++)
        {
            string tail = files[i].Substring(files[i].Length - 7);
            if (tail.StartsWith("V"))
            {
                vFiles[vCount] = files[i];
                vCount++;
            }
            if (tail.StartsWith("H"))
            {
                hFiles[hCount] = files[i];
                hCount++;
            }
        }

        Array.Sort(vFiles);
        Array.Sort(hFiles);
        // Array.Sort puts null slots first; reversing the V list makes it descending and moves its
        // nulls to the end, and the copy loops skip nulls anyway.
        Array.Reverse(vFiles);

        for (i = 0; i < files.Length; i++)
        {
            files[i] = null;
        }

        // 垂直測線、水平測線の順に並べる
        int n = 0;
        for (i = 0; i < vFiles.Length; i++)
        {
            if (vFiles[i] != null && vFiles[i].Length > 0)
            {
                files[n] = vFiles[i];
                n++;
            }
        }
        for (i = 0; i < hFiles.Length; i++)
        {
            if (hFiles[i] != null && hFiles[i].Length > 0)
            {
                files[n] = hFiles[i];
                n++;
            }
        }
    }   // end of SortVHFiles()

    /// <summary>
    /// Converts text depth tables to the binary form SetDepthTable reads: the user picks one file,
    /// and every file in the folder derived from it is read as 512 text numbers, negatives set to
    /// 0, and written as signed 16-bit values.
    /// </summary>
    public void MakeDepthTable()
    {
        string[] depthFiles;
        OpenFileDialog ofDlg = new OpenFileDialog();

        ofDlg.DefaultExt = "";
        ofDlg.Filter = "";

        if (ofDlg.ShowDialog() == DialogResult.Cancel) return;

        // The folder is the chosen path with its last 21 characters removed.
        string dir = ofDlg.FileName.Substring(0, ofDlg.FileName.Length - 21);

        depthFiles = System.IO.Directory.GetFiles(dir);

        int i;
        for (i = 0; i < depthFiles.Length; i++)
        {
            string fileName = depthFiles[i].Substring(0, depthFiles[i].Length - 21);
            // The output keeps the same prefix and takes the seven characters ending just before
            // the last three; for a name with a three-letter extension these are the last six
            // characters before it plus the dot, so appending dat swaps the extension.
            fileName = fileName + depthFiles[i].Substring(depthFiles[i].Length - 10, 7);
            fileName = fileName + "dat";
            StreamReader sr = new StreamReader(depthFiles[i]);
            short[] ibuf = new short[512];

            int j;
            int DST_Z = 512;
            float tempF;
            for (j = 0; j < DST_Z; j++)
            {
                tempF = Convert.ToSingle(sr.ReadLine());
                if (tempF < 0) tempF = 0;
                // Convert.ToInt16 rounds to the nearest value, half to even, and throws for values
                // above 32767.
                ibuf[j] = Convert.ToInt16(tempF);
            }
            sr.Close();

            if (sr != null) sr.Dispose();

            BinaryWriter bw = new BinaryWriter(File.Open(fileName, FileMode.Create));
            for (j = 0; j < DST_Z; j++)
            {
                bw.Write(ibuf[j]);
            }
            bw.Close();
            if (bw != null) bw.Dispose();
        }
    }   // end of MakeDepthTable()

    /// <summary>
    /// Writes len values from native memory, one per line.
    /// </summary>
    public void WriteCSVFile(string s, float* tmp, int len)
    {
        StreamWriter sw = new StreamWriter(s);

        for (int i = 0; i < len; i++)
        {
            sw.WriteLine(*(tmp + i));
        }
        sw.Close();
    }   // end of WriteCSVFile

    /// <summary>
    /// Integer counterpart of the pointer overload above, one value per line.
    /// </summary>
    public void WriteCSVFile(string s, int* tmp, int len)
    {
        StreamWriter sw = new StreamWriter(s);

        for (int i = 0; i < len; i++)
        {
            sw.WriteLine(*(tmp + i));
        }
        sw.Close();
    }   // end of WriteCSVFile

    /// <summary>
    /// Writes every element of tmp, one per line.
    /// </summary>
    public void WriteCSVFile(string s, int[] tmp)
    {
        StreamWriter sw = new StreamWriter(s);

        for (int i = 0; i < tmp.Length; i++)
        {
            int temp = tmp[i];
            sw.WriteLine(temp.ToString());
        }
        sw.Close();
    }   // end of WriteCSVFile

    /// <summary>
    /// Turns a text gain curve into a binary table: reads len lines of numbers, then keeps every
    /// second value of 1024, or 512 values as they are, or otherwise 143 values divided by 10. For
    /// the last two it replaces the leading values above 1 with a ramp, and writes the result to a
    /// file the user picks.
    /// </summary>
    public void DevelopReadSTC(int len)
    {
        float[] temp2, temp;
        int i, pos;
        float d;
        temp = new float[len];

        OpenFileDialog ofDlg = new OpenFileDialog();
        ofDlg.DefaultExt = "";
        ofDlg.Filter = "";

        if (ofDlg.ShowDialog() == DialogResult.Cancel) return;

        StreamReader sr = new StreamReader(File.Open(ofDlg.FileName, FileMode.Open));

        i = 0;
        if (i < len)
        {
            do
            {
                temp[i] = Convert.ToSingle(sr.ReadLine());
                i++;
            } while (i < len);
        }

        sr.Close();

        if (len == 1024)
        {
            temp2 = new float[512];
            for (i = 0; i < temp2.Length; i++)
            {
                temp2[i] = temp[i * 2];
            }
        }
        else if (len == 512)
        {
            temp2 = new float[512];
            for (i = 0; i < temp2.Length; i++)
            {
                temp2[i] = temp[i];
            }

            // pos becomes the index of the first value at or below 1, or the length when there is
            // none.
            pos = 0;
            if (pos < temp2.Length)
            {
                d = temp2[pos];
                while (d > 1)
                {
                    pos++;
                    if (pos >= temp2.Length) break;
                    d = temp2[pos];
                }
            }

            d = (float)(0.5 / (float)pos);
            for (i = 0; i < pos; i++)
            {
                // The leading pos values become a ramp from 0.5 toward 1: with pos 10 they are
                // 0.5, 0.55 and so on up to 0.95.
                temp2[i] = (float)(i * d + 0.5);
            }

        }
        else
        {
            temp2 = new float[143];
            for (i = 0; i < temp2.Length; i++)
            {
                // Example: 25 becomes 2.5.
                temp2[i] = temp[i] / 10;
            }

            pos = 0;
            if (0 < temp2.Length)
            {
                d = temp2[pos];
                while (d > 1)
                {
                    pos++;
                    if (pos >= temp2.Length) break;
                    d = temp2[pos];
                }
            }

            d = 0.5F / pos;
            for (i = 0; i < pos; i++)
            {
                temp2[i] = i * d + 0.5F;
            }

        }

        SaveFileDialog sfDlg = new SaveFileDialog();

        if (sfDlg.ShowDialog() == DialogResult.Cancel) return;

        BinaryWriter bw = new BinaryWriter(File.Open(sfDlg.FileName, FileMode.Create));

        int n = 0;
        if (0 < temp2.Length)
        {
            do
            {
                // BinaryWriter.Write(float) stores 4 bytes per value.
                bw.Write(temp2[n]);
                n++;
            } while (n < temp2.Length);
        }

        bw.Close();
    }   // end of DevelopReadSTC()

    /// <summary>
    /// Reads len doubles, the format SetStcTable reads, from a file the user picks into a local
    /// array.
    /// </summary>
    public void DevelopReadSTC2(int len)
    {
        int i;
        OpenFileDialog ofDlg = new OpenFileDialog();
        BinaryReader br;
        float[] tempR;
        tempR = new float[len];

        ofDlg.DefaultExt = "";
        ofDlg.Filter = "";

        if (ofDlg.ShowDialog() == DialogResult.Cancel) return;

        br = new BinaryReader(File.Open(ofDlg.FileName, FileMode.Open));


        i = 0;
        if (i < len)
        {
            do
            {
                tempR[i] = Convert.ToSingle(br.ReadDouble());
                i++;
            } while (i < len);
        }

        br.Close();
    }   // end of DevelopReadSTC2()

}   // end of class Data3D
