using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Globalization;
using System.Windows;



namespace OpalCalc {
    public class RPN {
        public string[] rpn;
        public string rpnString;
        public string diagString;
        double[] values;
        string[] stack;
        int rpnIndex;
        public int rpnSize;
        int stackIndex;

        Dictionary<string, UnitInfo> units;
        Dictionary<string, fdata> builtinFuncs;
        Dictionary<string, fdata> customFuncs;
        Dictionary<string, opinfo> ops;
        Dictionary<string, udata>[] ansUnits;

        public string woof = "";

        public RPN(ref Dictionary<string, UnitInfo> units, ref Dictionary<string, fdata> builtinFuncs, ref Dictionary<string, fdata> customFuncs) {
            this.units = units;
            this.customFuncs = customFuncs;
            this.builtinFuncs = builtinFuncs;
            extraInitialization();
        }

        public RPN() {
            this.units = new Dictionary<string, UnitInfo>();
            this.builtinFuncs = new Dictionary<string, fdata>();
            this.customFuncs = new Dictionary<string, fdata>();
            extraInitialization();
        }

        void extraInitialization() {
            ops = new Dictionary<string, opinfo>();

            ops.Add("||", new opinfo(3, true, true));
            ops.Add("&&", new opinfo(4, true, true));
            ops.Add("|", new opinfo(5, true, true));
            ops.Add("&", new opinfo(7, true, true));
            ops.Add("!=", new opinfo(8, true, true));
            ops.Add("==", new opinfo(8, true, true));
            ops.Add("<=", new opinfo(9, true, true));
            ops.Add(">=", new opinfo(9, true, true));
            ops.Add("<", new opinfo(9, true, true));
            ops.Add(">", new opinfo(9, true, true));
            ops.Add("<<", new opinfo(10, true, true));
            ops.Add(">>", new opinfo(10, true, true));
            ops.Add("+", new opinfo(11, true, true));
            ops.Add("-", new opinfo(11, true, true));
            ops.Add("¬", new opinfo(15, true, false));
            ops.Add("/", new opinfo(20, true, true));
            ops.Add("*", new opinfo(20, true, true));
            ops.Add("^", new opinfo(30, true, true));
            ops.Add("!", new opinfo(50, false, false));
            ops.Add("~", new opinfo(50, false, false));

            int MaxRPN = 1000;
            rpn = new string[MaxRPN];
            stack = new string[MaxRPN];
            values = new double[MaxRPN];
        }

        public static readonly Dictionary<string, string> citricAcid = new Dictionary<string, string>{
                {"1+1", "2"},
                {"2*3.5", "7"},
                {"5/2", "2.5"},
                {"3^2", "9"},
                {"((1+4)*3)^2", "225"},
                {"n = 4 + 1", "5"},
                {"2n + n*2", "20"},
                {"1m + 10cm", "1.1 m"},
                {"bought: £20 oranges + £10 'from tesco", "£30.00"},
                {"50 + 10%", "55"},
                {"5in as cm", "12.7 cm"},
                {"50mb / 10sec", "5 mb/sec"}
        };

