using System;

internal partial class HKey
{
    public HKey()
    {
    }

    /// <summary>
    /// Finds the attached keys and returns LockStarKey(): 0 when one holds the licence, else -1.
    /// </summary>
    public Int32 KeyCheck()
    {
        Module1.PidCounter = SKAPI.FindKeys() - 1;
        return LockStarKey();
    }

    /// <summary>
    /// 1 when key i holds this program's licence on the first kind of key, else 0.
    /// </summary>
    public Int32 LockStarKey1(Int32 i)
    {
        return SKAPI.CheckKey(i, 1);
    }

    /// <summary>
    /// 1 when key i holds this program's licence on the second kind of key, else 0.
    /// </summary>
    public Int32 LockStarKey2(Int32 i)
    {
        return SKAPI.CheckKey(i, 2);
    }

    /// <summary>
    /// Returns 0 as soon as any index from 0 to PidCounter inclusive gets 1 back, else -1;
    /// SKAPIClose runs on every exit path.
    /// </summary>
    public Int32 LockStarKey()
    {
        Int32 i = 0;
        //===================== START LOOP
        if ((0 <= Module1.PidCounter))
        {
            do
            {
                if ((LockStarKey1(i) == 1))
                {
                    Module1.SKAPIClose();
                    return 0;
                }
                if ((LockStarKey2(i) == 1))
                {
                    Module1.SKAPIClose();
                    return 0;
                }
                i += 1;
            } while (i <= Module1.PidCounter);
        }
        //---------- END LOOP
        Module1.SKAPIClose();
        return -1;
	}
}
