/*
 * Stand-in for the real DoPE.dll (the EDC controller's driver, a device that cannot be had
 * here): the C structs the stand-in exchanges with DoPENet. Each has the marshaled size and
 * field offsets of its C# declaration in src/ (padding written out, packed to 1), checked by
 * a static assert. Names follow the C# fields.
 */
#ifndef DOPE_STRUCTS_H
#define DOPE_STRUCTS_H

#include <stdint.h>

#define SIZE(T, n) _Static_assert(sizeof(T) == (n), #T " has the wrong marshaled size")

#pragma pack(push, 1)

typedef struct { /* SensorCorrectionTable */
    int32_t CorrNo; /* 0 */
    uint8_t pad0[4];
    double S1Correction[32]; /* 8 */
    double S2Value[32]; /* 264 */
} SensorCorrectionTable;
SIZE(SensorCorrectionTable, 520);

typedef struct { /* StiffnessCorrectionTable */
    int32_t CorrNo; /* 0 */
    uint8_t pad0[4];
    double Load[32]; /* 8 */
    double Deformation[32]; /* 264 */
} StiffnessCorrectionTable;
SIZE(StiffnessCorrectionTable, 520);

typedef struct { /* CtrlParameter */
    double PosP; /* 0 */
    double PosI; /* 8 */
    double PosD; /* 16 */
    double SpeedP; /* 24 */
    double SpeedI; /* 32 */
    double SpeedD; /* 40 */
    double SpeedFFP; /* 48 */
    double PosDelay; /* 56 */
    double Acceleration; /* 64 */
    double Speed; /* 72 */
    double Deviation; /* 80 */
    int16_t DevReaction; /* 88 */
    uint8_t pad0[6];
    double DestinationWnd; /* 96 */
    double DestinationTime; /* 104 */
    double UpperSoftEnd; /* 112 */
    double LowerSoftEnd; /* 120 */
    int16_t SoftEndReaktion; /* 128 */
    uint8_t pad1[6];
    double MinAcceleration; /* 136 */
    double MaxAcceleration; /* 144 */
    double MinDeceleration; /* 152 */
    double MaxDeceleration; /* 160 */
    double MinSpeed; /* 168 */
    double MaxSpeed; /* 176 */
    double Deadband; /* 184 */
    int16_t PercentP; /* 192 */
    uint8_t pad2[6];
    double DitherFrequency; /* 200 */
    double DitherAmplitude; /* 208 */
} CtrlParameter;
SIZE(CtrlParameter, 216);

typedef struct { /* Data */
    double Sensor[16]; /* 0 */
    double Command; /* 128 */
    double Feedback; /* 136 */
    double Output; /* 144 */
    double Time; /* 152 */
    int32_t Cycles; /* 160 */
    int32_t BlockCycles; /* 164 */
    int32_t BlockLine; /* 168 */
    uint8_t pad0[4];
    double CmdFrequency; /* 176 */
    int16_t BitIn[10]; /* 184 */
    int16_t BitOut[10]; /* 204 */
    int16_t BitOutErrorHigh; /* 224 */
    int16_t BitOutErrorLow; /* 226 */
    int16_t InSignals; /* 228 */
    int16_t OutSignals; /* 230 */
    int16_t CtrlState1; /* 232 */
    int16_t CtrlState2; /* 234 */
    int16_t UpperLimits; /* 236 */
    int16_t LowerLimits; /* 238 */
    int16_t ActiveCtrl; /* 240 */
    int16_t UpperSft; /* 242 */
    int16_t LowerSft; /* 244 */
    int16_t SensorConnected; /* 246 */
    int16_t SensorKeyPressed; /* 248 */
    int16_t DrvIntfStateIn1; /* 250 */
    int16_t DrvIntfStateIn2; /* 252 */
    int16_t DrvIntfStateOut; /* 254 */
    int16_t SafetyState; /* 256 */
    uint8_t pad1[2];
    int32_t ModuleError; /* 260 */
} Data;
SIZE(Data, 264);