        public static readonly Dictionary<string, string> sulphuricAcid = new Dictionary<string, string>{
                {"'''''''''''''''''''''Basics;", ""},
                {"4+4", "8"},
                {"(-3+1)", "-2"},
                {"5+4*3^2", "41"},
                {"2+(-3*2)", "-4"},
                {"2^(-3*2)", "0.015625"},
                {"2^(-1*3)", "0.125"},
                {"2 ^ (-1*- 3)^2", "64"},
                {"2 ^ -(-1* - 3)^2", "0.015625"},
                {"2 ^ -(-1* - 3)*-2", "-0.25"},
                {"-6", "-6"},
                {"2^-3", "0.125"},
                {"-3^2", "-9"},
                {"18/-3^2", "-2"},
                {"6/-2/3", "-1"},
                {"-3*2/4*-3^2/-2/-3-5--3*5", "12.25"},
                {"'''''''''''''''''''''more advanced stuff;", ""},
                {"1 + 1", "2"},
                {"2*2", "4"},
                {"n = cd^2", "25"},
                {"cd = 4 + b", "7"},
                {"b = 3", "3"},
                {"(((4cd)cd)cd)cd", "9,604"},
                {"cd = 5", "5"},
                {"2 + 4 cd + (4) cd", "42"},
                {"(4)cd + cd(4)cd + 2(4)2 + 2(cd)2 + cd(cd)cd + 2atan2(1,1)", "282.5708"},
                {"n + (500n×(3n^2n))^0.5 + 50n + n", "25,506.146"},
                {"afunc(x,y) = x+y+1", "<function>"},
                {"afunc(2,2)", "5"},
                {"£50 + £20 + 40 cm + 8 oranges + 20 dingbats", "£138.00 <warning: mixed types>"},
                {"angle = 1/8 of a turn", "0.125"},
                {"x = tsin(angle)", "0.70710678"},
                {"y = tcos(angle)", "0.70710678"},
                {"34 + 32*(34/5 + 3*(456 + (70 + 50 + sqrt(5) x/y) - 65) + 56 + x) + 67", "51,403.89"},
                {"rsin(0.125pi*2)", "0.70710678"},
                {"tsin(0.125)", "0.70710678"},
                {"top level 1.0(1.1(1.2(1.3(2.0(2.1(2.2(2.3 deeply nested)2.2)2.1)2.0)1.3)1.2)1.1)1.0 top level", "578.23762"},
                {"sqrt(9)! + 4! + cd!", "150"},
                {"5E3 + 5E+3 + 5E-3", "10,000.005"},
                {"2^cd^3_4", "7.5"},
                {"ofunc(x,y) = sin(x) + log10(y/2) + 5", "<function>"},
                {"ofunc(3,4)^2", "29.616997"},
                {"'''''''''''''''''''''Filter English words;", ""},
                {"40oranges + 10", "50"},
                {"40 oranges plus20apples", "60"},
                {"hello; 20", "20"},
                {"20 + 40'woof", "60"},
                {"30 apples m + 20", "50"},
                {"10", "10"},
                {"20 orange ans", "20"},
                {"50 to harry + 5", "55"},
                {"t = 5", "5"},
                {"5 cherry plus t", "10"},
                {"5 + cherry t", "5"},
                {"5 + t dan's  (and) + 20", "30"},
                {"app(500)", "5,000"},
                {"app2(500)", "500"},
                {"app = 10", "10"},
                {"2app(500)", "10,000"},
                {"atan2(5,6)", "0.87605805"},
                {"2atan(5/6)", "1.3894766"},
                {"2atan2(5,6)", "1.7521161"},
                {"app2 applets", ""},
                {"2app applets", "20"},
                {"2applets", "2"},
                {"2app2", "2"},
                {"2applets2", "2"},
                {"5 + orange t", "5"},
                {"5 + orange pi", "5"},
                {"5 + orange 5", "10"},
                {"5 cherry plus pi", "8.1415927"},
                {"5 cherry plus 5", "10"},
                {"5 plus cherry t", "5"},
                {"5 plus cherry pi", "5"},
                {"5 plus cherry 5", "10"},
                {"5 cm + pi", "8.1415927 cm"},
                {"5 cherry  pi", "5"},
                {"'''''''''''''''''''''Percentages;", ""},
                {"(50%)", "0.5"},
                {"((50%))", "0.5"},
                {"50 + 10%", "55"},
                {"(50 + 10%)", "55"},
                {"(10 + 50%)", "15"},
                {"50 + (10)%", "55"},
                {"50% + (10)", "10.5"},
                {"(50%) + 10", "10.5"},
                {"(50) + 10%", "55"},
                {"10% + 50", "50.1"},
                {"5 cm + 10%", "5.5 cm"},
                {"10% + 20%", "30%"},
                {"10%*50%", "5%"},
                {"(90% + 99.1) + 10%", "110"},
                {"10percent", "10%"},
                {"10percent + 20%", "30%"},
                {"na = 20percent + 10% - 20%", "10%"},
                {"na", "10%"},
                {"na*50", "5"},
                {"50 cm*na", "5 cm"},
                {"50*10percent", "5"},
                {"50 cm*10%", "5 cm"},
                {"50 cm*10percent", "5 cm"},
                {"nb = 10%", "10%"},
                {"ans*50", "5"},
                {"bb = 50 + 10%", "55"},
                {"bc = 50*10%", "5"},
                {"nb", "10%"},
                {"bb", "55"},
                {"50 + nb", "55"},
                {"50*nb", "5"},
                {"nb*50", "5"},
                {"10%*50", "5"},
                {"50*10%", "5"},
                {"50*20%", "10"},
                {"50*20% + 10%", "11"},
                {"nb + 10%", "20%"},
                {"5 cm + nb", "5.5 cm"},
                {"nb*50 cm", "5 cm"},
                {"50 cm*nb", "5 cm"},
                {"nc = 10", "10"},
                {"10 + 5 + 10%", "16.5"},
                {"10 + (5 + 10%)", "15.5"},
                {"10 + 5 + nc%", "16.5"},
                {"10 + (5 + nc%)", "15.5"},
                {"10%20", "50%"},
                {"10%20 + 20%", "70%"},
                {"10 + 5%20", "12.5"},
                {"10% of 500", "50"},
                {"tans = 20", "20"},
                {"ans%*50", "10"},
                {"pctest = 4", "4"},
                {"div₁ = pctest!/((50% of pctest!) * (25% of pctest!))*3", "1"},
                {"div₁", "1"},
                {"4 + (10% * 3)", "4.3"},
                {"5 + (200 + 200)%", "25"},
                {"5 + (400)%", "25"},
                {"50 + 3%6 + 1", "76"},
                {"50 + (50%) + 1", "51.5"},
                {"10 + (20 + 20) + 10%", "55"},
                {"1 + (4 * 10%) + 3", "4.4"},
                {"1 + (10%*4) + 3", "4.4"},
                {"1 + (50 + 10%) * 3", "166"},
                {"(50% + 10) + 10%", "11.55"},
                {"(10 + 50%) + 10%", "16.5"},
                {"10 + (50% + 10)", "20.5"},
                {"10 + (10 + 50%) + 1", "26"},
                {"10 + 50% + 20%", "18"},
                {"50 + 2%20", "55"},
                {"10 + 10% * 3", "33"},
                {"4 * 10% + 3", "3.4"},
                {"4 * 3 + 10%", "13.2"},
                {"2^(30*10%)", "8"},
                {"8 + (4 * 3) + 10%", "22"},
                {"(5 + 5)%(10 + 10)", "50%"},
                {"10 + (5 + 5)%(10 + 10)", "15"},
                {"10cm + 10%20", "15 cm"},
                {"10cm + (5 + 5)%(10 + 10)", "15 cm"},
                {"15$%20$", "75%"},
                {"p = 75%", "75%"},
                {"q = 75", "75"},
                {"(15)%(20)", "75%"},
                {"50%(4 + 1)", "1,000%"},
                {"60 usd %80 usd", "75%"},
                {"'''''''''''''''''''''units;", ""},
                {"4 cm", "4 cm"},
                {"4 cm + 1 + 2", "7 cm"},
                {"4 cm + 4 cm", "8 cm"},
                {"(4 cm + 2 cm)", "6 cm"},
                {"(16 cm)", "16 cm"},
                {"(4 cm*4 cm)", "16 cm^2"},
                {"(4 cm*4)", "16 cm"},
                {"(5  cm + 24  mm)", "7.4 cm"},
                {"4*4 cm", "16 cm"},
                {"4 cm*5 cm", "20 cm^2"},
                {"5  cm + 24  mm", "7.4 cm"},
                {"10 cm/10 cm", "1"},
                {"(10m/10 cm) + 5 cm", "105 cm"},
                {"(1 mm*1 mm) + (1 cm*1 cm)", "101 mm^2"},
                {"(1 cm*1 cm) + (1 mm*1 mm)", "1.01 cm^2"},
                {"(1 cm*1 mm) + (1 mm*1 cm)", "0.2 cm^2"},
                {"5 cm *(2 + 4)", "30 cm"},
                {"5 cm *(2 * 3)", "30 cm"},
                {"5 cm *(2 cm + 4 cm)", "30 cm^2"},
                {"5 cm *(2 cm * 3 cm)", "30 cm^3"},
                {"4 cm as km", "0.00004 km"},
                {"4 cm in km", "0.00004 km"},
                {"1 cm*1 cm as  mm", "100 mm <warning: mixed types>"},
                {"1 cm*1 cm as  mm^2", "100 mm^2"},
                {"1 cm*1 cm in  mm^2", "100 mm^2"},
                {"sqrt(4) cm", "2 cm"},
                {"(4^2) cm", "16 cm"},
                {"(16) cm", "16 cm"},
                {"atan2(4,3)*2 cm", "1.2870022 cm"},
                {"atan2(4,3) cm *2 cm", "1.2870022 cm^2"},
                {"(4*5)m/1 cm", "2,000"},
                {"2 + (4*5)m/1 cm", "2,002"},
                {"2 + (20)m/1 cm", "2,002"},
                {"2 + (4*5)m/1 ", "22 m"},
                {"sqrt(4)m/1 cm", "200"},
                {"log10(10)m/1 cm", "100"},
                {"4E4  cm", "40,000 cm"},
                {"4E4 cm + 1", "40,001 cm"},
                {"10 oranges  cm", "10"},
                {"4days*5days", "20 days^2"},
                {"5m³", "5 m³"},
                {"1m² + 1cm", "2 m² <warning: mixed types>"},
                {"5cm*sqrt(4)*4cm", "40 cm^2"},
                {"ans/8cm", "5 cm"},
                {"pow(4,2)*2cm", "32 cm"},
                {"2 + 20m/1cm", "2,002"},
                {"£50 + 40 cm", "£90.00 <warning: mixed types>"},
                {"3 + $5", "$8.00"},
                {"3cm + $5", "8 cm <warning: mixed types>"},
                {"4cm/kg", "4 cm/kg"},
                {"50kg*(1day/12hour)", "100 kg"},
                {"4cm + 3kg", "7 cm <warning: mixed types>"},
                {"50kb/sec*10sec", "500 kb"},
                {"500kb/10sec", "50 kb/sec"},
                {"4cm²*4kg", "16 cm² kg"},
                {"half*4(2) + 4cm", "8 cm"},
                {"100 cm^2 days", "100 cm^2 days"},
                {"4cm + 3cm + (2 + 1*2)cm + sqrt(4)cm", "13 cm"},
                {"sqrt(4)m/1cm", "200"},
                {"5/3£", "£1.67"},
                {"(4cm)*(4cm)*(4cm)", "64 cm^3"},
                {"80cm / (2*2cm)", "20"},
                {"(1,000,000cm^3) / (100cm)", "10,000 cm^2"},
                {"1m^3/100cm", "1 m^2"},
                {"50cm*0.5m", "2,500 cm^2"},
                {"1week / (0.5day + 0.5day)", "7"},
                {"5$ * (1week / 1day)", "$35.00"},
                {"1day / 12hours", "2"},
                {"50mb / 10sec", "5 mb/sec"},
                {"10 cm *1days", "10 cm days"},
                {"ans + 15", "25 cm days"},
                {"4cm", "4 cm"},
                {"4cm*4cm", "16 cm^2"},
                {"4cm*4cm*4cm", "64 cm^3"},
                {"4cm*4kg", "16 cm kg"},
                {"4cm^2 * 4kg^2", "16 cm^2 kg^2"},
                {"5kg/2sec", "2.5 kg/sec"},
                {"4cm^2", "4 cm^2"},
                {"(4cm)^2", "16 cm^2"},
                {"4cm + 2m", "204 cm"},
                {"4m + 2cm", "4.02 m"},
                {"2/cm", "2 /cm"},
                {"room = 10kg * 5m", "50 kg m"},
                {"room", "50 kg m"},
                {"'-----------------variables with units", ""},
                {"n = 5", "5"},
                {"n + 5$", "$10.00"},
                {"n  cm", "5 cm"},
                {"4n  cm", "20 cm"},
                {"q = 4 cm", "4 cm"},
                {"5 q", "20 cm"},
                {"5 + q", "9 cm"},
                {"5 *q", "20 cm"},
                {"d = 5 days + 24 hours", "6 days"},
                {"d", "6 days"},
                {"£3*n", "£15.00"},
                {"£3*6 days", "£18.00 days"},
                {"6days*3£", "£18.00 days"},
                {"£3*5days", "£15.00 days"},
                {"j = 1 cm", "1 cm"},
                {"1 cm*j  cm", "1 cm^3"},
                {"1 cm*j", "1 cm^2"},
                {"sin(4) cm", "-0.7568025 cm"},
                {"ua = 10km", "10 km"},
                {"ub = 10kph", "10 kph"},
                {"ua + ub", "20 km <warning: mixed types>"},
                {"uu = 4cm^2", "4 cm^2"},
                {"3uu / 2cm^2", "6"},
                {"u2 = 4cm", "4 cm"},
                {"3u2 + 2cm", "14 cm"},
                {"'-----------------power", ""},
                {"d = 5", "5"},
                {"2^d^3", "32,768"},
                {"2^5^3", "32,768"},
                {"4^(1 + 2) + 1", "65"},
                {"2^sin(5)", "0.51444036"},
                {"d + (500d*(3d^2d))^0.5 + 50d + d", "1,228.2458"},
                {"2^3^4", "4,096"},
                {"1E-1^2", "0.01"},
                {"(4 + 25%)^2", "25"},
                {"'-----------------globals", ""},
                {"clear ", ""},
                {"50%", "50%"},
                {"5", "5"},
                {"total + 1", "6.5"},
                {"clear", ""},
                {"4", "4"},
                {"5 + 1 cm", "6 cm"},
                {"subtotal", "10 cm"},
                {"Subtotal", "10 cm"},
                {"1", "1"},
                {"3", "3"},
                {"25%", "25%"},
                {"subtotal + 10", "15"},
                {"Total", "17.5 cm"},
                {"total", "17.5 cm"},
                {"averageall", "3.5 cm"},
                {"count", "5"},
                {"'-----------------BASES", ""},
                {"g`10", "16"},
                {"g`1f", "31"},
                {"8`10 + 8`20", "24"},
                {"g`e2a.c8 + 10", "3,636.7813"},
                {"'-----------------TIME", ""},
                {"clear   for datetimes A", ""},
                {"@ 10:00 to 12:51", "02:51:00"},
                {"@ 4am to 4pm", "12:00:00"},
                {"@ 13:06 to 13:18", "00:12:00"},
                {"total for datetimes", "15:03:00"},
                {"total for datetimes as hours", "15.05 hours"},
                {"total for datetimes in hours", "15.05 hours"},
                {"workday = 25 hours", "25 hours"},
                {"time left: workday - total", "9.95 hours"},
                {"time left: workday - total as minutes", "597 minutes"},
                {"time left: workday - total in minutes", "597 minutes"},
                {"@ 10:00 to 12:51 as minutes", "171 minutes"},
                {"@ 10:00 to 12:51 in minutes", "171 minutes"},
                {"clear   for datetimes B", ""},
                {"@(2:51:00 + 00:10:00 + 00:00:10)", "03:01:10"},
                {"@ 3pm to 5pm", "02:00:00"},
                {"@ 10:00 to 10:11", "00:11:00"},
                {"@10:00:00 as minutes", "600 minutes"},
                {"@10:00:00 in minutes", "600 minutes"},
                {"@10/10/10 10:00:00", "Sun 10 Oct 2010 10:00:00"},
                {"@10/10/10 10:00:00 + 1hour", "Sun 10 Oct 2010 11:00:00"},
                {"@10/10/10 10:00:00 - 1hour", "Sun 10 Oct 2010 09:00:00"},
                {"@10/10/10 - 1hour", "Sat 9 Oct 2010 23:00:00"},
                {"@ 11/10/10 - 10/10/10", "1.00:00:00"},
                {"@ 11/10/10 - 10/10/10 - 1hour", "23:00:00"},
                {"@10:10:10", "10:10:10"},
                {"@10:10:10 + 00:00:10", "10:10:20"},
                {"@ 10/10/10", "Sun 10 Oct 2010 00:00:00"},
                {"@10:10", "10:10:00"},
                {"@1/1/10 to 1/1/11", "365.00:00:00"},
                {"@ 10/10/10  to  11/10/10", "1.00:00:00"},
                {"@10/10/10 10:00:00 to 11/10/09", "-364.10:00:00"},
                {"@10/10/10 10:00:00 to 10/10/10 11:00:00", "01:00:00"},
                {"@10:00:00 to 12:00:00", "02:00:00"},
                {"@1.10:00:00 + 1hour as hours", "35 hours"},
                {"@1.10:00:00 + 1hour in hours", "35 hours"},
                {"@ 10:00 - 12:51", "-02:51:00"},
                {"@ 10:00 - 12:51 + 1minute", "-02:50:00"},
                {"@ 10:00 + 2hours", "12:00:00"},
                {"@ 10/10/1500", "<error> - Year must be from 1601 to 9999"},
                {"@4pm to 5pm as minutes", "60 minutes"},
                {"@4pm to 5pm in minutes", "60 minutes"},
                {"hourn = @1:00", "01:00:00"},
                {"hourn + 10", "01:00:10"},
                {"@10/10/2010 - 1.234day", "Fri 8 Oct 2010 18:23:02"},
                {"@1.23day", "1.23 day"},
                {"@6.789day", "6.789 day"},
                {"@4:00:00 *1.1", "04:24:00"},
                {"@4:00:00 *1.001", "04:00:14"},
                {"'-----------------MISC", ""},
                {"log", "log (n,base)"},
                {"pfunc(n) = 2^n", "<function>"},
                {"pfunc(6)", "64"},
                {"tvar = 5", "5"},
                {"tfunc(x) = x + 1", "<function>"},
                {"tfunc = 5", "<error> `tfunc` exists as a stored function"},
                {"bv = 1", "1"},
                {"tfunc2(a,b) = a + b", "<function>"},
                {"tfunc2(bv,bv)", "2"},
                {"tfunc2(bv,bv)cm", "2 cm"},
                {"tfunc2", "tfunc2(a,b) = a+b"},
                {"5 = ", "5"},
                {"$500k", "$500,000.00"},
                {"aof = 2", "2"},
                {"500of2", "1,000"},
                {"half of 5", "2.5"},
                {"5 of half", "2.5"},
                {"half of aof", "1"},
                {"aof of 5", "10"},
                {"5 of aof", "10"},
                {"5 + woof of 10", "15"},
                {"5 + 10 of woof + 10", "25"},
                {"1/4 of 5", "1.25"},
                {"quarter of 5", "1.25"},
                {"10% of 50", "5"},
                {"clear for total", ""},
                {"1 tt", "1"},
                {"totaltime = 4", "4"},
                {"totaltime", "4"},
                {"total tt", "5"},
                {"total ttt", "5"},
                {"d = 10", "10"},
                {"g`1d", "29"},
                {"hello there; testquotevar = 10", "10"},
                {"hello there: testquotevar = 10", "10"},
                {"testquotevar", "10"},
                {"testquotevar = 11'helloworld", "11"},
                {"testquotevar + 1", "12"},
                {"jello(       b) = b + 1", "<function>"},
                {"cvfunc(  ca,    f,   ay,   n  ) = (ca/f)/(1 + ay/f)^n", "<function>"},
                {"cvfunc(1,2,3,4)", "0.0128"},
                {"1/1billion", "1E-009"},
                {"n = - 5", "-5"},
                {"2 - n", "7"},
                {"16/09", "1.7777778"},
                {"5m in cm", "500 cm"},
                {"5in as cm", "12.7 cm"},
                {"5in in cm", "12.7 cm"},
                {"5cm as in", "1.9685039 in"},
                {"5cm in in", "1.9685039 in"},
                {"5in + 5cm", "6.9685039 in"},
                {"5in + 5cm in cm", "17.7 cm"},
                {"$5 as usd", "$5.00"},
                {"$5 in usd", "$5.00"},
                {"jello(4cm)", "5 cm"},
                {"1/3", "0.33333333"},
                {"ans*3", "1"},
                {"(4*0.01/0.01^2)", "400"},
                {"1,000,000cm^3 / 1m", "10,000 cm^2"},
                {"1m^2 as cm^2", "10,000 cm^2"},
                {"tif = 10", "10"},
                {"funclg(tif) = 2pi×tif", "<function>"},
                {"funclgb(x) = 2pi×tif", "<function>"},
                {"funclg(5)", "31.415927"},
                {"funclgb(5)", "62.831853"},
        };


