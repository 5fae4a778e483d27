/* Stand-in for ScanKernel.dll, an ICP DAS PAC's driver: simulates the modules of modules.txt. */
#include <stdio.h>
#include <string.h>

typedef unsigned char byte;
typedef unsigned short ushort;

typedef struct
{
    int com, address;
    char name[80];
    byte atri[8], dio[32];
    float aio[32];
    short count[32];
} Module;

static Module modules[256];
static int moduleCount, running, comPara[3][6];
static byte mbCoil[65536], userCoil[65536];
static short mbReg[65536], userReg[65536];

static Module *Find(byte iCOM, byte iSlave, byte iChannel)
{
    int open = !iCOM || iCOM == comPara[0][0] || iCOM == comPara[1][0] || iCOM == comPara[2][0];
    for (Module *m = modules; m < modules + moduleCount; m++)
    {
        if (m->com == iCOM && m->address == iSlave && open && iChannel < 32)
        {
            return m;
        }
    }
    return 0;
}

static void SetDigital(Module *m, int iChannel, byte iSend)
{
    m->count[iChannel] += !m->dio[iChannel] && iSend;
    m->dio[iChannel] = iSend;
}

byte StartAgent(byte iMode, int ComPara[3][6])
{
    FILE *file = fopen("modules.txt", "r");
    Module *m = modules;
    memset(modules, 0, sizeof modules);
    memcpy(comPara, ComPara, sizeof comPara);
    moduleCount = 0;
    while (file && moduleCount < 256 && fscanf(file, "%d %d %79s %hhu %hhu %hhu %hhu %hhu %hhu %hhu %hhu", &m->com,
        &m->address, m->name, &m->atri[0], &m->atri[1], &m->atri[2], &m->atri[3], &m->atri[4], &m->atri[5],
        &m->atri[6], &m->atri[7]) == 11)
    {
        m = &modules[++moduleCount];
    }
    if (file)
    {
        fclose(file);
    }
    running = 1;
    return 0;
}

/* Calls return 1 while the agent is stopped, 2 without the module or channel, else 0. */
#define RUNNING(statement) if (!running) return 1; statement; return 0
#define MODULE(iChannel, statement) Module *m = Find(iCOM, iSlave, iChannel); if (running && !m) return 2; RUNNING(statement)

byte StopAgent(void)
{
    RUNNING(running = 0);
}

/* Defines an I-7K call and its I-8K/I-87K twin: the same call on com 0, the PAC's slots. */
#define CALLS(Name7K, Name8K, iChannel, statement, ...) \
    byte Name7K(byte iCOM, byte iSlave, __VA_ARGS__) \
    { \
        MODULE(iChannel, statement); \
    } \
    byte Name8K(byte iSlot, __VA_ARGS__) \
    { \
        byte iCOM = 0, iSlave = iSlot; \
        MODULE(iChannel, statement); \
    }

CALLS(GetNameOf7KModule, GetNameOf8KModule, 0, strcpy(cName, m->name), char *cName)
CALLS(GetAtriOf7KModule, GetAtriOf8KModule, 0, memcpy(iAtri, m->atri, 8), byte *iAtri)
CALLS(Get7KDIO, GetDIO, iChannel, *iRecv = m->dio[iChannel], byte iChannel, byte *iRecv, byte iAttribute)
CALLS(Get7KAIO, GetAIO, iChannel, *fRecv = m->aio[iChannel], byte iChannel, float *fRecv, byte iAttribute)
CALLS(Get7KMultiDIO, GetMultiDIO, 0, memcpy(iRecv, m->dio, sizeof m->dio), byte *iRecv, byte iAttribute)
CALLS(Get7KMultiAIO, GetMultiAIO, 0, memcpy(fRecv, m->aio, sizeof m->aio), float *fRecv, byte iAttribute)
CALLS(Set7KDO, SetDO, iChannel, SetDigital(m, iChannel, iSend), byte iChannel, byte iSend)
CALLS(Set7KAO, SetAO, iChannel, m->aio[iChannel] = fSend, byte iChannel, float fSend)
CALLS(Set7KMultiDO, SetMultiDO, 0, for (int i = 0; i < 32; i++) SetDigital(m, i, iSend[i]), byte *iSend)
CALLS(Set7KMultiAO, SetMultiAO, 0, memcpy(m->aio, fSend, sizeof m->aio), float *fSend)
CALLS(Get7KCountVal, Get87KCountVal, iChannel, *iRecv = m->count[iChannel], byte iChannel, short *iRecv)

byte GetNameOf87KModule(byte iSlot, char *cName)
{
    return GetNameOf8KModule(iSlot, cName);
}

byte GetAtriOf87KModule(byte iSlot, byte *iAtri)
{
    return GetAtriOf8KModule(iSlot, iAtri);
}

/* The Modbus tables, and the user share ones apart from them. */
#define TABLES(Set, Get, table, type, ...) \
    byte Set(ushort iAddress, type iStatus __VA_ARGS__) \
    { \
        RUNNING(table[iAddress] = iStatus); \
    } \
    byte Get(ushort iAddress, type *iStatus __VA_ARGS__) \
    { \
        RUNNING(*iStatus = table[iAddress]); \
    }

TABLES(MBSetToCoil, MBGetFromCoil, mbCoil, byte, , byte iAttr)
TABLES(MBSetToReg, MBGetFromReg, mbReg, short, , byte iAttr)
TABLES(UserSetCoil, UserGetCoil, userCoil, byte)
TABLES(UserSetReg, UserGetReg, userReg, short)