typedef struct { /* PcCmdInfo */
    int32_t BufItemsFree; /* 0 */
    int32_t BufItemsUsed; /* 4 */
    int32_t BufferUnderrun; /* 8 */
    uint8_t pad0[4];
    double PosCtrlTime; /* 16 */
    int32_t internPaused; /* 24 */
    uint8_t pad1[4];
} PcCmdInfo;
SIZE(PcCmdInfo, 32);

typedef struct { /* PcCmdData */
    double Time; /* 0 */
    double StimulationSignal; /* 8 */
} PcCmdData;
SIZE(PcCmdData, 16);

typedef struct { /* Mac */
    uint8_t MacAddress[6]; /* 0 */
} Mac;
SIZE(Mac, 6);

typedef struct { /* PortInfo */
    int32_t Ix; /* 0 */
    uint16_t Name[80]; /* 4 */
    int32_t PortType; /* 164 */
    Mac NicMAC; /* 168 */
    uint8_t pad0[2];
} PortInfo;
SIZE(PortInfo, 176);

typedef struct { /* VersionInfo */
    uint16_t PeInterface[6]; /* 0 */
    uint16_t Application[13]; /* 12 */
    uint16_t Subsy[6]; /* 38 */
    uint16_t Bios[6]; /* 50 */
    uint16_t HwCtrl[7]; /* 62 */
    uint16_t PeInterfacePC[6]; /* 76 */
    uint16_t DpxVer[6]; /* 88 */
    uint16_t SerialNumber[17]; /* 100 */
} VersionInfo;
SIZE(VersionInfo, 134);

typedef struct { /* ModuleInfo */
    int32_t ID; /* 0 */
    int32_t Revision; /* 4 */
    int32_t DeviceID; /* 8 */
    int32_t FunctionID; /* 12 */
    int32_t SerNr; /* 16 */
    int32_t Status; /* 20 */
    uint16_t Name[80]; /* 24 */
} ModuleInfo;
SIZE(ModuleInfo, 184);

typedef struct { /* DriveInfo */
    int32_t ID; /* 0 */
    int32_t Revision; /* 4 */
    int32_t SerNr; /* 8 */
    double NominalCurrent; /* 12 */
    double MinCurrent; /* 20 */
    double MaxCurrent; /* 28 */
    double MaxCurrentTime; /* 36 */
    int32_t NominalVoltageCount; /* 44 */
    double NominalVoltage[4]; /* 48 */
    double MaxPower; /* 80 */
    double FeedbackPower; /* 88 */
    double MinDither; /* 96 */
    double MaxDither; /* 104 */
    double CurrentControllerCycle; /* 112 */
    uint16_t Name[80]; /* 120 */
} DriveInfo;
SIZE(DriveInfo, 280);

typedef struct { /* LanguageInfo */
    uint16_t Name0[30]; /* 0 */
    uint16_t Name1[30]; /* 60 */
    uint16_t Name2[30]; /* 120 */
    uint16_t Name3[30]; /* 180 */
} LanguageInfo;
SIZE(LanguageInfo, 240);

typedef struct { /* KeyboardInfo */
    int32_t RmcID; /* 0 */
    int32_t MajorVersion; /* 4 */
    int32_t MinorVersion; /* 8 */
    int32_t xMax; /* 12 */
    int32_t yMax; /* 16 */
    uint16_t Name[15]; /* 20 */
} KeyboardInfo;
SIZE(KeyboardInfo, 50);

typedef struct { /* OnRmcEvent */
    int64_t Keys; /* 0 */
    int64_t NewKeys; /* 8 */
    int64_t GoneKeys; /* 16 */
    int64_t Leds; /* 24 */
    int64_t NewLeds; /* 32 */
    int64_t GoneLeds; /* 40 */
} OnRmcEvent;
SIZE(OnRmcEvent, 48);

