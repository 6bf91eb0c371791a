using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using ZendaRio.JY.Sensors.TEDS.CalibrationTEDS;

namespace ZendaRio.JY.Sensors.TEDS
{
    /// <summary>
    /// Metadata for one TEDS template, matching the fields that TemplateTEDSInfoImport carries for
    /// each template entry.
    /// </summary>
    internal interface ITEDSTemplateMetadata
    {
        /// <summary>
        /// Index gives the template's position in the list, not its template ID.
        /// </summary>
        int Index { get; }
        int ManufactureID { get; }
        int TemplateID { get; }
        string TemplateName { get; }
        /// <summary>
        /// This returns the template details as a DataTable so they can be shown in tables or bound
        /// to data.
        /// </summary>
        DataTable ToDataTable();
    }

    /// <summary>
    /// Specifies the mapping between TEDS templates and the template IDs
    /// defined in IEEE-1451.4.
    ///  </summary>
    public enum IEEETemplate
    {
        /// <summary>
        /// Accelerometer
        /// </summary>
        [Obsolete("This template was defined in the draft versions (v0.9x) of IEEE 1451.4 and may no longer be in use.")]
        [Description("[IEEE-1451.4 v0.9] Accelerometer v0.9")]
        AccelerometerV0p9 = 0,

        /// <summary>
        /// Accelerometer
        /// </summary>
        [Obsolete("This template was defined in the draft versions (v0.9x) of IEEE 1451.4 and may no longer be in use.")]
        [Description("[IEEE-1451.4 v0.9] Accelerometer with transfer function v0.9")]
        AccelerometerWithTransferFunctionV0p9 = 1,

        /// <summary>
        /// Microphone
        /// </summary>
        [Obsolete("This template was defined in the draft versions (v0.9x) of IEEE 1451.4 and may no longer be in use.")]
        [Description("[IEEE-1451.4 v0.9] Microphone v0.9")]
        MicrophoneV0p9 = 12,

        /// <summary>Accelerometer, transfer function v0.91</summary>
        [Obsolete("This template was defined in the draft versions (v0.9x) of IEEE 1451.4 and may no longer be in use.")]
        [Description("[IEEE-1451.4 v0.9] Accelerometer, transfer function v0.91")]
        AccelerometerWithTransferFunctionV0p91 = 24,

        /// <summary>Accelerometer/Force transducer w. const. curr. ampl. (1) (2), v1.1</summary>
        [Description("Accelerometer/Force transducer w. const. curr. ampl.")]
        AccelerometerOrForceTransducer = 25,

        /// <summary>Charge amplifier (incl. attached accelerometer) (2), v1.1</summary>
        [Description("Charge amplifier (incl. attached accelerometer)")]
        ChargeAmplifier = 26,

        /// <summary>Microphones w. built-in preamp (1), v1.1</summary>
        [Description("Microphones w. built-in preamp")]
        MicrophonesWithBuiltInPreamp = 27,

        /// <summary>Microphone preamps. w. attached micr. or system (2), v1.1</summary>
        [Description("Microphone preamps. w. attached micr. or system")]
        MicrophonePreamplifierAndMicrophone = 28,

        /// <summary>Microphones (capacitive) (1), v1.1</summary>
        [Description("Microphones (capacitive)")]
        CapacitiveMicrophones = 29,

        /// <summary>High-level voltage output sensors (2), v1.1</summary>
        [Description("High-level voltage output sensors")]
        HighLevelVoltageOutputSensors = 30,

        /// <summary>Current loop output sensors (2), v1.1</summary>
        [Description("Current loop output sensors")]
        CurrentLoopOutputSensors = 31,

        /// <summary>Resistance sensors (2), v1.1</summary>
        [Description("Resistance sensors")]
        ResistanceSensors = 32,

        /// <summary>Bridge sensors (2), v1.1</summary>
        [Description("Bridge sensors")]
        BridgeSensors = 33,

        /// <summary>AC linear/rotary variable differential transformer (LVDT/RVDT) sensors (2), v1.1</summary>
        [Description("AC linear/rotary variable differential transformer (LVDT/RVDT) sensors")]
        LVDTorRVDTSensors = 34,

        /// <summary>Strain gage (1), v1.0</summary>
        [Description("Strain gage")]
        StrainGage = 35,

