/*
 * Holds one job's integer time fields, standby flag, matrix ID and float distance, with no
 * validation of its own.
 */
namespace TeldeRix.Network
{
    public struct TJob
    {
       public int ServiceTime;
       public int WindowStartTime;
       public int WindowStopTime;
       public bool StandBy;
       public int MatrixID;
       public int Wait;
       public int BreakBefore;
       public int BreakAfter;
       public int StartTime;
       public int DriveTimeToNext;
       public float DriveDistToNext;
    }
}