typedef struct { /* SensorHeaderData */
    int16_t PartNo; /* 0 */
    uint8_t Version; /* 2 */
    int32_t SerNo; /* 3 */
    int16_t Class; /* 7 */
    uint8_t DatVersion; /* 9 */
} SensorHeaderData;
SIZE(SensorHeaderData, 10);

typedef struct { /* LinVal */
    double MeasValue; /* 0 */
    double RefValue; /* 8 */
} LinVal;
SIZE(LinVal, 16);

typedef struct { /* SensorAnalogueData */
    float MaxExcitation; /* 0 */
    int16_t MinImpedance; /* 4 */
    float NominalValue; /* 6 */
    int16_t Unit; /* 10 */
    float Offset; /* 12 */
    int16_t NegLimit; /* 16 */
    int16_t PosLimit; /* 18 */
    float Reference; /* 20 */
    double CorrReference; /* 24 */
    int16_t Sensortype; /* 32 */
    double NominalSensitive; /* 34 */
    int16_t Sign; /* 42 */
    int32_t Day; /* 44 */
    int32_t Month; /* 48 */
    int32_t Year; /* 52 */
    int16_t LinPoint; /* 56 */
    LinVal LinV[12]; /* 58 */
} SensorAnalogueData;
SIZE(SensorAnalogueData, 250);

typedef struct { /* SensorIncData */
    float Voltage1; /* 0 */
    float Voltage2; /* 4 */
    float Voltage3; /* 8 */
    float Current1; /* 12 */
    float Current2; /* 16 */
    float Current3; /* 20 */
    int16_t InputSignal; /* 24 */
    int16_t OutputSignal; /* 26 */
    int16_t InterpolationFactor; /* 28 */
    float MaxInputFreq; /* 30 */
    float MaxOutputFreq; /* 34 */
    int16_t TransducerType; /* 38 */
    int16_t Unit; /* 40 */
    double SignalPeriod; /* 42 */
    double CorrFactor; /* 50 */
    double MeasuringRange; /* 58 */
    int16_t SignalType; /* 66 */
    int16_t ReferenceMark; /* 68 */
    double FirstDistance; /* 70 */
    double NominalDistance; /* 78 */
    double Delta; /* 86 */
    float LimitFrequency; /* 94 */
    int16_t Sign; /* 98 */
    uint8_t NegLimit; /* 100 */
    uint8_t PosLimit; /* 101 */
    int32_t Day; /* 102 */
    int32_t Month; /* 106 */
    int32_t Year; /* 110 */
} SensorIncData;
SIZE(SensorIncData, 114);

typedef struct { /* SensorAbsData */
    float Voltage1; /* 0 */
    float Voltage2; /* 4 */
    float Voltage3; /* 8 */
    float Current1; /* 12 */
    float Current2; /* 16 */
    float Current3; /* 20 */
    int16_t InputSignal; /* 24 */
    int16_t OutputSignal; /* 26 */
    float MaxInputFreq; /* 28 */
    float MaxOutputFreq; /* 32 */
    uint8_t DelayTime; /* 36 */
    int16_t Unit; /* 37 */
    double SignalPeriod; /* 39 */
    float Offset; /* 47 */
    double CorrFactor; /* 51 */
    double NominalValue; /* 59 */
    int16_t internSignalType; /* 67 */
    float LimitFrequency; /* 69 */
    int16_t Sign; /* 73 */
    uint8_t NegLimit; /* 75 */
    uint8_t PosLimit; /* 76 */
    int32_t Day; /* 77 */
    int32_t Month; /* 81 */
    int32_t Year; /* 85 */
} SensorAbsData;
SIZE(SensorAbsData, 89);

typedef struct { /* InternalUserScale */
    double Scale[16]; /* 0 */
} InternalUserScale;
SIZE(InternalUserScale, 128);