        /// <summary>Thermocouple (2), v1.0</summary>
        [Description("Thermocouple")]
        Thermocouple = 36,

        /// <summary>Resistance temperature detectors (RTDs) (2), v1.0</summary>
        [Description("Resistance temperature detectors (RTDs)")]
        RTDs = 37,

        /// <summary>Thermistor (2), v1.0</summary>
        [Description("Thermistor")]
        Thermistor = 38,

        /// <summary>Potentiometric voltage divider (2), v1.0</summary>
        [Description("Potentiometric voltage divider")]
        PotentiometricVoltageDivider = 39,

        /// <summary>Calibration table (1) (3), v1.1</summary>
        [Description("Calibration table")]
        CalibrationTable = 40,

        /// <summary>Calibration curve (polynomial) (3), v1.1</summary>
        [Description("Calibration curve (polynomial)")]
        CalibrationCurve = 41,

        /// <summary>Frequency response table (3), v1.1</summary>
        [Description("Frequency response table")]
        FrequencyResponseTable = 42,

        /// <summary>Charge amplifier (incl. attached force transducer) (2), v1.1</summary>
        [Description("Charge amplifier (incl. attached force transducer)")]
        ChargeAmplifieWithForceTransducer = 43
    }

    /// <summary>
    /// Specifies the mapping between manufactures and
    /// IEEE-1451.4 Manufacture ID numbers.
    /// </summary>
    public enum Manufacture
    {
        /// <summary>Bruel & Kjaer, Denmark</summary>
        [Description("Bruel & Kjaer")]
        BruelKjaer = 17,

        /// <summary>The Modal Shop, Cincinnati, OH USA</summary>
        [Description("The Modal Shop")]
        ModalShop = 18,

        /// <summary>Kistler Instrument Corporation (Amherst, NY, USA / Novi, MI, USA) Manufacture ID=19</summary>
        [Description("Kistler Instrument Corporation")]
        KistlerInstrument = 19,

        /// <summary>Macro Sensors (4251 Lee Highway, Penn Laird, VA, 22846, USA) </summary>
        [Description("Macro Sensors")]
        MacroSensors = 20,

        /// <summary>Wilcoxon Research, USA</summary>
        [Description("Wilcoxon Research")]
        WilcoxonResearch = 21,

        /// <summary>Endevco Corporation, USA Manufacture ID=22</summary>
        [Description("Endevco Corporation")]
        Endevco = 22,

        /// <summary>PCB Piezotronics, Inc., Depew, NY, USA</summary>
        [Description("PCB Piezotronics")]
        PCBPiezotronics = 23,

        /// <summary>G.R.A.S. Sound & Vibration, Vedbaek, Denmark</summary>
        [Description("G.R.A.S. Sound & Vibration")]
        GRAS = 24,

        /// <summary>Larson Davis, Depew, NY, USA</summary>
        [Description("Larson Davis")]
        LarsonDavis = 25,

        /// <summary>Key Transducers</summary>
        [Description("Key Transducers")]
        KeyTransducers = 26,

        /// <summary>Oceana Sensor Technologies</summary>
        [Description("Oceana Sensor Technologies")]
        OceanaSens = 27,

        /// <summary>Entek IRD, Lebanon, Ohio, USA</summary>
        [Description("Entek IRD")]
        EntekIRD = 28,

        /// <summary>Scitefair International</summary>
        [Description("Scitefair International")]
        Scitefair = 29,

        /// <summary>National Instruments</summary>
        [Description("National Instruments")]
        NationalInstruments = 30,

        /// <summary>HBM</summary>
        [Description("HBM")]
        HBM = 31,

        /// <summary>TEAC Corporation</summary>
        [Description("TEAC")]
        TEAC = 32,

        /// <summary>RION CO.,LTD.</summary>
        [Description("RION CO.")]
        RION = 33,

        /// <summary>Esensors</summary>
        [Description("Esensors")]
        Esensors = 34,

        /// <summary>Dytran Instruments</summary>
        [Description("Dytran Instruments")]
        DytranInstruments = 35,

        /// <summary>SincoTec</summary>
        [Description("SincoTec")]
        SincoTec = 36,

        /// <summary>Lebow</summary>
        [Description("Lebow")]
        Lebow = 37,