        public static readonly Dictionary<string, string> spain_citricAcid = new Dictionary<string, string>{
                {"1+1", "2"},
                {"2*3,5", "7"},
                {"5/2", "2,5"},
                {"3^2", "9"},
                {"((1+4)*3)^2", "225"},
                {"n = 4 + 1", "5"},
                {"2n + n*2", "20"},
                {"1m + 10cm", "1,1 m"},
                {"bought: £20 oranges + £10 'from tesco", "£30,00"},
                {"50 + 10%", "55"},
                {"5in as cm", "12,7 cm"},
                {"50mb / 10sec", "5 mb/sec"}
        };


        public static readonly Dictionary<string, string> spain_sulphuricAcid = new Dictionary<string, string>{
                {"'''''''''''''''''''''Master;", ""},
                {"1.000", "1.000"},
                {"$50,5", "$50,50"},
                {"50,5$", "$50,50"},
                {"n = cd^2,2", "34,493242"},
                {"cd = 4 + b", "7"},
                {"b = 3", "3"},
                {"cd = 5", "5"},
                {"(4)cd + cd(4)cd + 2(4)2 + 2(cd)2 + cd(cd)cd + 2atan2(1;1)", "282,5708"},
                {"2,2^5^3,3_4,4", "8,7807145"},
                {"£50 + £20 + 40 cm + 8 oranges + 20 dingbats", "£138,00 <warning: mixed types>"},
                {"top level 1,0(1,1(1,2(1,3(2,0(2,1(2,2(2,3 deeply nested)2,2)2,1)2,0)1,3)1,2)1,1)1,0 top level", "578,23762"},
                {"5E3 + 5E+3 + 5E-3", "10.000,005"},
                {"'''''''''''''''''''''Filter English words;", ""},
                {"5 + hello; 1 + 1", "7"},
                {"5 + hello: 1 + 1", "2"},
                {"20 + 40'woof", "60"},
                {"atan2(5;6)", "0,87605805"},
                {"2atan2(5;6)", "1,7521161"},
                {"'''''''''''''''''''''Percentages;", ""},
                {"50,5%", "50,5%"},
                {"(50,5%)", "0,505"},
                {"50,6 + 10%", "55,66"},
                {"50 + 10,5%", "55,25"},
                {"50 + (10,5)%", "55,25"},
                {"10% + 50", "50,1"},
                {"5 cm + 10%", "5,5 cm"},
                {"5,6 cm + 10%", "6,16 cm"},
                {"5,6cm + 10%", "6,16 cm"},
                {"(90% + 99,1) + 10%", "110"},
                {"10,5%*50", "5,25"},
                {"4,5%187,5", "2,4%"},
                {"'''''''''''''''''''''units;", ""},
                {"(1,5 cm*1,5 cm) + (1,5 mm*1,5 mm)", "2,2725 cm^2"},
                {"5,4 cm *(2,3 + 4,2)", "35,1 cm"},
                {"4 cm as km", "0,00004 km"},
                {"2,5 + (4,4*5,3)m/1,2 cm", "1.945,8333"},
                {"4,35E4  cm", "43.500 cm"},
                {"'-----------------variables with units", ""},
                {"n = 5", "5"},
                {"£3*n", "£15,00"},
                {"£3*6 days", "£18,00 days"},
                {"'-----------------globals", ""},
                {"clear ", ""},
                {"50%", "50%"},
                {"5", "5"},
                {"total + 1", "6,5"},
                {"clear", ""},
                {"4", "4"},
                {"5 + 1 cm", "6 cm"},
                {"subtotal", "10 cm"},
                {"1", "1"},
                {"3", "3"},
                {"25%", "25%"},
                {"subtotal + 10", "15"},
                {"total", "17,5 cm"},
                {"averageall", "3,5 cm"},
                {"count", "5"},
                {"'-----------------BASES", ""},
                {"g`e2a,c8 + 10", "3.636,7813"},
                {"'-----------------MISC", ""},
                {"tvar = 5", "5"},
                {"bv = 1", "1"},
                {"5 = ", "5"},
                {"$500k", "$500.000,00"},
                {"aof = 2,5", "2,5"},
                {"500,5of2,5", "1.251,25"},
                {"half of aof", "1,25"},
                {"1/4 of 5", "1,25"},
                {"quarter of 5", "1,25"},
                {"'-----------------TIME", ""},
                {"clear   for datetimes A", ""},
                {"@ 10:00 to 12:51", "02:51:00"},
                {"@ 4am to 4pm", "12:00:00"},
                {"@ 13:06 to 13:18", "00:12:00"},
                {"total for datetimes", "15:03:00"},
                {"total for datetimes as hours", "15,05 hours"},
                {"workday = 25 hours", "25 hours"},
                {"time left: workday - total", "9,95 hours"},
                {"time left: workday - total as minutes", "597 minutes"},
                {"@ 10:00 to 12:51 as minutes", "171 minutes"},
                {"clear   for datetimes B", ""},
                {"@(2:51:00 + 00:10:00 + 00:00:10)", "03:01:10"},
                {"@ 3pm to 5pm", "02:00:00"},
                {"@ 10:00 to 10:11", "00:11:00"},
                {"@10:00:00 as minutes", "600 minutes"},
                {"@10/10/10 10:00:00", "do. 10 oct. 2010 10:00:00"},
                {"@10/10/10 10:00:00 + 1hour", "do. 10 oct. 2010 11:00:00"},
                {"@10/10/10 10:00:00 - 1hour", "do. 10 oct. 2010 09:00:00"},
                {"@10/10/10 - 1hour", "sá. 9 oct. 2010 23:00:00"},
                {"@ 11/10/10 - 10/10/10", "1,00:00:00"},
                {"@ 11/10/10 - 10/10/10 - 1hour", "23:00:00"},
                {"@10:10:10", "10:10:10"},
                {"@10:10:10 + 00:00:10", "10:10:20"},
                {"@ 10/10/10", "do. 10 oct. 2010 00:00:00"},
                {"@10:10", "10:10:00"},
                {"@1/1/10 to 1/1/11", "365,00:00:00"},
                {"@ 10/10/10  to  11/10/10", "1,00:00:00"},
                {"@10/10/10 10:00:00 to 11/10/09", "-364,10:00:00"},
                {"@10/10/10 10:00:00 to 10/10/10 11:00:00", "01:00:00"},
                {"@10:00:00 to 12:00:00", "02:00:00"},
                {"@1,10:00:00 + 1hour as hours", "35 hours"},
                {"@ 10:00 - 12:51", "-02:51:00"},
                {"@ 10:00 - 12:51 + 1minute", "-02:50:00"},
                {"@ 10:00 + 2hours", "12:00:00"},
                {"@ 10/10/1500", "<error> - Year must be from 1601 to 9999"},
                {"@4pm to 5pm as minutes", "60 minutes"},
                {"hourn = @1:00", "01:00:00"},
                {"hourn + 10", "01:00:10"},
                {"hello there: testquotevar = 10", "10"},
                {"testquotevar", "10"}
        };