typedef struct { /* GeneralData */
    int16_t MachineNo; /* 0 */
    int16_t MachineNoIo; /* 2 */
    int16_t SuperPassword; /* 4 */
    int16_t UserPassword; /* 6 */
    int16_t internLogo; /* 8 */
    int32_t Language; /* 10 */
    int32_t FunctionID; /* 14 */
    int32_t nRmc; /* 18 */
    int16_t internRmcPushMode; /* 22 */
    int16_t RmcActiveMode; /* 24 */
    int16_t internEDMEnable; /* 26 */
    int16_t internSupEstopEnable; /* 28 */
    int16_t UpStopEnable; /* 30 */
    int16_t DownStopEnable; /* 32 */
    int16_t SyncOption; /* 34 */
    int16_t SyncStopEnable; /* 36 */
    int16_t Day; /* 38 */
    int16_t Month; /* 40 */
    int16_t Year; /* 42 */
    uint16_t Info[41]; /* 44 */
} GeneralData;
SIZE(GeneralData, 126);

typedef struct { /* MachineDef */
    double SystemTime; /* 0 */
    int16_t CtrlStructure; /* 8 */
    double DataTransmissionRate; /* 10 */
    int16_t Mode; /* 18 */
    int16_t XheadDir; /* 20 */
    double EncXheadRatio; /* 22 */
    int16_t XheadInitialMode; /* 30 */
    double XheadInitialValue; /* 32 */
    double BrakeOpen; /* 40 */
    double BrakeClose; /* 48 */
    double PistonArea; /* 56 */
    double LoadMax; /* 64 */
    double Load100; /* 72 */
    double Stiffness; /* 80 */
    int16_t CtrlOnMode; /* 88 */
    double FixValue; /* 90 */
    double InitValue; /* 98 */
    double ReturnValue; /* 106 */
    uint16_t Info[41]; /* 114 */
} MachineDef;
SIZE(MachineDef, 196);

typedef struct { /* SenDef */
    int16_t Connector; /* 0 */
    int16_t Sign; /* 2 */
    int16_t internCtrlChannel; /* 4 */
    int16_t LimitCtrl; /* 6 */
    int16_t internConnectedCtrl; /* 8 */
    int16_t internUseEeprom; /* 10 */
    double FilterTime; /* 12 */
    int32_t SensorID; /* 20 */
    int16_t Init; /* 24 */
    double NominalValue; /* 26 */
    int16_t Unit; /* 34 */
    double Offset; /* 36 */
    double UpperLimit; /* 44 */
    double LowerLimit; /* 52 */
    double Scale; /* 60 */
    double Correction; /* 68 */
} SenDef;
SIZE(SenDef, 76);

typedef struct { /* CtrlSenDef */
    double Acceleration; /* 0 */
    double Speed; /* 8 */
    double Deviation; /* 16 */
    int16_t DevReaction; /* 24 */
    double PosP; /* 26 */
    double PosI; /* 34 */
    double PosD; /* 42 */
    double SpeedP; /* 50 */
    double SpeedI; /* 58 */
    double SpeedD; /* 66 */
    double SpeedFFP; /* 74 */
    double PosDelay; /* 82 */
    double FilterTime; /* 90 */
    int16_t internDeadbandEnable; /* 98 */
    double Deadband; /* 100 */
    int16_t PercentP; /* 108 */
    int16_t internDitherEnable; /* 110 */
    double DitherFrequency; /* 112 */
    double DitherAmplitude; /* 120 */
    double RmcSpeedSlow; /* 128 */
    double RmcSpeedFast; /* 136 */
    double DPotiSpeedSens; /* 144 */
    double DPotiPosSens; /* 152 */
} CtrlSenDef;
SIZE(CtrlSenDef, 160);

typedef struct { /* Alvotro.DoPE.DoPE+Mc2OutputDef, pack 1 */
    int16_t Mode; /* 0 */
    int16_t SensorNo; /* 2 */
    double SensorPoint[3]; /* 4 */
    double OutputPoint[3]; /* 28 */
} Mc2OutputDef;
SIZE(Mc2OutputDef, 52);