        /// <summary>Celesco</summary>
        [Description("Celesco")]
        Celesco = 38,

        /// <summary>Weed Instrument</summary>
        [Description("Weed Instrument")]
        WeedInstrument = 39,

        /// <summary>Sensotec</summary>
        [Description("SensoTec")]
        SensoTec = 40,

        /// <summary>Watlow</summary>
        [Description("Watlow")]
        Watlow = 41,

        /// <summary>Transducer Techniques</summary>
        [Description("Transducer Techniques")]
        TransducerTechniques = 42,

        /// <summary>Measurement Specialties</summary>
        [Description("Measurement Specialties")]
        MeasurementSpecialties = 43,

        /// <summary>Fuji Ceramics Corporation</summary>
        [Description("Fuji Ceramics")]
        FujiCeramics = 44,

        /// <summary>Telemonitor</summary>
        [Description("Telemonitor")]
        Telemonitor = 45,

        /// <summary>Lion Precision</summary>
        [Description("Lion Precision")]
        LionPrecision = 46,

        /// <summary>LEM INTERNATIONAL SA</summary>
        [Description("LEM INTERNATIONAL SA")]
        LEM = 47,

        /// <summary>RDP Electronics Ltd.</summary>
        [Description("RDP Electronics")]
        RDPElectronics = 48,

        /// <summary>Sensorex</summary>
        [Description("Sensorex")]
        Sensorex = 49,

        /// <summary>Waycon</summary>
        [Description("Waycon")]
        Waycon = 50,

        /// <summary>AVL List GmbH</summary>
        [Description("AVL List GmbH")]
        AVLList = 51,

        /// <summary>Pressure Systems, Inc</summary>
        [Description("Pressure Systems")]
        PressureSystems = 52,

        /// <summary>ONO SOKKI</summary>
        [Description("ONO SOKKI")]
        ONOSOKKI = 53,

        /// <summary>imc MeBsysteme GmbH</summary>
        [Description("imc MeBsysteme GmbH")]
        imcMebsyst = 54,

        /// <summary>Futek Advanced Sensor Technology, Inc.</summary>
        [Description("Futek Advanced Sensor Technology")]
        Futek = 55,

        /// <summary>Knick Elektronische Messgeraete GmbH &amp; Co. KG</summary>
        [Description("Knick Elektronische Messgeraete GmbH Co. KG")]
        Knick = 56,

        /// <summary>Lorenz Messtechnik GmbH</summary>
        [Description("Lorenz Messtechnik GmbH")]
        LorenzMesstechnik = 57,

        /// <summary>Kyowa Electronic Instruments Co., Ltd.</summary>
        [Description("Kyowa Electronic Instruments Co.")]
        Kyowa = 58,

        /// <summary>Interface, Inc.,</summary>
        [Description("Interface")]
        Interface = 59,

        /// <summary>Sherborne Sensors, Ltd.,</summary>
        [Description("Sherborne Sensors Limited")]
        Sherborne = 60,

        /// <summary>Metra Mess- und Frequenztechnik Radebeul</summary>
        [Description("Metra Mess-und Frequenztechnik Radebeul")]
        Metra = 61,

        /// <summary>Ametek Denmark A/S</summary>
        [Description("Ametek Denmark A/S")]
        Ametek = 62,

        /// <summary>Mettler-Toledo GmbH Process Analytics</summary>
        [Description("Mettler-Toledo GmbH Process Analytics")]
        MettlerToledo = 63,

        /// <summary>MTS Systems Corporation</summary>
        [Description("MTS Systems Corp.")]
        MTSSystems = 64,

        /// <summary>Viatran Corporation</summary>
        [Description("Viatran Corporation")]
        Viatran = 65,

        /// <summary>Sinocera Piezotronics, Inc.</summary>
        [Description("Sinocera Piezotronics")]
        Sinocera = 66,

        /// <summary>MSC Automotive Ltd</summary>
        [Description("MSC Automotive Ltd")]
        MSC = 67,

        /// <summary>VIP Sensors a division of OMEGA SYSTEMS Technology's,</summary>
        [Description("VIP Sensors")]
        VIPSensors = 68,

        /// <summary>Sensy SA</summary>
        [Description("Sensy SA")]
        SensySA = 69,

        /// <summary>Druck Ltd.</summary>
        [Description("Druck Ltd.")]
        Druck = 70,