        void popFromStackToOutput() {
            rpn[rpnIndex] = stack[stackIndex];
            rpnIndex++;
            stackIndex--;
        }

        public string showRPN(RPN rpn) {
            StringBuilder sb = new StringBuilder();

            sb.Append("[\n");
            for (int m = 0; m < rpn.rpnSize; m++) {
                sb.Append(rpn.rpn[m] + "\n");
            }
            sb.Append("]");

            return sb.ToString();
        }

        public void createRPN(string input) {

            GetToken tokens = new GetToken(input, 0, "calc", true, '.', false);

            StringBuilder s = new StringBuilder();
            // a hack to implementing a convincing unary minus operator
            // if there is no previous token, or it is "(", "," or an operator, then change the incoming minus sign "-" to a "¬" sign to represent unary minus
            foreach (string t in tokens) {
                if (t == "-") {
                    if (tokens.oldNonSpaceToken == null || tokens.oldNonSpaceToken == "(" || tokens.oldNonSpaceToken == "," || ops.ContainsKey(tokens.oldNonSpaceToken)) {
                        s.Append("¬");
                        continue;
                    }
                }
                s.Append(t);
            }
            input = s.ToString();

            tokens = new GetToken(input, 0, "calc", true, '.', false);

            rpnIndex = 0;
            stackIndex = -1; // so we always check for stackIndex >= 0 to see if stack contains any items

            StringBuilder sb = new StringBuilder();

            foreach (string t in tokens) {

                if (builtinFuncs.ContainsKey(t) || customFuncs.ContainsKey(t)) {
                    ++stackIndex;
                    stack[stackIndex] = t;
                    continue;
                }

                if (t == ",") {
                    while (stack[stackIndex] != "(") {
                        popFromStackToOutput();
                    }
                    continue;
                }

                if (t == "(") {
                    ++stackIndex;
                    stack[stackIndex] = t;
                    continue;
                }

                if (t == ")") {
                    if (stackIndex < 0) {
                        rpnString = "";
                        rpnSize = 0;
                        return;
                    }

                    while (stack[stackIndex] != "(") {
                        popFromStackToOutput();
                        if (stackIndex < 0) {
                            rpnString = "";
                            rpnSize = 0;
                            return;
                        }
                    }

                    stackIndex--;

                    if (stackIndex > -1) {
                        if (stack[stackIndex].Length > 1 && !ops.ContainsKey(stack[stackIndex])) {
                            popFromStackToOutput();
                        }
                    }
                    continue;
                }

                if (ops.ContainsKey(t)) {
                    while (true) {
                        if (stackIndex < 0 || !ops.ContainsKey(stack[stackIndex])) {
                            break;
                        }
                        string t2 = stack[stackIndex];
                        if (t2 == "¬" && stackIndex >= 1) {
                            if (stack[stackIndex - 1] != "(") {
                                t2 = stack[stackIndex - 1];
                            }
                        }
                        if (ops[t].leftAssociative &&
                            ops[t].precedence > ops[t2].precedence ||
                            !ops[t].leftAssociative &&
                            ops[t].precedence >= ops[t2].precedence ||
                            !ops[t].binaryOp) {
                            break;
                        }
                        popFromStackToOutput();
                    }
                    stackIndex++;
                    stack[stackIndex] = t;
                    continue;
                }

                rpn[rpnIndex] = t;
                rpnIndex++;
            }

            while (stackIndex > -1) {
                popFromStackToOutput();
            }

            s = new StringBuilder();

            for (int m = 0; m < rpnIndex; m++) {
                s.Append(rpn[m] + ",");
            }
            rpnSize = rpnIndex;

            rpnString = s.ToString();
            diagString = sb.ToString();
        }

