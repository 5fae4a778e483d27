/*
 * Each test writes modules.txt with the simulated modules, starts the agent through Start, drives
 * the static ScanKernel calls and asserts on what they read back. A module line gives a COM port
 * or 0 for a slot, then a slot or address, a name and eight attribute bytes, as the attribute
 * asserts show. The fields below are output buffers that the tests reuse.
 */
using System.IO;
using System.Linq;
using Xunit;
using static ScanKernel.I8K_87K;
using static ScanKernel.I7K;
using static ScanKernel.Modbus;
using static ScanKernel.UserShare;

namespace ScanKernel.Tests
{
    // One class, so that the tests run one after another on the stand-in's state.
    public class ScanKernelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these buffers start zeroed in every test.
        /// </summary>
        sbyte[] cName = new sbyte[80];
        byte[] iAtri = new byte[8];
        byte[] iBits = new byte[32];
        float[] fValues = new float[32];

        // Writes the simulated modules and starts the agent with COM2 open.
        static void Start(string modules)
        {
            // The file is written before StartAgent so the listed modules exist when it starts; an
            // empty string lists none.
            File.WriteAllText("modules.txt", modules);
            int[,] ComPara = new int[3, 6];
            // Only the first row is filled, so COM2 is the only port opened.
            ComPara[0, 0] = 2;
            System.StartAgent(0, ComPara);
        }

        string Name()
        {
            return new string(cName.TakeWhile(c => c != 0).Select(c => (char)c).ToArray());
        }

        [Fact]
        public void AgentStops()
        {
            Start("");
            Assert.Equal(0, System.StopAgent());
            // Once the agent is stopped, a shared-table call returns 1.
            Assert.Equal(1, UserSetCoil(1, 1));
        }

        [Fact]
        public void SlotModulesHaveNamesAndAttributes()
        {
            Start("0 0 I-8055W 1 2 3 4 5 6 7 8\n0 3 I-87024W 8 7 6 5 4 3 2 1");
            GetAtriOf8KModule(0, iAtri);
            GetNameOf87KModule(3, cName);
            // Slot 0's attribute list "1 2 3 ..." puts 2 at index 1, and it is checked against
            // slot 3's name to show that the calls do not disturb each other.
            Assert.Equal((2, "I-87024W"), (iAtri[1], Name()));
            GetAtriOf87KModule(3, iAtri);
            GetNameOf8KModule(0, cName);
            Assert.Equal((7, "I-8055W"), (iAtri[1], Name()));
            // No module is listed in slot 1, so the call returns 2.
            Assert.Equal(2, GetNameOf8KModule(1, cName));
        }

        [Fact]
        public void SlotDigitalOutputsReadBackAndCountRisingEdges()
        {
            Start("0 1 I-8055W 0 0 0 0 0 0 0 0");
            iBits[4] = 1;
            SetMultiDO(1, iBits);
            // Channel 4 rises from 0 to 1 in SetMultiDO, falls here, rises again on the next call
            // and then stays at 1, giving a count of 2.
            SetDO(1, 4, 0);
            SetDO(1, 4, 1);
            SetDO(1, 4, 1);
            SetDO(1, 9, 1);
            GetMultiDIO(1, iBits, 0);
            GetDIO(1, 4, out byte iBit, 0);
            Get87KCountVal(1, 4, out short iCount);
            Assert.Equal((1, 1, 2), (iBits[9], iBit, iCount));
            // Channel 32 is past the 32 entries of the bit buffer, and the call returns 2.
            Assert.Equal(2, SetDO(1, 32, 1));
        }

        [Fact]
        public void SlotAnalogOutputsReadBack()
        {
            Start("0 2 I-87024W 0 0 0 0 0 0 0 0");
            fValues[1] = 0.25f;
            SetMultiAO(2, fValues);
            SetAO(2, 3, -2.5f);
            GetMultiAIO(2, fValues, 0);
            GetAIO(2, 1, out float fValue, 0);
            Assert.Equal((-2.5f, 0.25f), (fValues[3], fValue));
        }

        [Fact]
        public void I7KModuleAnswersOnlyOnAnOpenComPort()
        {
            Start("2 1 I-7060D 0 0 0 0 0 0 0 9\n3 1 I-7017 0 0 0 0 0 0 0 0");
            GetNameOf7KModule(2, 1, cName);
            GetAtriOf7KModule(2, 1, iAtri);
            // The last attribute field of the COM2 line, 9, lands at index 7.
            Assert.Equal(("I-7060D", 9), (Name(), iAtri[7]));
            iBits[4] = 1;
            fValues[1] = 0.25f;
            Set7KMultiDO(2, 1, iBits);
            Set7KMultiAO(2, 1, fValues);
            Set7KDO(2, 1, 9, 1);
            Set7KAO(2, 1, 3, -2.5f);
            Get7KMultiDIO(2, 1, iBits, 0);
            Get7KMultiAIO(2, 1, fValues, 0);
            Get7KDIO(2, 1, 4, out byte iBit, 0);
            Get7KAIO(2, 1, 1, out float fValue, 0);
            // Set7KMultiDO leaves channel 9 at 0, and Set7KDO then raises it once, giving a count
            // of 1.
            Get7KCountVal(2, 1, 9, out short iCount);
            Assert.Equal((1, 1, 1, -2.5f, 0.25f), (iBits[9], iBit, iCount, fValues[3], fValue));
            // The module on COM3 stays unreachable because ComPara opened only COM2.
            Assert.Equal(2, GetNameOf7KModule(3, 1, cName));
        }

        [Fact]
        public void ModbusTablesKeepCoilsAndRegisters()
        {
            Start("");
            MBSetToCoil(300, 1, 0);
            // Address 65535 and a negative value test the ends of the register table.
            MBSetToReg(65535, -1234, 0);
            MBGetFromCoil(300, out byte iCoil, 0);
            MBGetFromReg(65535, out short iReg, 0);
            Assert.Equal((1, -1234), (iCoil, iReg));
        }

        [Fact]
        public void UserShareTablesStandApartFromModbus()
        {
            Start("");
            MBSetToReg(7, 3, 0);
            UserSetCoil(7, 1);
            UserSetReg(7, 9);
            UserGetCoil(7, out byte iCoil);
            UserGetReg(7, out short iReg);
            MBGetFromReg(7, out short iModbusReg, 0);
            // Address 7 is written in both tables, but the Modbus register keeps 3 while the user
            // register holds 9.
            Assert.Equal((1, 9, 3), (iCoil, iReg, iModbusReg));
        }
    }
}