        /// <summary>Tokyo Sokkikenkyujo Co., Ltd.</summary>
        [Description("Tokyo Sokki Kenkyujo Co.")]
        TokyoSokkiKenkyujo = 71,

        /// <summary>Connection Technology Center, Inc</summary>
        [Description("Connection Technology Center")]
        Connection = 73,

        /// <summary>BSWA Technology Co., Ltd</summary>
        [Description("BSWA Technology Co.")]
        BSWATech = 74,

        /// <summary>Sensordata Technologies, Inc.</summary>
        [Description("Sensordata Technologies")]
        Sensordata = 75,

        /// <summary>The Pinax Group</summary>
        [Description("The Pinax Group")]
        PinaxGroup = 76,

        /// <summary>Kulite Semiconductor Products, Inc</summary>
        [Description("Kulite Semiconductor Products Inc")]
        KuliteSemi = 77,

        /// <summary>Showa Measuring Instruments Co.,Ltd</summary>
        [Description("Showa Measuring Instruments Co.")]
        Showa = 78,

        /// <summary>CEA SA</summary>
        [Description("CEA")]
        CEA = 79,

        /// <summary>Microtech Gefell GmbH</summary>
        [Description("Microtech Gefell GmbH")]
        Microtech = 80,

        /// <summary>Aikoh Engineering</summary>
        [Description("Aikoh Engineering")]
        Aikoh = 81,

        /// <summary>Studio Technologies, Inc.</summary>
        [Description("Studio Technologies")]
        StudioTech = 82,

        /// <summary>DEWETRON GmbH</summary>
        [Description("Dewetron GmbH")]
        Dewetron = 83,

        /// <summary>NATEC Sensors GmbH</summary>
        [Description("Natec Sensors GmbH")]
        NatecSenso = 84,

        /// <summary>Adcon Telemetry GmbH</summary>
        [Description("Adcon Telemetry GmbH")]
        Adcon = 85,

        /// <summary>LCM Systems Ltd, Cwmbran, NP44 3RN, United Kingdom</summary>
        [Description("LCM Systems Ltd")]
        LCMSystems = 86,

        /// <summary>SVANTEK Sp. z.o.o</summary>
        [Description("SVANTEK Sp. z.o.o")]
        SVANTEKSpz = 87,

        /// <summary>Streamline Automation</summary>
        [Description("Streamline Automation")]
        Streamline = 88,

        /// <summary>NTI AG, Xamax</summary>
        [Description("NTI AG")]
        NTIAG = 89,

        /// <summary>Ridgetop Group, Inc.</summary>
        [Description("Ridgetop Group Inc.")]
        Ridgetop = 90,

        /// <summary>Fenda Technology</summary>
        [Description("Fenda Technology Ltd.")]
        FendaTech = 91,

        /// <summary>ACAM</summary>
        [Description("A.S.T. Agewandte System Technik GmbH")]
        ASTAgewand = 92,

        /// <summary>Monitran Ltd.</summary>
        [Description("Monitran")]
        Monitran = 93,

        /// <summary>Test GmbH</summary>
        [Description("Test GmbH")]
        TestGmbh = 94,

        /// <summary>ACO Co., Ltd.</summary>
        [Description("ACO")]
        ACO = 95,

        /// <summary>B&amp;W Sensing Technologies / Altex Industries, Inc.</summary>
        [Description("B&W Sensing Technologies")]
        BWSensingTech = 96,

        /// <summary>ETH-messtechnik gmbh</summary>
        [Description("ETH-messtechnik gmbh")]
        ETHMesstechnik = 97,

        /// <summary>Proctor &amp; Chester Measurements Ltd</summary>
        [Description("Proctor & Chester Measurements Ltd")]
        ProctorChesterMeasurements = 98,

        /// <summary>HEAD acoustics GmbH</summary>
        [Description("HEAD acoustics GmbH")]
        HEADAcoustics = 99,

        /// <summary>LLC GlobalTest</summary>
        [Description("LLC GlobalTest")]
        LLCGlobalTest = 100,

        /// <summary>L.S. Starrett Company, USA</summary>
        [Description("L.S. Starrett Company")]
        LSStarrett = 101,

        /// <summary>tecsis LP</summary>
        [Description("tecsis LP")]
        TecsisLP = 102,

