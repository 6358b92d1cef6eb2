/*
 * Runs one position move from start to end. CheckApi has to unlock the API before an Edc can be
 * opened. The position handler is attached before the move starts. The thread then polls
 * ThreadPollHdlr until that handler sets the flag, and only then reads the current data.
 */
using System;
using System.Threading;
using Alvotro.DoPE;
using static Alvotro.DoPE.DoPE;

// Unlocks the API, opens EDC 1, moves the position control to 1.5 and prints what it reports.
class Program
{
    static int Main()
    {
        ERR err = CheckApi("1.00");
        if (err != ERR.NOERROR)
        {
            Console.WriteLine("CheckApi failed: {0}", err);
            return 1;
        }

        using (Edc edc = new Edc(OpenBy.DeviceId, 1))
        {
            bool reached = false;
            edc.Eh.OnPosMsgHdlr += (ref OnPosMsg msg, object parameter) =>
            {
                Console.WriteLine("Position reached: {0:F3} (destination {1:F3}, Tan {2})", msg.Position, msg.Destination, msg.usTAN);
                reached = true;
                return 0;
            };

            short tan = 0;
            // The drive must be on first: on a drive that is still off, Pos only raises a
            // DRIVE_OFF runtime error and nothing moves.
            edc.Move.On();
            err = edc.Move.Pos(CTRL.POS, 10.0, 1.5, ref tan);
            if (err != ERR.NOERROR)
            {
                Console.WriteLine("Pos failed: {0}", err);
                return 1;
            }
            while (!reached)
            {
                edc.Eh.ThreadPollHdlr();
                Thread.Sleep(10);
            }

            Data data = new Data();
            edc.Data.CurrentData(ref data);
            Console.WriteLine("Current data: time {0:F3} s, position {1:F3}, load {2:F3}, extension {3:F3}, state 0x{4:X4}",
                data.Time, data.Sensor[0], data.Sensor[1], data.Sensor[2], data.CtrlState1);
        }
        return 0;
    }
}