        double factorial(double n) {
            if (n == (int)n) {
                double ret = 1;
                for (int i = 1; i <= n; i++) {
                    ret *= i;
                }
                return ret;
            }
            else {
                return gamma(n + 1);
            }
        }

        double gamma(double z) {
            double[] p = new double[7];
            p[0] = 1.000000000190015; p[1] = 76.18009172947146; p[2] = -86.50532032941678; p[3] = 24.01409824083091;
            p[4] = -1.231739572450155; p[5] = 1.208650973866179 * 0.001; p[6] = -5.395239384953 * 0.000001;
            double sum = 0;
            for (int k = 1; k < 7; k++) {
                sum += p[k] / (z + k);
            }
            return Math.Sqrt(2 * Math.PI) / z * (p[0] + sum) * Math.Pow(z + 5.5, z + 0.5) * Math.Pow(Math.E, -(z + 5.5));
        }

        double sign(double n) {
            if (n > 0) {
                return 1;
            }
            if (n == 0) {
                return 0;
            }
            return -1;
        }

        double roundm(double n, double order) {
            double m = Math.Pow(10, -order);
            double n2 = Math.Round(n / m);
            return n2 * m;
        }

        double fmod(double n, double nbase) {
            return n - nbase * Math.Floor(n / nbase);
        }