        /// <summary>YMC Piezotronics Inc.</summary>
        [Description("YMC Piezotronics")]
        YMCPiezotronics = 103,

        /// <summary>Sentek Dynamics</summary>
        [Description("Sentek Dynamics")]
        SentekDynamics = 104,

        /// <summary>IPETRONIK GmbH &amp; Co.KG</summary>
        [Description("IPETRONIK GmbH & Co.KG")]
        IPETRONIKG = 105,

        /// <summary>Dewesoft d.o.o.</summary>
        [Description("Dewesoft d.o.o.")]
        Dewesoft = 106,

        /// <summary>Tovey Engineering Inc</summary>
        [Description("Tovey Engineering Inc")]
        ToveyEngineering = 107,

        /// <summary>Ashcroft Inc</summary>
        [Description("Ashcroft Inc")]
        Ashcroft = 108,

        /// <summary>ETAS GmbH</summary>
        [Description("ETAS")]
        ETAS = 1097,

        /// <summary>Baker Calling</summary>
        [Description("Baker-Calling")]
        BakerCalling = 1098,

        /// <summary>ME-Messsysteme GmbH</summary>
        [Description("ME-Messsysteme GmbH")]
        MEMesssysteme = 1099,

        /// <summary>Nakamura Mfg.Co., Ltd.</summary>
        [Description("Nakamura Mfg.Co.")]
        Nakamura = 1100,

        /// <summary>yurbuds Sport Earphones by Koss Corp.</summary>
        [Description("yurbuds Sport Earphones")]
        YurbudsSport = 1101,

        /// <summary>Siemens Digital Industries Software / LMS Test.Lab</summary>
        [Description("Siemens Digital Industries Software ")]
        Siemens = 1103,

        /// <summary>UNIPULSE Corporation</summary>
        [Description("UNIPULSE Corporation")]
        UNIPULSE = 1104,

        /// <summary>EnvyLogic Co.</summary>
        [Description("EnvyLogic Co.")]
        Envylogic = 1105,

        /// <summary>Dynamic Systems Inc</summary>
        [Description("Dynamic Systems Inc")]
        DynamicSystem = 1106,

        /// <summary>DongHua Testing Technology Co.</summary>
        [Description("DongHua Testing Technology Co.")]
        DonghuaTesting = 1107,

        /// <summary>CSM GMBH</summary>
        [Description("CSM GmbH")]
        CSM = 1108,

        /// <summary>General Motors</summary>
        [Description("General Motors")]
        GeneralMotors = 1109,

        /// <summary>Druck- und Durchflussmessung</summary>
        [Description("Druck-und Durchflussmessung")]
        Druckund = 1110,

        /// <summary>DPA Microphones A/S</summary>
        [Description("DPA Microphones A/S")]
        DPA = 1111,

        /// <summary>Veridt Ltd.</summary>
        [Description("Veridt")]
        Veridt = 1112,

        /// <summary>Valens Semiconductor Ltd.</summary>
        [Description("Valens Semiconductor Ltd.")]
        ValensSemi = 1113,

        /// <summary>MICRO-EPSILON MESSTECHNIK GmbH &amp; Co. KG</summary>
        [Description("MICRO-EPSILON MESSTECHNIK GmbH & Co. KG")]
        MICROEPSILON = 1115,

        /// <summary>acam-messelectronic gmbh</summary>
        [Description("acam-messelectronic gmbh")]
        AcamMessel = 1116,

        /// <summary>SKC Audio</summary>
        [Description("SKC Audio")]
        SKCAudio = 1117,

        /// <summary>SIMTEC Elektronik GmbH</summary>
        [Description("SIMTEC Elektronik GmbH")]
        SIMTEC = 1119,

        /// <summary>DJB Instruments</summary>
        [Description("DJB Instruments")]
        DJBInstruments = 1120,

        /// <summary>PMT GmbH</summary>
        [Description("PMT GmbH")]
        PMT = 1889,

        /// <summary>PRÜFTECHNIK Dieter Busch AG</summary>
        [Description("PRÜFTECHNIK Dieter Busch AG")]
        PRFTECHNIK = 2524,

        /// <summary>OOO L Card</summary>
        [Description("OOO L Card")]
        OOOLCard = 2614,

