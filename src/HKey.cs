using System;

internal partial class HKey
{
    public HKey()
    {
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