        double tmod(double n, double nbase) {
            return n % nbase;
        }

        double emod(double n, double nbase) {
            return n % nbase + ((n % nbase < 0) ? ((nbase > 0) ? nbase : -nbase) : 0);
        }

        double process3(double a, double b, double c, string op) {
            switch (op) {
            case "around":
                if (a - b > -c && a - b < c) {
                    return 1;
                }
                return 0;
            case "normalize":
                return (a - b) / (c - b);
            }
            return 0;
        }



        double process2(double a, double b, string op) {

            switch (op) {
            case "+":
                return a + b;
            case "-":
                return a - b;
            case "*":
                return a * b;
            case "/":
                return a / b;
            case "^":
                return Math.Pow(a, b);
            case "<":
                if (a < b) {
                    return 1;
                }
                return -1;
            case ">":
                if (a > b) {
                    return 1;
                }
                return -1;
            case "<=":
                if (a <= b) {
                    return 1;
                }
                return -1;
            case ">=":
                if (a >= b) {
                    return 1;
                }
                return -1;
            case "<<":
                return Convert.ToInt32(a) << Convert.ToInt32(b);
            case ">>":
                return Convert.ToInt32(a) >> Convert.ToInt32(b);
            case "==":
                if (a == b) {
                    return 1;
                }
                return -1;
            case "||":
                if (a > 0 || b > 0) {
                    return 1;
                }
                return -1;
            case "&&":
                return a > 0 && b > 0 ? 1 : -1;
            case "!=":
                if (a != b) {
                    return 1;
                }
                return -1;
            case "|":
                return Convert.ToInt32(a) | Convert.ToInt32(b);
            case "&":
                return Convert.ToInt32(a) & Convert.ToInt32(b);
            case "pow":
                return Math.Pow(a, b);
            case "log":
                return Math.Log(a) / Math.Log(b);
            case "root":
                return Math.Pow(a, 1 / b);
            case "roundm":
                return roundm(a, b);
            case "mod":
                return fmod(a, b);
            case "fmod":
                return fmod(a, b);
            case "tmod":
                return tmod(a, b);
            case "emod":
                return emod(a, b);
            case "min":
                if (a < b) {
                    return a;
                }
                return b;
            case "max":
                if (a > b) {
                    return a;
                }
                return b;
            case "average":
                return (a + b) / 2;
            case "ratan2":
                return Math.Atan2(b, a);
            case "tatan2":
                return Math.Atan2(b, a) / (Math.PI * 2);
            case "datan2":
                return Math.Atan2(b, a) * (360 / (Math.PI * 2));
            case "gatan2":
                return Math.Atan2(b, a) * (400 / (Math.PI * 2));

            }
            return 0;
        }