        /// <summary>Danisense</summary>
        [Description("Danisense")]
        Danisense = 2718,

        /// <summary>Humanetics Innovative Solutions</summary>
        [Description("Humanetics Innovative Solutions")]
        Humanetics = 3123,

        /// <summary>Oetiker Schweiz AG</summary>
        [Description("Oetiker Schweiz AG")]
        OetikerSchweiz = 3450,

        /// <summary>HAINBUCH GmbH SPANNENDE TECHNIK</summary>
        [Description("HAINBUCH GmbH SPANNENDE TECHNIK")]
        HAINBUCH = 3528,

        /// <summary>HBK Hottinger Brüel &amp; Kjær A/S</summary>
        [Description("HBK Hottinger Brüel & Kjær A/S")]
        HBKHotting = 3661,

        /// <summary>Nanotok LLC</summary>
        [Description("Nanotok LLC")]
        Nanotok = 3824,

        /// <summary>MegaSig LLC</summary>
        [Description("MegaSig")]
        Megasig = 4642,

        /// <summary>G-SNS GmbH</summary>
        [Description("G-SNS GmbH")]
        GSNS = 5040,

        /// <summary>Opus-Two ICS Pty Ltd</summary>
        [Description("Opus-Two ICS")]
        OpusTwoICS = 5154,

        /// <summary>MinebeaMitsumi Inc.</summary>
        [Description("MinebeaMitsumi Inc.")]
        MinebeaMitsumi = 5346,

        /// <summary>Duerr Somac GmbH</summary>
        [Description("Duerr Somac GmbH")]
        DuerrSomac = 5688,

        /// <summary>HANGZHOU CRYSOUND ELECTRONICS CO.,LTD</summary>
        [Description("HANGZHOU CRYSOUND ELECTRONICS CO.")]
        HangzhouCrysound = 5872,

        /// <summary>CHENGDU CAIC ELECTRONICS CO.LTD</summary>
        [Description("CHENGDU CAIC ELECTRONICS CO.")]
        ChengduCAIC = 6457,

        /// <summary>Siemens AG</summary>
        [Description("Siemens AG")]
        SiemensAG = 6644,

        /// <summary>Messotron GmbH &amp; Co. KG</summary>
        [Description("Messotron GmbH & Co. KG")]
        Messotron = 6893,

        /// <summary>Shandong Liensi Intelligent Technology Co.,Ltd</summary>
        [Description("Shandong Liensi Intelligent Technology Co.")]
        ShandongLiensi = 6900,

        /// <summary>X-SENSORS AG</summary>
        [Description("X-SENSORS AG")]
        XSENSORSAG = 7857,

        /// <summary>THE 3RD INSTITUTE OF CHINA ELECTRONICS
        /// TECHNOLOGY GROUP CORPORATION</summary>
        [Description("THE 3RD INSTITUTE OF CETC")]
        The3rdInstitudeOfCETC = 7866,

        /// <summary>Scati Labs ApS</summary>
        [Description("Scati Labs")]
        ScatiLabs = 8163,

        /// <summary>Beijing ShengAnChuang Acoustic Equipment co</summary>
        [Description("Beijing ShengAnChuang Acoustic Equipment co.")]
        BeijingShengAnChuang = 9213,

        /// <summary>Omega Engineering Inc.</summary>
        [Description("Omega Engineering Inc.")]
        Omega = 9406,

        /// <summary>Stankowitz Test Equipment GmbH</summary>
        [Description("Stankowitz Test Equipment GmbH")]
        Stankowitz = 9588,

        /// <summary>MecSense Messtechnik GmbH &amp; Co.KG</summary>
        [Description("MecSense Messtechnik GmbH")]
        MecsenseMesstechnik = 9914,

        /// <summary>mg-sensor GmbH</summary>
        [Description("mg-sensor GmbH")]
        mgSensor = 10156,

        /// <summary>Schneider Electric Energy SAS</summary>
        [Description("Schneider Electric")]
        Schneider = 10429,

        /// <summary>Hangzhou Aihua Instruments Co.,Ltd.</summary>
        [Description("Hangzhou Aihua Instruments Co.")]
        HangzhouAihua = 10700,

        /// <summary>SENTHER TECHNOLOGIES CORP</summary>
        [Description("SENTHER TECHNOLOGIES")]
        SENTHERTEC = 10799,