typedef struct { /* OutChaDef */
    int16_t Connector; /* 0 */
    int16_t Sign; /* 2 */
    double MaxValue; /* 4 */
    double MinValue; /* 12 */
    double InitValue; /* 20 */
    double Offset; /* 28 */
    Mc2OutputDef Mc2Output; /* 36 */
    int16_t Signal; /* 88 */
    double SignalFrequency; /* 90 */
    double PaVoltage; /* 98 */
    double PaCurrent; /* 106 */
    double MaxCurrTime; /* 114 */
    int32_t CurrentP; /* 122 */
    int16_t CurrentI; /* 126 */
    int16_t CurrentD; /* 128 */
} OutChaDef;
SIZE(OutChaDef, 130);

typedef struct { /* BitDef */
    int16_t Connector; /* 0 */
    int16_t OutInitValue; /* 2 */
    int16_t OutWriteProtect; /* 4 */
} BitDef;
SIZE(BitDef, 6);

typedef struct { /* IOGrip */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    int16_t LimitSensorNo; /* 6 */
    double LimitMax; /* 8 */
    double LimitMin; /* 16 */
} IOGrip;
SIZE(IOGrip, 24);

typedef struct { /* IOExt */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    double IOTime; /* 6 */
} IOExt;
SIZE(IOExt, 14);

typedef struct { /* IOFixedXHead */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    double IOTime; /* 6 */
} IOFixedXHead;
SIZE(IOFixedXHead, 14);

typedef struct { /* IOHighPressure */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    double IOTime; /* 6 */
    int16_t internPressureOutputEnabled; /* 14 */
    int16_t OutChaNo; /* 16 */
    double OutChaLowPressure; /* 18 */
    double OutChaHighPressure; /* 26 */
    double OutChaRampTime; /* 34 */
} IOHighPressure;
SIZE(IOHighPressure, 42);

typedef struct { /* IOMisc */
    int16_t BitInMode; /* 0 */
    int16_t BitInDevice; /* 2 */
    int16_t BitInNo; /* 4 */
    int16_t BitOutMode; /* 6 */
    int16_t BitOutDevice; /* 8 */
    int16_t BitOutNo; /* 10 */
} IOMisc;
SIZE(IOMisc, 12);

typedef struct { /* IOSHalt */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
} IOSHalt;
SIZE(IOSHalt, 6);

typedef struct { /* IOKey */
    int32_t KeyCode; /* 0 */
    int16_t BitDevice; /* 4 */
    int16_t KeyMask; /* 6 */
    int16_t LedMask; /* 8 */
} IOKey;
SIZE(IOKey, 10);

typedef struct { /* IOLimitPosition */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    double PositionMax; /* 6 */
    double PositionMin; /* 14 */
} IOLimitPosition;
SIZE(IOLimitPosition, 22);

typedef struct { /* IOLimitSpeed */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    double SpeedMax; /* 6 */
    double SpeedMin; /* 14 */
} IOLimitSpeed;
SIZE(IOLimitSpeed, 22);

typedef struct { /* IOLimitLoad */
    int16_t Mode; /* 0 */
    int16_t BitDevice; /* 2 */
    int16_t BitNo; /* 4 */
    double LoadMax; /* 6 */
    double LoadMin; /* 14 */
} IOLimitLoad;
SIZE(IOLimitLoad, 22);

typedef struct { /* IOSignals */
    IOGrip Grip; /* 0 */
    IOExt Ext; /* 24 */
    IOFixedXHead FixedXHead; /* 38 */
    IOHighPressure HighPressure; /* 52 */
    IOMisc Misc; /* 94 */
    IOSHalt SHalt; /* 106 */
    IOKey Key[16]; /* 112 */
    IOLimitPosition LimitPosition; /* 272 */
    IOLimitSpeed LimitSpeed; /* 294 */
    IOLimitLoad LimitLoad; /* 316 */
} IOSignals;
SIZE(IOSignals, 338);

typedef struct { /* MainMenu */
    int32_t TestNo; /* 0 */
    int16_t internVisible; /* 4 */
} MainMenu;
SIZE(MainMenu, 6);

