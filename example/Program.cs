/*
 * Starts the scan agent with one COM port open and prints the names of modules found in slots 0 to
 * 7 and at address 1 on COM2. It then writes one slot digital output, one slot analog output and
 * one Modbus register, reads each back, prints them and stops the agent. Name turns each returned
 * byte buffer into text.
 */
using System;
using System.Linq;
using ScanKernel;

class Program
{
    static void Main()
    {
        // ComPara's first row opens COM2, where stubs/modules.txt has an I-7060D at address 1.
        int[,] ComPara = new int[3, 6];
        ComPara[0, 0] = 2;
        ScanKernel.System.StartAgent(0, ComPara);
        sbyte[] cName = new sbyte[80];
        for (byte iSlot = 0; iSlot < 8; iSlot++)
        {
            // Only slots whose call returns zero are printed; other slots are skipped silently.
            if (I8K_87K.GetNameOf8KModule(iSlot, cName) == 0)
            {
                Console.WriteLine("Slot " + iSlot + ": " + Name(cName));
            }
        }
        I7K.GetNameOf7KModule(2, 1, cName);
        Console.WriteLine("COM2, address 1: " + Name(cName));
        I8K_87K.SetDO(0, 3, 1);
        I8K_87K.GetDIO(0, 3, out byte iRecv, 0);
        I8K_87K.SetAO(1, 0, 2.5f);
        I8K_87K.GetAIO(1, 0, out float fRecv, 0);
        Modbus.MBSetToReg(100, 1234, 0);
        Modbus.MBGetFromReg(100, out short iStatus, 0);
        Console.WriteLine("Slot 0 DO 3 = 1: " + iRecv + "; slot 1 AO 0 = 2.5: " + fRecv + "; Modbus register 100 = 1234: " + iStatus);
        ScanKernel.System.StopAgent();
    }

    static string Name(sbyte[] cName)
    {
        // Reads up to the first zero byte, so leftovers from a longer earlier name in the reused
        // buffer are ignored.
        return new string(cName.TakeWhile(c => c != 0).Select(c => (char)c).ToArray());
    }
}
