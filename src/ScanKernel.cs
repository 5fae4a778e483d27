using System.Runtime.InteropServices;

namespace ScanKernel
{
    /// <summary>
    /// Groups the native calls that start and stop the agent; both are static P/Invoke
    /// declarations, so no instance is needed. Inside namespace ScanKernel, a bare System.X name
    /// resolves to this class before the framework namespace, so code here must write
    /// global::System to reach framework types.
    /// </summary>
    public class System
    {
        int[,] ComPara = new int[3, 6];

        /// <summary>
        /// StartAgent receives the int[,] as a pointer to one contiguous row-major block, 18 ints
        /// for a 3 by 6 array, so element [1,0] sits at flat index 6. No length is passed, so the
        /// array's shape must match what the native side reads.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "StartAgent")]
        public static extern byte StartAgent(byte iMode, int[,] ComPara);
        [DllImport("ScanKernel.dll", EntryPoint = "StopAgent")]
        public static extern byte StopAgent();
    }

    /// <summary>
    /// Addresses modules by slot number alone. The 8K and 87K variants of name and attribute lookup
    /// share one signature and differ only in the native entry point they call.
    /// </summary>
    public class I8K_87K
    {
        sbyte[] cName = new sbyte[80];
        byte[] iAtri = new byte[8];
        byte[] iRecv = new byte[32];
        float[] fRecv = new float[32];
        byte[] iSend = new byte[32];
        float[] fSend = new float[32];

        /// <summary>
        /// The native function fills cName in place, and sbyte[] is blittable, so it is pinned
        /// rather than copied. No length argument is passed, so the caller must supply an array
        /// large enough for whatever the native side writes.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetNameOf8KModule")]
        public static extern byte GetNameOf8KModule(byte iSlot, sbyte[] cName);
        [DllImport("ScanKernel.dll", EntryPoint = "GetNameOf87KModule")]
        public static extern byte GetNameOf87KModule(byte iSlot, sbyte[] cName);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAtriOf8KModule")]
        public static extern byte GetAtriOf8KModule(byte iSlot, byte[] iAtri);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAtriOf87KModule")]
        public static extern byte GetAtriOf87KModule(byte iSlot, byte[] iAtri);
        /// <summary>
        /// Single-channel reads return the value through the out parameter. The returned byte is a
        /// separate result from the native call.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetDIO")]
        public static extern byte GetDIO(byte iSlot, byte iChannel, out byte iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAIO")]
        public static extern byte GetAIO(byte iSlot, byte iChannel, out float fRecv, byte iAttribute);
        /// <summary>
        /// Multi-channel reads write straight into the caller's array. No count is passed, so the
        /// array must hold at least as many elements as the native side writes.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "GetMultiDIO")]
        public static extern byte GetMultiDIO(byte iSlot, byte[] iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "GetMultiAIO")]
        public static extern byte GetMultiAIO(byte iSlot, float[] fRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "SetDO")]
        public static extern byte SetDO(byte iSlot, byte iChannel, byte iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetAO")]
        public static extern byte SetAO(byte iSlot, byte iChannel, float fSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetMultiDO")]
        public static extern byte SetMultiDO(byte iSlot, byte[] iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "SetMultiAO")]
        public static extern byte SetMultiAO(byte iSlot, float[] fSend);
        /// <summary>
        /// The count arrives as a signed 16-bit short, so a raw count above 32767 appears negative.
        /// Cast to ushort to read it unsigned; for example, 40000 shows up as -25536.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "Get87KCountVal")]
        public static extern byte Get87KCountVal(byte iSlot, byte iChannel, out short iRecv);
    }