typedef struct { /* Machine */
    MachineDef MDef; /* 0 */
    SenDef SDef[16]; /* 196 */
    CtrlSenDef CSDef[16]; /* 1412 */
    CtrlSenDef CSDefHigh[16]; /* 3972 */
    OutChaDef ODef[16]; /* 6532 */
    BitDef BDef[10]; /* 8612 */
    IOSignals IOSignals; /* 8672 */
    MainMenu MainMenu[40]; /* 9010 */
} Machine;
SIZE(Machine, 9250);

typedef struct { /* SumSenInfo */
    int16_t Connector; /* 0 */
    double NominalValue; /* 2 */
    int16_t Unit; /* 10 */
    double Offset; /* 12 */
    double UpperLimit; /* 20 */
    double LowerLimit; /* 28 */
    int16_t SensorState; /* 36 */
    int16_t McType; /* 38 */
    double UpperSoftLimit; /* 40 */
    double LowerSoftLimit; /* 48 */
    int16_t SoftLimitReaction; /* 56 */
    double BasicTare; /* 58 */
    double Tare; /* 66 */
    double UserScale; /* 74 */
    double McFilterTime; /* 82 */
    double CtrlFilterTime; /* 90 */
    double HwDelayTime; /* 98 */
    double McDelayTime; /* 106 */
    double McDelayTimeCorr; /* 114 */
} SumSenInfo;
SIZE(SumSenInfo, 122);

typedef struct { /* InternalSensorUserData */
    uint8_t Data[128]; /* 0 */
} InternalSensorUserData;
SIZE(InternalSensorUserData, 128);

typedef struct { /* internalReInitializeData */
    uint8_t Data[32768]; /* 0 */
} internalReInitializeData;
SIZE(internalReInitializeData, 32768);

typedef struct { /* InternalOpenLinkInfo */
    void * DoPEHdl; /* 0 */
    int32_t PortType; /* 8 */
    PortInfo PortInfo; /* 12 */
    ModuleInfo ModuleInfo; /* 188 */
    uint8_t pad0[4];
} InternalOpenLinkInfo;
SIZE(InternalOpenLinkInfo, 376);

typedef struct { /* OnCheckMsg */
    int32_t DoPError; /* 0 */
    int16_t internAction; /* 4 */
    uint8_t pad0[2];
    double Time; /* 8 */
    int32_t CheckId; /* 16 */
    uint8_t pad1[4];
    double Position; /* 24 */
    int16_t SensorNo; /* 32 */
    int16_t usTAN; /* 34 */
    uint8_t pad2[4];
} OnCheckMsg;
SIZE(OnCheckMsg, 40);

typedef struct { /* OnCommandError */
    int16_t CommandNumber; /* 0 */
    int16_t ErrorNumber; /* 2 */
    int16_t usTAN; /* 4 */
} OnCommandError;
SIZE(OnCommandError, 6);

typedef struct { /* InternalOnDataBlock */
    int32_t DoPError; /* 0 */
    int32_t nData; /* 4 */
    void * Data; /* 8 */
    double Occupied; /* 16 */
} InternalOnDataBlock;
SIZE(InternalOnDataBlock, 24);

typedef struct { /* OnData */
    int32_t DoPError; /* 0 */
    uint8_t pad0[4];
    Data Data; /* 8 */
    double Occupied; /* 272 */
} OnData;
SIZE(OnData, 280);

typedef struct { /* OnDebugMsg */
    int32_t DoPError; /* 0 */
    int32_t MsgType; /* 4 */
    double Time; /* 8 */
    char Text[221]; /* 16 */
    uint8_t pad0[3];
} OnDebugMsg;
SIZE(OnDebugMsg, 240);

typedef struct { /* OnIoSHaltMsg */
    int32_t DoPError; /* 0 */
    int16_t Upper; /* 4 */
    uint8_t pad0[2];
    double Time; /* 8 */
    int16_t Control; /* 16 */
    uint8_t pad1[6];
    double Position; /* 24 */
    int16_t usTAN; /* 32 */
    uint8_t pad2[6];
} OnIoSHaltMsg;
SIZE(OnIoSHaltMsg, 40);