        double process1(double n, string op) {
            switch (op) {
            case "¬":
                return -n;
            case "!":
                return n > 0 ? -1 : 1;
            case "~":
                return ~Convert.ToInt32(n);
            case "sqrt":
                return Math.Sqrt(n);
            case "exp":
                return Math.Exp(n);
            case "log2":
                return Math.Log(n) / Math.Log(2);
            case "log10":
                return Math.Log(n) / Math.Log(10);
            case "ln":
                return Math.Log(n);
            case "sign":
                return sign(n);
            case "abs":
                return Math.Abs(n);
            case "round":
                return Math.Round(n);
            case "floor":
                return Math.Floor(n);
            case "ceil":
                return Math.Ceiling(n);
            case "ceiling":
                return Math.Ceiling(n);
            case "factorial":
                return factorial(n);
            case "f2c":
                return (n - 32) * 5 / 9;
            case "c2f":
                return (n * 9 / 5) + 32;
            case "rcos":
                return Math.Cos(n);
            case "rsin":
                return Math.Sin(n);
            case "rtan":
                return Math.Tan(n);
            case "rcot":
                return 1 / Math.Tan(n);
            case "racos":
                return Math.Acos(n);
            case "rasin":
                return Math.Asin(n);
            case "ratan":
                return Math.Atan(n);
            case "racot":
                return (Math.PI / 2) - Math.Atan(n);
            case "rcosh":
                return (Math.Exp(n) + Math.Exp(-n)) / 2;
            case "rsinh":
                return (Math.Exp(n) - Math.Exp(-n)) / 2;
            case "rtanh":
                return (Math.Exp(n) - Math.Exp(-n)) / (Math.Exp(n) + Math.Exp(-n));
            case "racosh":
                return Math.Log(n + Math.Sqrt((n * n) - 1));
            case "rasinh":
                return Math.Log(n + Math.Sqrt((n * n) + 1));
            case "ratanh":
                return 0.5 * Math.Log((1 + n) / (1 - n));
            case "tsin":
                return Math.Sin(n * Math.PI * 2);
            case "tcos":
                return Math.Cos(n * Math.PI * 2);
            case "ttan":
                return Math.Tan(n * Math.PI * 2);
            case "tasin":
                return Math.Asin(n) / (Math.PI * 2);
            case "tacos":
                return Math.Acos(n) / (Math.PI * 2);
            case "tatan":
                return Math.Atan(n) / (Math.PI * 2);
            case "dsin":
                return Math.Sin(n * Math.PI / 180);
            case "dcos":
                return Math.Cos(n * Math.PI / 180);
            case "dtan":
                return Math.Tan(n * Math.PI / 180);
            case "dasin":
                return Math.Asin(n) * 180 / Math.PI;
            case "dacos":
                return Math.Acos(n) * 180 / Math.PI;
            case "datan":
                return Math.Atan(n) * 180 / Math.PI;
            case "gsin":
                return Math.Sin(n * Math.PI / 200);
            case "gcos":
                return Math.Cos(n * Math.PI / 200);
            case "gtan":
                return Math.Tan(n * Math.PI / 200);
            case "gasin":
                return Math.Asin(n) * 200 / Math.PI;
            case "gacos":
                return Math.Acos(n) * 200 / Math.PI;
            case "gatan":
                return Math.Atan(n) * 200 / Math.PI;
            }
            return 0;
        }

        public string evaluateRPN(string[] rpn, int rpnSize) {
            int di = 0;
            string t;

            for (int i = 0; i < rpnSize; i++) {
                t = rpn[i];

                if (ops.ContainsKey(t)) {
                    if (ops[t].binaryOp) {
                        double val = process2(values[di - 2], values[di - 1], t);
                        di -= 2;
                        values[di] = val;
                        ++di;
                    }
                    else {
                        double val = process1(values[di - 1], t);
                        --di;
                        values[di] = val;
                        ++di;
                    }
                }
                else if (builtinFuncs.ContainsKey(t)) {
                    double val = 0;
                    if (builtinFuncs[t].numParams == 1) {
                        val = process1(values[di - 1], t);
                    }
                    else if (builtinFuncs[t].numParams == 2) {
                        val = process2(values[di - 2], values[di - 1], t);

                    }
                    else if (builtinFuncs[t].numParams == 3) {
                        val = process3(values[di - 3], values[di - 2], values[di - 1], t);
                    }
                    di -= builtinFuncs[t].numParams;
                    values[di] = val;
                    ++di;
                }
                else {
                    rpn[i] = rpn[i].Replace("⋿", "E");
                    values[di] = Convert.ToDouble(rpn[i], CultureInfo.InvariantCulture);
                    ++di;
                }
            }

            if (di > 1) {
                return "<error>";
            }

            return "" + values[0];
        }