    /// <summary>
    /// Mirrors the slot-based calls but addresses a module by a COM port and slave pair. Every
    /// method takes those two bytes ahead of any channel or buffer.
    /// </summary>
    public class I7K
    {
        [DllImport("ScanKernel.dll", EntryPoint = "GetNameOf7KModule")]
        public static extern byte GetNameOf7KModule(byte iCOM, byte iSlave, sbyte[] cName);
        [DllImport("ScanKernel.dll", EntryPoint = "GetAtriOf7KModule")]
        public static extern byte GetAtriOf7KModule(byte iCOM, byte iSlave, byte[] iAtri);
        [DllImport("ScanKernel.dll", EntryPoint = "Get7KDIO")]
        public static extern byte Get7KDIO(byte iCOM, byte iSlave, byte iChannel, out byte iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "Get7KAIO")]
        public static extern byte Get7KAIO(byte iCOM, byte iSlave, byte iChannel, out float fRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "Get7KMultiDIO")]
        public static extern byte Get7KMultiDIO(byte iCOM, byte iSlave, byte[] iRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "Get7KMultiAIO")]
        public static extern byte Get7KMultiAIO(byte iCOM, byte iSlave, float[] fRecv, byte iAttribute);
        [DllImport("ScanKernel.dll", EntryPoint = "Set7KDO")]
        public static extern byte Set7KDO(byte iCOM, byte iSlave, byte iChannel, byte iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "Set7KAO")]
        public static extern byte Set7KAO(byte iCOM, byte iSlave, byte iChannel, float fSend);
        [DllImport("ScanKernel.dll", EntryPoint = "Set7KMultiDO")]
        public static extern byte Set7KMultiDO(byte iCOM, byte iSlave, byte[] iSend);
        [DllImport("ScanKernel.dll", EntryPoint = "Set7KMultiAO")]
        public static extern byte Set7KMultiAO(byte iCOM, byte iSlave, float[] fSend);
        [DllImport("ScanKernel.dll", EntryPoint = "Get7KCountVal")]
        public static extern byte Get7KCountVal(byte iCOM, byte iSlave, byte iChannel, out short iRecv);

        sbyte[] cName = new sbyte[80];
        byte[] iAtri = new byte[8];
        byte[] iRecv = new byte[32];
        float[] fRecv = new float[32];
        byte[] iSend = new byte[32];
        float[] fSend = new float[32];
    }

    /// <summary>
    /// Modbus coil and register access is keyed by a ushort address, which limits addresses to 0
    /// through 65535.
    /// </summary>
    public class Modbus
    {
        [DllImport("ScanKernel.dll", EntryPoint = "MBSetToCoil")]
        public static extern byte MBSetToCoil(ushort iMBAddress, byte iStatus, byte iAttr);
        [DllImport("ScanKernel.dll", EntryPoint = "MBGetFromCoil")]
        public static extern byte MBGetFromCoil(ushort iMBAddress, out byte iStatus, byte iAttr);
        /// <summary>
        /// Register values are signed 16-bit, so a value of 40000 must be passed as (short)40000,
        /// which is -25536. MBGetFromReg hands back the same bit pattern through its out parameter.
        /// </summary>
        [DllImport("ScanKernel.dll", EntryPoint = "MBSetToReg")]
        public static extern byte MBSetToReg(ushort iMBAddress, short iStatus, byte iAttr);
        [DllImport("ScanKernel.dll", EntryPoint = "MBGetFromReg")]
        public static extern byte MBGetFromReg(ushort iMBAddress, out short iStatus, byte iAttr);
    }

    /// <summary>
    /// Uses the same coil and register shape as Modbus, but is keyed by a user address and takes no
    /// attribute byte.
    /// </summary>
    public class UserShare
    {
        [DllImport("ScanKernel.dll", EntryPoint = "UserSetCoil")]
        public static extern byte UserSetCoil(ushort iUserAddress, byte iStatus);
        [DllImport("ScanKernel.dll", EntryPoint = "UserGetCoil")]
        public static extern byte UserGetCoil(ushort iUserAddress, out byte iStatus);
        [DllImport("ScanKernel.dll", EntryPoint = "UserSetReg")]
        public static extern byte UserSetReg(ushort iUserAddress, short iStatus);
        [DllImport("ScanKernel.dll", EntryPoint = "UserGetReg")]
        public static extern byte UserGetReg(ushort iUserAddress, out short iStatus);
    }

}