typedef struct { /* OnKeyMsg */
    int32_t DoPError; /* 0 */
    uint8_t pad0[4];
    double Time; /* 8 */
    int64_t Keys; /* 16 */
    int64_t NewKeys; /* 24 */
    int64_t GoneKeys; /* 32 */
    int16_t OemKeys; /* 40 */
    int16_t NewOemKeys; /* 42 */
    int16_t GoneOemKeys; /* 44 */
    int16_t usTAN; /* 46 */
} OnKeyMsg;
SIZE(OnKeyMsg, 48);

typedef struct { /* OnPosMsg */
    int32_t DoPError; /* 0 */
    int16_t internReached; /* 4 */
    uint8_t pad0[2];
    double Time; /* 8 */
    int16_t Control; /* 16 */
    uint8_t pad1[6];
    double Position; /* 24 */
    int16_t DControl; /* 32 */
    uint8_t pad2[6];
    double Destination; /* 40 */
    int16_t usTAN; /* 48 */
    uint8_t pad3[6];
} OnPosMsg;
SIZE(OnPosMsg, 56);

typedef struct { /* OnOffsCMsg */
    int32_t DoPError; /* 0 */
    uint8_t pad0[4];
    double Time; /* 8 */
    double Offset; /* 16 */
    int16_t usTAN; /* 24 */
    uint8_t pad1[6];
} OnOffsCMsg;
SIZE(OnOffsCMsg, 32);

typedef struct { /* OnRefSignalMsg */
    int32_t DoPError; /* 0 */
    uint8_t pad0[4];
    double Time; /* 8 */
    int16_t SensorNo; /* 16 */
    uint8_t pad1[6];
    double Position; /* 24 */
    int16_t usTAN; /* 32 */
    uint8_t pad2[6];
} OnRefSignalMsg;
SIZE(OnRefSignalMsg, 40);

typedef struct { /* OnRuntimeError */
    int32_t DoPError; /* 0 */
    int16_t ErrorNumber; /* 4 */
    uint8_t pad0[2];
    double Time; /* 8 */
    int16_t Device; /* 16 */
    int16_t Bits; /* 18 */
    int16_t usTAN; /* 20 */
    uint8_t pad1[2];
} OnRuntimeError;
SIZE(OnRuntimeError, 24);

typedef struct { /* OnSensorMsg */
    int32_t DoPError; /* 0 */
    uint8_t pad0[4];
    double Time; /* 8 */
    int16_t SensorNo; /* 16 */
    int16_t Length; /* 18 */
    uint8_t Data[81]; /* 20 */
    uint8_t pad1[1];
    int16_t usTAN; /* 102 */
} OnSensorMsg;
SIZE(OnSensorMsg, 104);

typedef struct { /* OnSftMsg */
    int32_t DoPError; /* 0 */
    int16_t Upper; /* 4 */
    uint8_t pad0[2];
    double Time; /* 8 */
    int16_t Control; /* 16 */
    uint8_t pad1[6];
    double Position; /* 24 */
    int16_t usTAN; /* 32 */
    uint8_t pad2[6];
} OnSftMsg;
SIZE(OnSftMsg, 40);

typedef struct { /* InternalOnSynchronizeData */
    int32_t DoPError; /* 0 */
    int32_t nData; /* 4 */
    void * Sample; /* 8 */
    double Occupied; /* 16 */
} InternalOnSynchronizeData;
SIZE(InternalOnSynchronizeData, 24);

typedef struct { /* LinkData */
    void * DoPEHdl; /* 0 */
    Data Data; /* 8 */
} LinkData;
SIZE(LinkData, 272);

typedef struct { /* OnSystemMsg */
    int32_t DoPError; /* 0 */
    int32_t MsgNumber; /* 4 */
    double Time; /* 8 */
    uint16_t Text[440]; /* 16 */
} OnSystemMsg;
SIZE(OnSystemMsg, 896);

#pragma pack(pop)

#endif