        public string showAnsUnitsDictionaries(Dictionary<string, udata>[] ansUnits) {
            StringBuilder sb = new StringBuilder();

            for (int n = 0; n < ansUnits.Length; n++) {
                sb.Append("Dictionary: " + n + " (keys: " + ansUnits[n].Keys.Count + ")" + "\n");
                if (ansUnits[n].Keys.Count > 0) {
                    foreach (string k in ansUnits[n].Keys) {
                        sb.Append(" ___ Key: " + k + "_" + ansUnits[n][k].specificType + "_" + ansUnits[n][k].degree + "\n");
                    }
                    sb.Append("\n");
                }
            }
            return sb.ToString();
        }

        public Dictionary<string, udata> cloneDictionary(Dictionary<string, udata> d) {
            Dictionary<string, udata> clone = new Dictionary<string, udata>();
            foreach (string k in d.Keys) {
                clone.Add(k, new udata(d[k].degree, d[k].specificType));
            }
            return clone;
        }

        public int countNonzeroUnits(Dictionary<string, udata> ansUnit) {
            int count = 0;
            foreach (string k in ansUnit.Keys) {
                if (ansUnit[k].degree != 0) {
                    count++;
                }
            }
            return count;
        }

        public bool unitTypesEqual(Dictionary<string, udata> a, Dictionary<string, udata> b) {

            if (countNonzeroUnits(a) != countNonzeroUnits(b)) {
                return false;
            }

            foreach (string k in a.Keys) {
                if (!(a[k].degree == 0 && !b.ContainsKey(k))) {
                    if (!b.ContainsKey(k)) {
                        return false;
                    }
                    else {
                        if (b[k].degree != a[k].degree) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public Dictionary<string, udata> discoverUnitType(ref bool mixedMeasures) {
            if (rpnSize == 0) {
                return new Dictionary<string, udata>();
            }

            ansUnits = new Dictionary<string, udata>[rpnSize];

            for (int i = 0; i < rpnSize; i++) {
                ansUnits[i] = new Dictionary<string, udata>();
            }

            StringBuilder sb = new StringBuilder();

            int di = 0;

            for (int i = 0; i < rpnSize; i++) {
                if (ops.ContainsKey(rpn[i])) {
                    if (rpn[i] == "^") {
                        if (di < 2) {
                            return new Dictionary<string, udata>();
                        }

                        Dictionary<string, udata> clone = new Dictionary<string, udata>(ansUnits[di - 2]);
                        // The power multiplies each unit's degree; one that is not a plain number,
                        // or leaves a degree that is not whole, leaves the units unknown.
                        double power;
                        bool known = double.TryParse(rpn[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out power);
                        foreach (string k in clone.Keys) {
                            double degree = ansUnits[di - 2][k].degree * power;
                            if (!known || degree != Math.Floor(degree)) {
                                return new Dictionary<string, udata>();
                            }
                            ansUnits[di - 2][k].degree = (int)degree;
                        }
                    }

                    else if (!ops[rpn[i]].binaryOp) {
                        di++;
                    }
                    else {
                        if (di < 2) {
                            return new Dictionary<string, udata>();
                        }
                        foreach (string k in ansUnits[di - 1].Keys) {
                            if (rpn[i] == "*" || rpn[i] == "/" ) {
                                if (!ansUnits[di - 2].ContainsKey(k)) {
                                    ansUnits[di - 2].Add(k, new udata(0, ""));
                                }

                            }

                            if (rpn[i] == "*") {
                                sb.Append("\n********************** " + i + ":\n" + showAnsUnitsDictionaries(ansUnits));
                                ansUnits[di - 2][k].degree += ansUnits[di - 1][k].degree;
                                if (ansUnits[di - 2][k].specificType == "") {
                                    ansUnits[di - 2][k].specificType = ansUnits[di - 1][k].specificType;
                                }
                                if (ansUnits[di - 2][k].degree == 0) {
                                    ansUnits[di - 2].Remove(k);
                                }
                            }



                            if (rpn[i] == "/") {
                                sb.Append("\n////////////////////// " + i + ":\n" + showAnsUnitsDictionaries(ansUnits));
                                ansUnits[di - 2][k].degree -= ansUnits[di - 1][k].degree;
                                if (ansUnits[di - 2][k].specificType == "") {
                                    ansUnits[di - 2][k].specificType = ansUnits[di - 1][k].specificType;
                                }
                                if (ansUnits[di - 2][k].degree == 0) {
                                    ansUnits[di - 2].Remove(k);
                                }
                            }

                            if (rpn[i] == "+" || rpn[i] == "-") {
                                sb.Append("\n++++++++++++++++++++++ " + i + ":\n" + showAnsUnitsDictionaries(ansUnits));
                                if (unitTypesEqual(ansUnits[di - 2], ansUnits[di - 1]) == false) {
                                    if (ansUnits[di - 2].Count != 0) {
                                        mixedMeasures = true;
                                    }
                                }

                                // if the left operand has no units, take the right operand's units
                                if (ansUnits[di - 2].Count == 0 && ansUnits[di - 1].Count > 0) {
                                    ansUnits[di - 2] = cloneDictionary(ansUnits[di - 1]);
                                }
                            }
                        }
                    }
                    di--;
                    ansUnits[di].Clear();
                }
                else if (builtinFuncs.ContainsKey(rpn[i])) {

                    di -= builtinFuncs[rpn[i]].numParams - 1;
                }
                else if (customFuncs.ContainsKey(rpn[i])) {

                    di -= customFuncs[rpn[i]].numParams - 1;
                }
                else {
                    if (units.ContainsKey(rpn[i])) {
                        string s = units[rpn[i]].Measure.ToString();
                        ansUnits[di].Add(s, new udata(1, rpn[i]));
                    }

                    di++;
                }
                sb.Append("\n------------------------ " + i + ":\n" + showAnsUnitsDictionaries(ansUnits));
            }

            sb.Append("\n------------------------ " + rpnSize + ":\n" + showAnsUnitsDictionaries(ansUnits));

            return ansUnits[0];
        }
    }


}