        /// <summary>STS Sensor-Technik Sirnach AG</summary>
        [Description("STS Sensor Technik Sirnach AG")]
        STSSensor = 10874,

        /// <summary>Delta Solutions, LLC</summary>
        [Description("Delta Solutions LLC")]
        DeltaSolutions = 11418,

        /// <summary>Mantracourt Electronics Ltd</summary>
        [Description("Mantracourt Electronics Ltd")]
        Mantracourt = 11699,

        /// <summary>Fatri-UTC.Inc</summary>
        [Description("Fatri-UTC.Inc")]
        FatriUTC = 12081,

        /// <summary>NETLINK ICT ApS</summary>
        [Description("NETLINK ICT ")]
        NETLINKICT = 12377,

        /// <summary>TrigasDM GmbH</summary>
        [Description("TrigasDM GmbH")]
        Trigasdm = 12385,

        /// <summary>Trafag AG</summary>
        [Description("Trafag AG")]
        TrafagAG = 12486,

        /// <summary>Delta Computers LLC.</summary>
        [Description("Delta Computers LLC.")]
        DeltaComputers = 14599,

        /// <summary>Flintec</summary>
        [Description("Flintec")]
        Flintec = 14908,

        /// <summary>Soundtec GmbH</summary>
        [Description("Soundtec GmbH")]
        Soundtec = 15095,

        /// <summary>Silicon Designs</summary>
        [Description("Silicon Designs")]
        SiliconDesigns = 15328,

        /// <summary>Snorble GmbH</summary>
        [Description("Snorble")]
        Snorble = 15504,

        /// <summary>HITEC Sensor Developments Ltd</summary>
        [Description("HITEC Sensor Developments")]
        HITECSensor = 15514,

        /// <summary>WHITEvoid GmbH</summary>
        [Description("WHITEvoid GmbH")]
        Whitevoid = 15548,

        /// <summary>VALCOM CO.,LTD.</summary>
        [Description("VALCOM CO.")]
        VALCOM = 15913,

        /// <summary>Unity Surveillance JV FZ-LLC</summary>
        [Description("Unity Surveillance")]
        UnitySurveillance = 16172,

        /// <summary>ZETLAB Company Ltd Liability Co.</summary>
        [Description("ZETLAB Company")]
        ZETLAB = 16284,
    }

    /// <summary>
    /// Specifies the DataType of a TEDS property.
    /// </summary>
    public enum TEDSPropertyDataType
    {
        /// <summary>Date</summary>
        Date,
        /// <summary>UnInt</summary>
        UnInt,
        /// <summary>Bit_Digit</summary>
        Bit_Digit,
        /// <summary>BitBin</summary>
        BitBin,
        /// <summary>Chr5</summary>
        Chr5,
        /// <summary>ASCII</summary>
        ASCII,
        /// <summary>Unicode</summary>
        Unicode,
        /// <summary>String5</summary>
        String5,
        /// <summary>String7</summary>
        String7,
        /// <summary>String16</summary>
        String16,
        /// <summary>ConRelRes</summary>
        ConRelRes,
        /// <summary>ConRes</summary>
        ConRes,
        /// <summary>Single</summary>
        Single,
        /// <summary>Enum</summary>
        Enum
    }

    /// <summary>
    /// Specifies how the property is accessed.
    /// </summary>
    public enum TEDSPropertyAccessLevel
    {
        /// <summary>
        /// Members have no explicit values, so they are numbered 0, 1 and 2 in this order, and
        /// reordering them changes what a stored or marshaled integer means.
        /// </summary>
        ID,
        Cal,
        Usr
    }

    /// <summary>
    /// Specifies the IEEE-1451.4 versions for Calibration TEDS, 
    /// one release with a TEDS version and one without.
    /// </summary>
    public enum TEDSVersion
    {
        /// <summary>v0.9.6 - no version field in TEDS</summary>
        v0p9,
        /// <summary>v0.9.7 or later</summary>
        v1p0
    }
}

namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// Specifies the sets of properties included in a calibration TEDS.
    /// </summary>
    public enum TEDSCalSet
    {
        /// <summary>Electrical Transducer Properties</summary>
        Electrical,
        /// <summary>Physical Transducer Properties</summary>
        Pysical
    }
}
