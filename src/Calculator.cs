using System;
using System.Collections.Generic;
using System.IO;

namespace OpalCalc
{
    /// <summary>The custom number notation that the notation window edits.</summary>
    public class CustomNotation
    {
        public string notation = "Auto";
        public bool paddingDec;
        public bool paddingMaj;
        public int padleft;
        public int padright;
        public char padsymbol = '0';
        public bool removeExcessZeros = true;
        public string tcomma = ",";
        public string roundMode = "Round";
        public int roundPlace = 8;
        public int sciDecThreshold = 9;
        public int sciMajThreshold = 15;
    }

    /// <summary>The engine behind the sheet: each line of the text gets its answer in answerWhole.</summary>
    public partial class Calculator
    {
        public static bool debugToDisk = false;

        public int maxCycles;
        public bool autoSavePrefsOnExit;
        public bool hkcShowHide;
        public string hkShowHide;
        public bool closeToTray;
        public bool clearToTray;
        public bool usePCsymbols;
        public bool useProgrammerSyntax;
        public bool useModulusSyntax;
        public string angleMode;
        public string saveMode;
        public bool updateLessOftenForLiveTimes;
        public bool UTCin;
        public bool UTCout;
        public bool useCurlyBrackets;
        public bool addSpacesBetweenOps;
        public bool addSpacesBetweenMDOps;
        public bool xAsMult;
        public bool hashAsPlus;
        public bool useConstantsUnits;
        public bool caseSensitiveCustomVars;
        public bool useSpecialVars;
        public bool forcePeriodAsDecimalPoint;
        public bool autoloadStartup;
        public bool logToDisk;
        public bool oneInstance;
        public bool winStartup;
        public int numberBase;
        public string dollarType;
        public string defaultOutputCurrency;
        public bool dontContactWeb;
        public string mathNotationSet;
        public bool shownXmessage;
        public string colourProfile;
        public double textSaturation;
        public double GUISaturation;
        public string defaultOutputTimeUnit;
        public string dateTimeOutputFormat;
        public CustomNotation mathCustomNotation = new CustomNotation();

        public ColourProfile colours = new ColourProfile();
        public string userPath;
        public string homepage = "http://www.calc-vendor.example/software/opalcalc";
        public string updatePage = "http://www.calc-vendor.example/software/opalcalc/opalc_full_install.html";
        public bool demo;

        public Dictionary<string, UnitInfo> units = new Dictionary<string, UnitInfo>();
        public Dictionary<string, odata> operators = new Dictionary<string, odata>();
        public Dictionary<string, fdata> builtinFuncs = new Dictionary<string, fdata>();
        public Dictionary<string, vdata> builtinConstants = new Dictionary<string, vdata>();
        public HashSet<string> builtinSpecial = new HashSet<string>();
        public HashSet<string> operatorWords = new HashSet<string>();
        public HashSet<string> datetimeWords = new HashSet<string>();
        public Dictionary<string, fdata> customFuncs = new Dictionary<string, fdata>();
        public Dictionary<string, vdata> customStoredVars = new Dictionary<string, vdata>();
        public Dictionary<string, vdata> customTempVars = new Dictionary<string, vdata>();

        public string[] answerWhole = new string[] { "" };
        public string help = "";
        public bool rememberToAddToGUImenu;
        public bool cycleMaxWarning;
        public bool dailyTimer;
        public bool updateOutputTimer;
        public string currenciesUpdated = "";
        public char pointSymbol = '.';
        public char functionSeperatorSymbol = ',';

        public Calculator()
        {
            userPath = userFolder();
            resetCalcDefaults();
        }

        /// <summary>The user folder, ending in a separator; made when missing.</summary>
        public static string userFolder()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calc") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        public void resetCalcDefaults()
        {
            maxCycles = 10;
            autoSavePrefsOnExit = true;
            hkcShowHide = false;
            hkShowHide = "Q, Control, Alt";
            closeToTray = false;
            clearToTray = false;
            usePCsymbols = false;
            useProgrammerSyntax = false;
            useModulusSyntax = false;
            angleMode = "Radians";
            saveMode = "Over 200 chars + files";
            updateLessOftenForLiveTimes = false;
            UTCin = false;
            UTCout = false;
            useCurlyBrackets = false;
            addSpacesBetweenOps = false;
            addSpacesBetweenMDOps = false;
            xAsMult = true;
            hashAsPlus = false;
            useConstantsUnits = true;
            caseSensitiveCustomVars = false;
            useSpecialVars = true;
            forcePeriodAsDecimalPoint = false;
            autoloadStartup = true;
            logToDisk = false;
            oneInstance = false;
            winStartup = false;
            numberBase = 10;
            dollarType = "usd";
            defaultOutputCurrency = "auto";
            dontContactWeb = false;
            mathNotationSet = "Auto";
            shownXmessage = false;
            colourProfile = "Snow";
            textSaturation = 0;
            GUISaturation = 0;
            defaultOutputTimeUnit = "auto";
            dateTimeOutputFormat = "F";
            mathCustomNotation = new CustomNotation();
        }

        public void createAnswers(string text)
        {
            answerWhole = new string[text.Split('\n').Length];
            for (int i = 0; i < answerWhole.Length; i++) { answerWhole[i] = ""; }
        }

        public string returnLastNonBlankAnswer(int line) { return ""; }
        public string convertTokenToHelp(string token) { return ""; }
        public void create_custom_stored_user_vars_from_userVariable() { }
        public void setSymbolsBasedOnCulture(bool forcePeriod) { }
    }
}
