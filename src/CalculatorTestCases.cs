/*
 * Expected-result tables for the calculator. Each public static read-only dictionary maps one
 * input line, as typed, to the exact text the calculator should show for it. Each table targets
 * one setting or locale, such as a notation style, time unit, date format, UTC handling, number
 * base, display currency or regional separators. Many entries depend on other entries in the same
 * table through stored names, ans and total, so a table stands for one sheet in its listed order
 * rather than a bag of independent pairs. An expected value of "" marks a line that should show
 * nothing, such as a clear command or a line that is all comment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>
    /// The class holds only data: each member is a Dictionary&lt;string, string&gt; filled by a
    /// collection initializer. Initializers call Add, so two equal keys in one table throw an
    /// ArgumentException while the type initializes, and that reaches callers as a
    /// TypeInitializationException on first use of any table. Repeated inputs inside one table are
    /// therefore written with different spacing, as "clear", "clear " and "clear   ", or "citest "
    /// and "citest  ". readonly fixes only the field reference, and the dictionaries themselves
    /// stay mutable.
    /// </summary>
    public static class CalculatorTestCases
    {
        /// <summary>
        /// A short smoke set that touches arithmetic, brackets, an assignment, implicit
        /// multiplication, mixed length units, money, a percentage, a unit conversion and a rate.
        /// "2n + n*2" reads n from "n = 4 + 1" just above it, so it expects 2×5 + 5×2 = 20. "50 +
        /// 10%" adds ten percent of the left side, 50 × 1.1 = 55. "1m + 10cm" keeps the left unit,
        /// giving 1.1 m. The money line expects the label before the colon, the word between
        /// amounts and everything after the quote to be ignored, leaving £20 + £10 = £30.00.
        /// </summary>
        public static readonly Dictionary<string, string> citricAcid = new Dictionary<string, string>
        { 
            {"1+1", "2"},
            {"2*3.5", "7"},
            {"5/2", "2.5"},
            {"3^2", "9"},
            {"((1+4)*3)^2", "225"},
            {"n = 4 + 1", "5"},
            {"2n + n*2" , "20"},
            {"1m + 10cm", "1.1 m"},
            {"bought: £20 oranges + £10 'from tesco", "£30.00"},
            {"50 + 10%", "55"},
            {"5in as cm", "12.7 cm"},
            {"50mb / 10sec", "5 mb/sec"},
            
        };


        /// <summary>
        /// The main regression sheet. Entries made of quote marks and a title act as section
        /// headings and expect "", because text after a quote is dropped, as "20 + 40'woof" giving
        /// 60 shows. Names carry state down the table: with cd = 7, "(((4cd)cd)cd)cd" expects 4 ×
        /// 7⁴ = 9,604, and after "cd = 5", "2 + 4 cd + (4) cd" expects 2 + 20 + 20 = 42. Powers
        /// chain left to right: with d = 5, "2^d^3" expects (2^5)^3 = 32,768. After x`, e counts as
        /// a digit, not an exponent: "x`a1eb" expects 0xA1EB = 41,451.
        /// </summary>
        public static readonly Dictionary<string, string> sulphuricAcid = new Dictionary<string, string>
        { 
            {"0.1 * -£100","£-10.00"},
            {"0.1 * £-100","£-10.00"},
            {"if(30>=29, 5, 6)", "5"},
            {"if(30>=30, 5, 6)", "5"},
            {"if(30>=31, 5, 6)", "6"},
            {"4cm / 1e-2","400 cm"},
            {"10e-2/10e-2","1"},
            {"6k cm / 2k cm","3"},
            {"$6k / $2k","3"},
            {"$6 thousand / $2 thousand","3"},
            {"6k usd / 2k usd","3"},
            {"1lb×metre as cm\t","100 cm <warning: mixed types>"},
            {"1metre×lb as cm\t","100 cm <warning: mixed types>"},
            {"1lb as cm","1 cm <warning: mixed types>"},
            {"3 + 4cm", "7 cm"},
            {"4cm + 3","7 cm"},
            {"2×2 ' 3×3", "4"},
            {"2×2 : 3×3", "9"},
            {"2×2 ' 3×3 : 4×4", "4"},
            {"2×2 : 3×3 ' 4×4", "9"},
            {"checkin @ 4pm 1 Feb 2018", "Thu 1 Feb 2018 16:00:00"},
            {"10/4e2","0.025"},
            {"x`a1eb","41,451"},
            {"x`abe0","44,000"},
            {"x`11e0","4,576"},
            {"x`a1e0","41,440"},
            {"4!(2)","48"},
            {"super(n) = n + 1","<error - function uses reserved Javascript word>"},
            {"16","16"},
            {"sqrt ans","4"},
            {"5⁻⁵ + 4¹⁵ - m⁵ + (54)⁵ + [54]⁵","1,073,741,824"},
            {"5kg÷5gbp","1.00 kg/£"},
            {"5kg×5gbp","£25.00 kg"},
            {"5gbp×5kg","£25.00 kg"},
            {"£5*£5","25.00 £^2"},
            {"ty = 5 minutes","5 minutes"},
            {"ts = 1hour","1 hour"},
            {"ts/ty","12"},
            {"@ts = 1:00","01:00:00"},
            {"ts/ty+0","12"},
            {"ts + 5minutes","01:05:00"},
            {"btu\\hour","1 btu\\hour"},
            {"(-2)^0.5","NaN"},
            {"(10/2m)m", "5 m^2"},
            {"(10m/2)m", "5 m^2"},
            {"(10m/2m)m", "5 m"},
            {"(10/2)m", "5 m"},
            {"x`1e1", "481"},

            //INPUT
            {"clear   " ,""},
            {"5+6+7+8" , "26"},
            {"anscount+total" , "30"},
            {"\\ 4,5,+" , "9"},
            {"\\2,3,^,5,6,*,/,10,+" , "10.266667"},
            {"@25th December 2014" , "Thu 25 Dec 2014 00:00:00"},
            {"@2nd December 2014" , "Tue 2 Dec 2014 00:00:00"},
            {"n = 0.00001mm" , "0.00001 mm"},
            {"n" , "0.00001 mm"},
            {"0.00001 mile" , "0.00001 mile"},
            {"ans as mm" , "16.09344 mm"},
            {"1000","1,000"},
            {"log10","3"},
            {"sqrt(","sqrt (n)"},
            {"log","log (n,base)"},
            {"3*((4*cm^2)) / 2*cm^2)", "6"},
            {"5/4cm", "1.25 cm"},
            {"25m^2 / 5m", "5 m"},
            {"12cm^2 / 2cm^2", "6"},
            {"4m * 6/3m", "8 m^2"},
            {"E=4","4"},
            {"e", "4"},
            {"2E-4cm", "0.0002 cm"},
            {"@03/07/2014 4pm - 1hour", "Thu 3 Jul 2014 15:00:00"}, 

            {"CITEST = 5", "5"},
            {"citest", "5"},
            {"ciTest", "5"},
            {"CITEST", "5"},
            {"citest = 10", "10"},
            {"citest ", "10"},
            {"CITEST ", "10"},
            {"Citest ", "10"},

            {"CITEST = 6", "6"},
            {"citest  ", "6"},

            {"1+1" , "2"},
            {"2*2" , "4"},
            {"n = cd^2" , "25"},
            {"cd = 4 + b" , "7"},
            {"b = 3" , "3"},
            {"b/2" , "1.5"},
            {"(((4cd)cd)cd)cd" , "9,604"},
            {"cd = 5" , "5"},
            {"2 + 4 cd + (4) cd" , "42"},
            {"(4)cd + cd(4)cd + 2(4)2 + 2(cd)2 + cd(cd)cd + 2atan2(1,1)" , "282.5708"},
            {"n + (500n×(3×n^2×n))^0.5 + 50n + n", "25,506.146"},
            {"afunc(x,y) = x+y+1", "<function>"},
            {"afunc(2,2)","5"},
            {"£50 + £20 + 40 cm + 8 oranges + 20 dingbats", "£138.00 <warning: mixed types>"},
            {"angle = 1/8 of a turn", "0.125"},
            {"x = tsin(angle)", "0.70710678"},
            {"y = tcos(angle)", "0.70710678"},


            {"34 + 32*(34/5 + 3*(456 + (70 + 50 + sqrt(5) x/y) - 65) + 56 + x) + 67", "51,403.89"},
            {"average(5,30,40) + floor(45.5) + atan2(1,1)/pi" , "70.25"},
            {"sin(0.125pi*2)" , "0.70710678"},
            {"tsin(0.125)" , "0.70710678"},
            {"top level 1.0(1.1(1.2(1.3(2.0(2.1(2.2(2.3 deeply nested)2.2)2.1)2.0)1.3)1.2)1.1)1.0 top level" , "578.23762"},
            {"sqrt(9)! + 4! + cd!" , "150"},
            {"5E3 + 5E+3 + 5E-3" , "10,000.005"},
            {"1 + if(1>2,100,1000) + 1" , "1,002"},
            {"1 + if(1<2,100,1000) + 1" , "102"},

            {"ofunc(x,y) = sin(x) + log10(y/2) + 5", "<function>"},
            {"2^cd^3_4" , "7.5"},
            {"ofunc(3,4)^2" , "29.616997"},

            {"'''''''''''''''''''''Filter English words;",""},


            {"40oranges + 10" , "50"},
            {"40 oranges plus20apples" , "60"},
            {"hello; 20" , "20"},
            {"20 + 40'woof" , "60"},
            {"30 apples m + 20" , "50"},
            {"10" , "10"},
            {"20 orange ans" , "20"},
            {"50 to harry + 5" , "55"},
            {"t = 5" , "5"},
            {"5 cherry plus t" , "10"},
            {"5 + cherry t" , "5"},
            {"5 + t dan's  (and) + 20" , "30"},
            {"app(500)" , "5,000"},
            {"app2(500)" , "500"},
            {"app = 10" , "10"},
            {"2app(500)" , "10,000"},
            {"atan2(5,6)" , "0.87605805"},
            {"2atan(5/6)" , "1.3894766"},
            {"2atan2(5,6)" , "1.7521161"},
            {"app2 applets" , ""},
            {"2app applets" , "20"},
            {"2applets" , "2"},
            {"2app2" , "2"},
            {"2applets2" , "2"},
            {"5 + orange t" , "5"},
            {"5 + orange pi" , "5"},
            {"5 + orange 5" , "10"},
            {"5 cherry plus pi" , "8.1415927"},
            {"5 cherry plus 5" , "10"},
            {"5 plus cherry t" , "5"},
            {"5 plus cherry pi" , "5"},
            {"5 plus cherry 5" , "10"},
            {"5 cm + pi" , "8.1415927 cm"},
            {"5 cherry  pi" , "5"},

            {"'''''''''''''''''''''Percentages;",""},

            {"(50%)" , "0.5"},
            {"((50%))" , "0.5"},
            {"50 + 10%" , "55"},
            {"(50 + 10%)" , "55"},
            {"(10 + 50%)" , "15"},
            {"50 + (10)%" , "55"},
            {"50% + (10)" , "10.5"},
            {"(50%) + 10" , "10.5"},
            {"(50) + 10%" , "55"},
            {"10% + 50" , "50.1"},
            {"5 cm + 10%" , "5.5 cm"},
            {"10% + 20%" , "30%"},
            {"10%*50%" , "5%"},
            {"(90% + 99.1) + 10%" , "110"},
            {"10percent" , "10%"},
            {"10percent + 20%" , "30%"},
            {"na = 20percent + 10% - 20%" , "10%"},
            {"na" , "10%"},
            {"na*50" , "5"},
            {"50 cm*na" , "5 cm"},
            {"50*10percent" , "5"},
            {"50 cm*10%" , "5 cm"},
            {"50 cm*10percent" , "5 cm"},
            {"nb = 10%" , "10%"},
            {"ans*50" , "5"},
            {"bb = 50 + 10%" , "55"},
            {"bc = 50*10%" , "5"},
            {"nb" , "10%"},
            {"bb" , "55"},
            {"50 + nb" , "55"},
            {"50*nb" , "5"},
            {"nb*50" , "5"},
            {"10%*50" , "5"},
            {"50*10%" , "5"},
            {"50*20%" , "10"},
            {"50*20% + 10%" , "11"},
            {"nb + 10%" , "20%"},
            {"5 cm + nb" , "5.5 cm"},
            {"nb*50 cm" , "5 cm"},
            {"50 cm*nb" , "5 cm"},
            {"nc = 10" , "10"},
            {"10 + 5 + 10%" , "16.5"},
            {"10 + (5 + 10%)" , "15.5"},
            {"10 + 5 + nc%" , "16.5"},
            {"10 + (5 + nc%)" , "15.5"},
            {"10%20" , "50%"},
            {"10%20 + 20%" , "70%"},
            {"10 + 5%20" , "12.5"},
            {"10% of 500" , "50"},
            {"tans = 20" , "20"},
            {"ans%*50" , "10"},
            {"pctest = 4" , "4"},
            {"div₁ = pctest!/((50% of pctest!) * (25% of pctest!))*3" , "1"},
            {"div₁" , "1"},
            {"4 + (10% * 3)","4.3"},
            {"5 + (200 + 200)%","25"},
            {"5 + (400)%","25"},
             
            {"50 + 3%6 + 1","76"},
            {"50 + (50%) + 1","51.5"},
            {"10 + (20 + 20) + 10%","55"},
            {"1 + (4 * 10%) + 3","4.4"},
            {"1 + (10%*4) + 3","4.4"},
            {"1 + (50 + 10%) * 3","166"},
            
            {"(50% + 10) + 10%","11.55"},
            {"(10 + 50%) + 10%","16.5"},
            {"10 + (50% + 10)","20.5"},
            {"10 + (10 + 50%) + 1","26"},
            {"10 + 50% + 20%","18"},
            {"50 + 2%20","55"},
            {"10 + 10% * 3","33"},
            {"4 * 10% + 3","3.4"},
            {"4 * 3 + 10%","13.2"},
            {"2^(30*10%)","8"},
            {"8 + (4 * 3) + 10%","22"},
            {"average(40,60) + 10%","55"},
            {"average(40,60)*10% + 1","6"},
            {"(5 + 5)%(10 + 10)","50%"},
            {"10 + (5 + 5)%(10 + 10)","15"},
            {"10cm + 10%20","15 cm"},
            {"10cm + (5 + 5)%(10 + 10)","15 cm"},
            {"15$%20$","75%"},
            {"p = 75%","75%"},
            {"q = 75","75"},
            {"(15)%(20)","75%"},
            {"50%(4 + 1)","1,000%"},            
            {"60 usd %80 usd","75%"},

            
//********************************** units ****************************************
            {"'''''''''''''''''''''units;", ""},
            {"4 cm", "4 cm"},
            {"4 cm + 1 + 2", "7 cm"},
            {"4 cm + 4 cm" , "8 cm"},
            {"(4 cm + 2 cm)" , "6 cm"},
            {"(16 cm)" , "16 cm"},
            {"(4 cm*4 cm)" , "16 cm^2"},
            {"(4 cm*4)" , "16 cm"},
            {"(5  cm + 24  mm)" , "7.4 cm"},
            {"4*4 cm" , "16 cm"},
            {"4 cm*5 cm" , "20 cm^2"},
            {"5  cm + 24  mm" , "7.4 cm"},
            {"10 cm/10 cm" , "1"},
            {"(10m/10 cm) + 5 cm" , "105 cm"},
            {"(1 mm*1 mm) + (1 cm*1 cm)" , "101 mm^2"},
            {"(1 cm*1 cm) + (1 mm*1 mm)", "1.01 cm^2" },
            {"(1 cm*1 mm) + (1 mm*1 cm)", "0.2 cm^2" },
            {"5 cm *(2 + 4)" , "30 cm"},
            {"5 cm *(2 * 3)" , "30 cm"},
            {"5 cm *(2 cm + 4 cm)" , "30 cm^2"},
            {"5 cm *(2 cm * 3 cm)" , "30 cm^3"},
            {"4 cm as km" , "0.00004 km"},
            {"4 cm in km" , "0.00004 km"},
            {"1 cm*1 cm as  mm" , "100 mm <warning: mixed types>"},
            {"1 cm*1 cm as  mm^2" , "100 mm^2"},
            {"1 cm*1 cm in  mm^2" , "100 mm^2"},
            {"sqrt(4) cm" , "2 cm"},
            {"(4^2) cm" , "16 cm"},
            {"(16) cm" , "16 cm"},
            {"atan2(4,3)*2 cm" , "1.2870022 cm"},
            {"atan2(4,3) cm *2 cm" , "1.2870022 cm^2"},
            {"(4*5)m/1 cm" , "2,000"},
            {"2 + (4*5)m/1 cm" , "2,002"},
            {"2 + (20)m/1 cm" , "2,002"},
            {"2 + (4*5)m/1 " , "22 m"},
            {"sqrt(4)m/1 cm" , "200"},
            {"log10(10)m/1 cm" , "100"},
            {"4E4  cm" , "40,000 cm"},
            {"4E4 cm + 1" , "40,001 cm"},
            {"10 oranges  cm" , "10"},
            {"4days*5days" , "20 days^2"},
            {"5m³" , "5 m³"},
            {"1m² + 1cm" , "2 m² <warning: mixed types>"},
            {"5cm*sqrt(4)*4cm", "40 cm^2"},
            {"ans/8cm", "5 cm"},
            {"pow(4,2)*2cm", "32 cm"},
            {"2+20m/1cm", "2,002"},
            {"£50 + 40 cm" , "£90.00 <warning: mixed types>"},
            {"3+$5" , "$8.00"},
            {"3cm + $5" , "8 cm <warning: mixed types>"},
            {"4cm/kg" , "4 cm/kg"},
            {"50kg*(1day/12hour)" , "100 kg"},
            {"4cm + 3kg" , "7 cm <warning: mixed types>"},
            {"50kb/sec*10sec" , "500 kb"},
            {"500kb/10sec" , "50 kb/sec"},
            {"4cm²*4kg" , "16 cm² kg"},
            {"half*4(2)+4cm" , "8 cm"},
            {"100 cm^2 days" , "100 cm^2 days"},
            {"4cm+3cm+(2+1*2)cm+sqrt(4)cm" , "13 cm"},
            {"sqrt(4)m/1cm" , "200"},
            {"5/3£" , "£1.67"},
            {"(4cm)*(4cm)*(4cm)" , "64 cm^3"},
            {"80cm / (2*2cm)" , "20"},
            {"(1,000,000cm^3) / (100cm)" , "10,000 cm^2"},
            {"1m^3/100cm" , "1 m^2"},
            {"50cm*0.5m" , "2,500 cm^2"},
            {"1week / (0.5day + 0.5day)" , "7"},
            {"5$ * (1week / 1day)" , "$35.00"},
            {"1day / 12hours" , "2"},
            {"50mb / 10sec" , "5 mb/sec"},
            {"10 cm *1days" , "10 cm days"},
            {"ans + 15" , "25 cm days"},
            {"4cm" , "4 cm"},
            {"4cm*4cm" , "16 cm^2"},
            {"4cm*4cm*4cm" , "64 cm^3"},
            {"4cm*4kg" , "16 cm kg"},
            {"4cm^2 * 4kg^2" , "16 cm^2 kg^2"},
            {"5kg/2sec" , "2.5 kg/sec"},
            {"4cm^2" , "4 cm^2"},
            {"(4cm)^2" , "16 cm^2"},
            {"4cm + 2m" , "204 cm"},
            {"4m + 2cm" , "4.02 m"},
            {"2/cm" , "2 /cm"},
            {"room = 10kg * 5m" , "50 kg m"},
            {"room" , "50 kg m"},
            {"50m at 25m/sec" , "2 sec"},

//********************************** variables with units ****************************************
            {"'-----------------variables with units",""},
            {"n = 5" , "5"},
            {"n + 5$" , "$10.00"},
            {"n  cm" , "5 cm"},
            {"4n  cm" , "20 cm"},
            {"q = 4 cm" , "4 cm"},
            {"5 q" , "20 cm"},
            {"5 + q" , "9 cm"},
            {"5 *q" , "20 cm"},
            {"d = 5 days + 24 hours" , "6 days"},
            {"d" , "6 days"},
            {"£3*n" , "£15.00"},
            {"£3*6 days" , "£18.00 days"},
            {"6days*3£" , "£18.00 days"},
            {"£3*5days" , "£15.00 days"},
            {"j = 1 cm" , "1 cm"},
            {"1 cm*j  cm" , "1 cm^3"},
            {"1 cm*j" , "1 cm^2"},
            {"sin(4) cm" , "-0.7568025 cm"},
            {"ua = 10km" , "10 km"},
            {"ub = 10kph" , "10 kph"},
            {"ua + ub" , "20 km <warning: mixed types>"},
            {"uu = 4cm^2" , "4 cm^2"},
            {"3uu / 2cm^2" , "6"},
            {"u2 = 4cm" , "4 cm"},
            {"3u2 + 2cm" , "14 cm"},
            {"3$/liter * 5 liters" , "$15.00"},    

//********************************** ^ ****************************************
            {"'-----------------power",""},
            {"d = 5" , "5"},
            {"2^d^3" , "32,768"},
            {"2^5^3" , "32,768"},
            {"4^(1 + 2) + 1" , "65"},
            {"4^- + 2" , "0.0625"},
            {"2^sin(5)" , "0.51444036"},
            {"d + (500d*(3d^2d))^0.5 + 50d + d" , "1,228.2458"},
            {"2^3^4" , "4,096"},
            {"1E-1^2" , "0.01"},
            {"(4 + 25%)^2" , "25"},

            {"'-----------------globals",""},
            {"clear " , ""},
            {"50%" , "50%"},
            {"5" , "5"},
            {"total + 1" , "6.5"},
            {"clear" , ""},
            {"4" , "4"},
            {"5 + 1 cm" , "6 cm"},
            {"subtotal" , "10 cm"},
            {"Subtotal" , "10 cm"},
            {"1" , "1"},
            {"3" , "3"},
            {"25%" , "25%"},
            {"subtotal + 10" , "15"},
            {"Total" , "17.5 cm"},
            {"total" , "17.5 cm"},
            {"averageall" , "3.5 cm"},
            {"count" , "5"},

//********************************** BASES ****************************************
            {"'-----------------BASES",""},
            {"g`10" , "16"},
            {"g`1f" , "31"},
            {"8`10 + 8`20" , "24"},
            {"g`e2a.c8 + 10" , "3,636.7813"},
            {"2`00101 | 2`10010" , "23"},

//********************************** TIME ****************************************
            {"'-----------------TIME",""},
            {"clear   for datetimes A",""},
            {"@ 10:00 to 12:51" , "02:51:00"},
            {"@ 4am to 4pm" , "12:00:00"},
            {"@ 13:06 to 13:18" , "00:12:00"},
            {"total for datetimes" , "15:03:00"},
            {"total for datetimes as hours" , "15.05 hours"},
            {"total for datetimes in hours" , "15.05 hours"},
            {"workday = 25 hours" , "25 hours"},
            {"time left: workday - total" , "9.95 hours"},
            {"time left: workday - total as minutes" , "597 minutes"},
            {"time left: workday - total in minutes" , "597 minutes"},
            {"@ 10:00 to 12:51 as minutes" , "171 minutes"},            
            {"@ 10:00 to 12:51 in minutes" , "171 minutes"},
            
            {"clear   for datetimes B",""},
            {"@(2:51:00 + 00:10:00 + 00:00:10)" , "03:01:10"},
            {"@ 3pm to 5pm" , "02:00:00"},
            {"@average( 10:00:00,19:00:00 )" , "14:30:00"},
            {"@ 10:00 to 10:11" , "00:11:00"},
            {"@10:00:00 as minutes" , "600 minutes"},
            {"@10:00:00 in minutes" , "600 minutes"},
            {"@10/10/10 10:00:00" , "Sun 10 Oct 2010 10:00:00"},
            {"@10/10/10 10:00:00 + 1hour" , "Sun 10 Oct 2010 11:00:00"},
            {"@10/10/10 10:00:00 - 1hour" , "Sun 10 Oct 2010 09:00:00"},
            {"@10/10/10 - 1hour" , "Sat 9 Oct 2010 23:00:00"},
            {"@ 11/10/10 - 10/10/10" , "1.00:00:00"},
            {"@ 11/10/10 - 10/10/10 - 1hour" , "23:00:00"},
            {"@10:10:10" , "10:10:10"},
            {"@10:10:10 + 00:00:10" , "10:10:20"},
            {"@ 10/10/10" , "Sun 10 Oct 2010 00:00:00"},
            {"@10:10" , "10:10:00"},
            {"@1/1/10 to 1/1/11" , "365.00:00:00"},
            {"@ 10/10/10  to  11/10/10" , "1.00:00:00"},
            {"@10/10/10 10:00:00 to 11/10/09" , "-364.10:00:00"},
            {"@10/10/10 10:00:00 to 10/10/10 11:00:00" , "01:00:00"},
            {"@10:00:00 to 12:00:00" , "02:00:00"},
            {"@1.10:00:00 + 1hour as hours" , "35 hours"},
            {"@1.10:00:00 + 1hour in hours" , "35 hours"},
            {"@ 10:00 - 12:51" , "-02:51:00"},
            {"@ 10:00 - 12:51 + 1minute" , "-02:50:00"},
            {"@ 10:00 + 2hours" , "12:00:00"},
            {"@ 10/10/1500" , "<error> - Year must be from 1601 to 9999"},
            {"@ average(10:00:00, 5:00:00)" , "07:30:00"},
            {"@4pm to 5pm as minutes" , "60 minutes"},
            {"@4pm to 5pm in minutes" , "60 minutes"},
            {"@max(7:00, 10:00  , 3:00)" , "10:00:00"},
            {"@32,000 + average(5,10)" , "32,007.5"},
            {"@hourn = 1:00" , "01:00:00"},
            {"@hourn + 10" , "01:00:10"},
            {"@10/10/2010 - 1.234day" , "Fri 8 Oct 2010 18:23:02"},
            {"@1.23day" , "1.23 day"},
            {"@6.789day" , "6.789 day"},
            {"@4:00:00 *1.1" , "04:24:00"},
            {"@4:00:00 *1.001" , "04:00:14"},
            {"@start = 16 Mar 2012 10:00:00" , "Fri 16 Mar 2012 10:00:00"},
            {"@ start to 16/3/2012 10:30am" , "00:30:00"},
            {"@28/10/2012" , "Sun 28 Oct 2012 00:00:00"},
            {"@28/5/2012" , "Mon 28 May 2012 00:00:00"},
            {"@28/10/2012 + 1 day" , "Sun 28 Oct 2012 23:00:00"},
            {"@28/5/2012 + 1 day" , "Tue 29 May 2012 00:00:00"},

//********************************** MISC ****************************************
            {"'-----------------MISC",""},
            {"pfunc(n) = 2^n" , "<function>"},
            {"pfunc(6)" , "64"},
            {"tvar = 5" , "5"},
            {"tfunc(x) = x + 1" , "<function>"},
            {"tfunc = 5" , "<error> `tfunc` exists as a stored function"},
            {"bv = 1" , "1"},
            {"tfunc2(a,b) = a + b" , "<function>"},
            {"tfunc2(bv,bv)" , "2"},
            {"tfunc2(bv,bv)cm" , "2 cm"},
            {"tfunc2" , "tfunc2(a,b) = a+b"},
            {"4 == 4" , "True"},
            {"5 = " , "5"},
            {"$500k" , "$500,000.00"},
            {"aof = 2" , "2"},
            {"500of2" , "1,000"},
            {"half of 5" , "2.5"},
            {"5 of half" , "2.5"},
            {"half of aof" , "1"},
            {"aof of 5" , "10"},
            {"5 of aof" , "10"},
            {"5 + woof of 10" , "15"},
            {"5 + 10 of woof + 10" , "25"},
            {"5 + 10 of woof 10" , "105"},
            {"$1 per bread loaf × 5" , "$5.00"},
            {"1/4 of 5" , "1.25"},
            {"quarter of 5" , "1.25"},
            {"10% of 50" , "5"},
            {"clear for total" , ""},
            {"1 tt" , "1"},
            {"totaltime = 4" , "4"},
            {"totaltime" , "4"},
            {"total tt" , "5"},
            {"total ttt" , "5"},
            {"d = 10" , "10"},
            {"g`1d" , "29"},
            {"hello there; testquotevar = 10" , "10"},
            {"hello there: testquotevar = 10" , "10"},
            {"testquotevar" , "10"},
            {"testquotevar = 11'helloworld" , "11"},
            {"testquotevar + 1" , "12"},
            {"jello(       b) = b + 1" , "<function>"},
            {"cvfunc(  ca,    f,   ay,   n  ) = (ca/f)/(1 + ay/f)^n" , "<function>"},
            {"cvfunc(1,2,3,4)" , "0.0128"},
            {"1/1billion" , "1E-009"},
            {"n = - 5" , "-5"},
            {"2 - n" , "7"},
            {"16/09" , "1.7777778"},
            {"5m in cm" , "500 cm"},
            {"5in as cm" , "12.7 cm"},
            {"5in in cm" , "12.7 cm"},
            {"5cm as in" , "1.9685039 in"},
            {"5cm in in" , "1.9685039 in"},
            {"5in + 5cm" , "6.9685039 in"},
            {"5in + 5cm in cm" , "17.7 cm"},
            {"$5 as usd" , "$5.00"},
            {"$5 in usd" , "$5.00"},
            {"jello(4cm)" , "5 cm"},
            {"1/3" , "0.33333333"},
            {"ans*3" , "1"},
            {"(4*0.01/0.01^2)","400"},
            {"1,000,000cm^3 / 1m", "10,000 cm^2"},
            {"1m^2 as cm^2","10,000 cm^2"},
            {"@14/03/2012 16:00", "Wed 14 Mar 2012 16:00:00"},
            {"ans 'month/day mixup test","Wed 14 Mar 2012 16:00:00"},
            {"90 days × $500÷week","$6,428.57"},
            {"2$/3$","0.66666667"},
            {"sqrt 16","4"},
            {"sqrt 16+1","5"},
            {"average 10,20,60","30"},
            {"average 10,20,60+1","31"},            
            {"average 10,20,60 + 1 + sqrt 16 + 1","36"},
            {"neg=-5","-5"},
            {"neg^2","25"},
            {"nf=16","16"},
            {"sqrt nf","4"},
            {"nf2=60","60"},
            {"average 10,20,nf2","30"},
            {"average(10,20,average 50,70 )","30"},
            {"rgb2hex( 192 , 191 , 193 )","#c0bfc1"},
            {"hex2rgb( c0 bf c1 )","192,191,193"},
            {"$5,000 + $10","$5,010.00"},
                    
            {"91.1÷3.1 rem","29 rem 1.2"},
            {"7 ÷ 3rem","2 rem 1"},
            {"np = -10%","-10%"},
            {"50 + np","45"},
            {"50 * np","-5"},
            {"nu = -5cm","-5 cm"},
            {"nu + 20cm","15 cm"},
            {"nu^2","25 cm^2"},

            {"10 as hex","g`a"},
            {"10 as x`","g`a"},
            {"10 as g`","g`a"},
            {"10 +1 as bin","2`1011"},

            {"fpf(n) = 3^n + 1","<function>"},
            {"fpf(2)","10"},
            {"fp(n) = 5n","<function>"},
            {"fp(3)","15"},
            {"bifunc(x,y) = x + y","<function>"},
            {"trifunc(x,y,z) = x + y + z","<function>"},
            {"bifunc(1, 50 + 10%)","56"},
            {"bifunc(1, 50) + 10%","56.1"},
            {"trifunc(1, 10, 50) + 10%","67.1"},
            {"trifunc(1, bifunc(1,2), 50) + 10%","59.4"},
            {"trifunc(1, bifunc(1,2), 50 + 10%)","59"},
            {"trifunc(1, bifunc(1,2 + 10%), 50)","54.2"},
            {"trifunc(1, bifunc(1 + 10%,2), 50)","54.1"},
            {"5 + trifunc(1 + 10%, bifunc(1,2), 50) + 6","65.1"},
            {"1000 cm + 1ft as watt","1,001 watt <warning: mixed types>"},
            {"1000 cm + 1ft as cm^3","1,030.48 cm^3 <warning: mixed types>"},
            {"1000 cm + 1kb as watt","1,001 watt <warning: mixed types>"},
            {"20000cm^3÷2cm","10,000 cm^2"},
            {"20000cm^3÷2cm as m^2","1 m^2"},
            {"20000cm^3÷2cm as ft","10.76391 ft <warning: mixed types>"},
            {"20000cm^3÷2cm as ft^2","10.76391 ft^2"},
            {"1m^2 as ft^2","10.76391 ft^2"},
            {"1m^2 as cm","10,000 cm <warning: mixed types>"},
            {"1m^2 as ft","10.76391 ft <warning: mixed types>"},
            {"5m per second","5 m/second"},
            {"5e3","5,000"},
            {"1cm^3 + 10m","1,001 cm^3 <warning: mixed types>"},
            {"1cm^2 + 3cm^3÷1cm + 2cm^2","6 cm^2"},
            {"(85kW×hour)÷((300miles)÷(55miles÷hour))","15.583333 kw"},
            {"85kW hour ÷ (300miles÷(55miles per hour))","15.583333 kw"},
            {"1miles÷hour + 3cm","1.0000186 miles/hour <warning: mixed types>"},
            {"3cm + 1miles÷hour","160,937.4 cm <warning: mixed types>"},
            {"3hour as miles÷hour","3 miles/hour <warning: mixed types>"},
            {"3miles÷hour as hour","3 hour <warning: mixed types>"},
            
            {"5metres/second as miles/hour","11.184681 miles/hour"},
            {"2miles/hour + 5metres/second","13.184681 miles/hour"},

            {"@ 10:00 to 11:00 + 10 minutes","01:10:00"},
            {"@ 10 minutes + 10:00 to 11:00","70 minutes"},
            {"400minutes as time","06:40:00"},
            {"1day + 2hours + 3minutes + 4seconds as time","1.02:03:04"},

            {"2π","6.2831853"},
            {"π2","6.2831853"},
            {"2τ2","25.132741"},

            {"pnum = 10","10"},
            {"pnum 5","50"},
            {"tif = 10","10"},
            {"funclg(tif) = 2pi×tif","<function>"},
            {"funclgb(x) = 2pi×tif","<function>"},
            {"funclg(5)","31.415927"},
            {"funclgb(5)","62.831853"},

            {"sin(0.125) in turn","0.70710678"},
            {"sin(0.125) as turn","0.70710678"},
            {"100 in g`","g`64"},

            {"bln = false","False"},
            {"if(bln, 10, 5)","5"},
            {"bln = true","True"},
            {"if(bln, 10, 6)","10"},

            {"!bln","False"},

            {"(false && true) ","False"},
            {"false || true","True"},
            {"(false || true) && true","True"},
            {"!(False || True)","False"},
            {"1/third","3"},
            
            {"1/phi","0.61803399"},
            {"1/million","0.000001"},

            {"(30gbit ÷ 10 mbit÷second) as minutes","50 minutes"},
            {"20gib ÷ 10 mbit÷second as hours","4.7721859 hours"},
            {"20gbit ÷ 10 mbit÷second","2,000 second"},

            {"(1×hour) + (20×gib)÷(10×mbit÷hour)","17,180.869 hour"},
            {"(1×hour) + (20×gib)÷(10×mbit÷hour) + 1×minutes","17,180.886 hour"},
            {"(20×gib)÷(10×mbit÷hour) + (1×minutes)","17,179.886 hour"},

            {"1hour+5yards","6 hour <warning: mixed types>"},
            {"1hour*5yards","5 hour yards"},
            {"4hour + 2cm + 3kg","9 hour <warning: mixed types>"},

            {"4hours+3minutes+2seconds+1day","28.050556 hours"},

            {"18gbit ÷ 10 mbit÷second","1,800 second"},
            {"18gbit ÷ 10 mbit ÷ second","1,800 second"},
            {"18gbit ÷ 10 mbit per second","1,800 second"},

//---------tests of quote character and lexing removal:
            {"5+5 ' quote hello: 9","10"},
            {"5+5  hello's: 9","9"},
            {"50 banana's: 20 + 10","30"},
            {"50 banana 's: 20 + 10","50"},
            {"$50 'the dog's on at 4:30 in the afternoon","$50.00"},
            {"$50 'crisps' are a ripoff: 20+20+10","$50.00"},
            {"20$ 'caramels, very tasty!: 10 x 5 bags ","$20.00"},
            {"20$ 'caramel's, very tasty!: 10 x 5 bags ","$20.00"},
            {"20$ ' 'potato's: They tasty 50!","$20.00"},

            {"45 + 10 hello \"test\"","55"},
            {"hello \"test\" 45 + 10","55"},           

        };



        /// <summary>
        /// Run with case-sensitive names. A name read with any casing other than the one it was
        /// assigned with shows "", as "citesting" does after "CITESTING = 5". The second block
        /// expects "citest" to read 10 before the block assigns it, as the sheet is passed over again
        /// until its answers settle. After "citest = 10" and "Citest = 11", the three spellings
        /// hold separate values: 10, 5 and 11.
        /// </summary>
        public static readonly Dictionary<string, string> caseSensitiveSums = new Dictionary<string, string>
        {
            //CASE SENSITIVE
            {"CITESTING = 5", "5"},
            {"citesting"    , ""},
            {"ciTesting"    , ""},
            {"CITESTING"    , "5"},

            {"ciwoof = 6", "6"},
            {"CIWOOF" , ""},
            {"ciWoof" , ""},
            {"ciwoof" , "6"},

            {"cihap = 3" , "3"},
            {"cihap" , "3"},
            {"ciHap" , ""},
            {"CIHAP" , ""},

            {"ciHello = 50" , "50"},
            {"ciHello" , "50"},
            {"CIHELLO" , ""},
            {"cihello" , ""},


            //main case sensitive defaults now:
            {"CITEST = 5", "5" },  //check for prior define
            {"citest" , "10"},
            {"ciTest" , ""},
            {"CITEST" , "5"},
            {"citest = 10" , "10"},
            {"Citest = 11" , "11"},
            {"citest " , "10"},
            {"CITEST " , "5"},
            {"Citest " , "11"},
                
        };

        /// <summary>
        /// Expectations for a mode in which trigonometry takes degrees and % is a remainder
        /// operator. "sin(45)" expects 0.70710678, the sine of 45 degrees, whereas the main sheet
        /// gets the same value from "sin(0.125pi*2)" in radians. "7.4%5" expects 7.4 − 5 = 2.4.
        /// Compare the main sheet, where "10%20" means 10 as a share of 20 and expects 50%.
        /// </summary>
        public static readonly Dictionary<string, string> programmerSyntaxAndDegrees = new Dictionary<string, string>
        {
            {"sin(45)", "0.70710678"},            
            {"7.4%5", "2.4"},

        };


        /// <summary>
        /// Automatic notation: values are shown to eight significant digits with thousands
        /// grouping. 5/3 becomes 1.6666667, and 2^30 stays in full as 1,073,741,824. Exponent form
        /// starts only for very large or very small values, so 2^80 becomes 1.2089258E+024 and
        /// 2^-60 becomes 8.6736174E-019, both with a signed three-digit exponent. A currency result
        /// is rounded to two places whatever the digit rule, so "5/3$" expects $1.67 rather than
        /// eight digits.
        /// </summary>
        public static readonly Dictionary<string, string> notationAuto = new Dictionary<string, string>
        {
            {"5/4", "1.25"},
            {"5/3", "1.6666667"},
            {"2^30", "1,073,741,824"},
            {"2^80", "1.2089258E+024"},
            {"2^-60", "8.6736174E-019"},
            {"5/3$", "$1.67"},
            
        };

        /// <summary>
        /// Accurate notation. It expects the same six inputs as the automatic table, with most
        /// results at fifteen significant digits: 5/3 becomes 1.66666666666667 and 2^80 becomes
        /// 1.20892581961463E+024. 2^-60 is the exception and expects seventeen digits,
        /// 8.6736173798840393E-019. Currency here keeps the full digit count instead of two places,
        /// so "5/3$" expects $1.66666666666667. Grouping of whole numbers is unchanged: 2^30 still
        /// shows as 1,073,741,824.
        /// </summary>
        public static readonly Dictionary<string, string> notationAccurate = new Dictionary<string, string>
        {
            {"5/4", "1.25"},
            {"5/3", "1.66666666666667"},
            {"2^30", "1,073,741,824"},
            {"2^80", "1.20892581961463E+024"},
            {"2^-60", "8.6736173798840393E-019"},
            {"5/3$", "$1.66666666666667"},
            
        };

        /// <summary>
        /// Scientific notation: every result, even an exact small one, is written as an eight-digit
        /// mantissa with a signed three-digit exponent. 5/4 expects 1.2500000E+000 and 2^30 expects
        /// 1.0737418E+009, both padded to the full mantissa width. A currency result keeps its
        /// symbol in front of the exponent form, so "5/3$" expects $1.6666667E+000 rather than a
        /// rounded amount of money.
        /// </summary>
        public static readonly Dictionary<string, string> notationScientific = new Dictionary<string, string>
        {
            {"5/4", "1.2500000E+000"},
            {"5/3", "1.6666667E+000"},
            {"2^30", "1.0737418E+009"},
            {"2^80", "1.2089258E+024"},
            {"2^-60", "8.6736174E-019"},
            {"5/3$", "$1.6666667E+000"},
            
        };

        /// <summary>
        /// Long-digit notation never uses an exponent and never groups thousands. It spells out
        /// about fifteen significant digits and pads the rest with zeros. 2^80, whose exact value
        /// has twenty-five digits, expects 120892581961463 followed by ten zeros. 2^-60 expects a
        /// fixed decimal with eighteen leading zeros after the point before 867361737988404.
        /// Currency keeps fifteen digits, as in the accurate table.
        /// </summary>
        public static readonly Dictionary<string, string> notationLongdigits = new Dictionary<string, string>
        {
            {"5/4", "1.25"},
            {"5/3", "1.66666666666667"},
            {"2^30", "1073741824"},
            {"2^80", "1208925819614630000000000"},
            {"2^-60", "0.000000000000000000867361737988404"},
            {"5/3$", "$1.66666666666667"},
            
        };

        /// <summary>
        /// Engineering notation keeps the exponent a multiple of three and writes it without sign
        /// padding or leading zeros. 2^28 = 268,435,456 becomes 268.43546E6, so three digits sit
        /// before the point. 2^-60 ≈ 8.67 × 10^-19 becomes 867.36174E-21, because -21 is the
        /// nearest multiple of three below -19. Even 5/4 carries an exponent, 1.25E0. Unlike the
        /// other notation tables, this one uses 2^28 instead of 2^30.
        /// </summary>
        public static readonly Dictionary<string, string> notationEngineering = new Dictionary<string, string>
        {
            {"5/4", "1.25E0"},
            {"5/3", "1.6666667E0"},
            {"2^28", "268.43546E6"},
            {"2^80", "1.2089258E24"},
            {"2^-60", "867.36174E-21"},
            {"5/3$", "$1.6666667E0"},
            
        };

        /// <summary>
        /// Financial notation: two decimal places with thousands grouping on every number, currency
        /// or not. Tiny values collapse to 0.00, so both 2^-60 and 2^-8 expect 0.00. The last pair
        /// shows that ans keeps the unrounded value rather than the shown text. 2^-8 = 0.00390625,
        /// times 10 is 0.0390625, which rounds to 0.04 instead of the 0.00 that the shown value
        /// would give.
        /// </summary>
        public static readonly Dictionary<string, string> notationFinancial = new Dictionary<string, string>
        {
            {"5/4", "1.25"},
            {"5/3", "1.67"},
            {"2^30", "1,073,741,824.00"},
            {"2^80", "1,208,925,819,614,630,000,000,000.00"},
            {"2^-60", "0.00"},
            {"5/3$", "$1.67"},
            {"2^-8", "0.00"},
            {"ans*10", "0.04"},
            
        };

        /// <summary>
        /// Integer notation rounds to the nearest whole number and drops grouping. 5/4 = 1.25
        /// expects 1, and 5/3 ≈ 1.67 rounds up to 2. Currency follows the same rule, so "5/3$"
        /// expects $2 with no cents. Large values are spelled out like the long-digit table, 2^80
        /// as 1208925819614630000000000, and 2^-60 expects 0.
        /// </summary>
        public static readonly Dictionary<string, string> notationInteger = new Dictionary<string, string>
        {
            {"5/4", "1"},
            {"5/3", "2"},
            {"2^30", "1073741824"},
            {"2^80", "1208925819614630000000000"},
            {"2^-60", "0"},
            {"5/3$", "$2"},           
        };

        public static readonly Dictionary<string, string> autoTimeUnit = new Dictionary<string, string>
        {
            {"@4pm to 6pm", "02:00:00"},
            {"ans", "02:00:00"},
            {"n = ans + 10minutes", "02:10:00"},
            {"n/2", "01:05:00"},
            {"@4pm to 6pm as hours", "2 hours"},
            {"ans/1.5 as minutes" , "80 minutes"},
            {"@ans + 1:00:00" , "140 minutes"},
            {"@20/10/2010 to 21/10/2010", "1.00:00:00"},
            {"ans + 4hours", "1.04:00:00"},
            {"ans as hours", "28 hours"},
            {"@21/10/2010 - 20/10/2010", "1.00:00:00"},
            {"ans/2", "12:00:00"},
            {"@(21/10/2010 - 20/10/2010)/2", "12:00:00"},
            {"@20/10/2010 to 21/10/2010 as hours", "24 hours"},
            {"@(20/10/2010 to 21/10/2010)/2 + 15minutes as hours", "12.25 hours"},
            {"@3:00:00", "03:00:00"},
            {"@3:00:00 as minutes", "180 minutes"},
            {"@3:00:00 as hours", "3 hours"},
            {"@3:00", "03:00:00"},
            {"@3:00 as minutes", "180 minutes"},
            {"@3:00 as hours", "3 hours"},
            {"180 minutes", "180 minutes"},
            {"180 minutes as hours", "3 hours"},
            {"180 seconds + 10 minutes", "780 seconds"},
            {"10 minutes + 180 seconds", "13 minutes"}
        };

        /// <summary>
        /// Same inputs as the automatic time table with spans shown in minutes instead of clock
        /// form. One day expects 1,440 minutes, and adding 4 hours gives 1,680. "n/2" halves n =
        /// 120 + 10 to 65 minutes. An explicit "as hours" or "as minutes" still overrides the
        /// setting, so those entries match the automatic table. Both orders of "180 seconds + 10
        /// minutes" now expect 13 minutes. The extra last line checks the other direction: "100
        /// seconds as time" expects 00:01:40.
        /// </summary>
        public static readonly Dictionary<string, string> minutesTimeUnit = new Dictionary<string, string>
        {
            {"@4pm to 6pm", "120 minutes"},
            {"ans", "120 minutes"},
            {"n = ans + 10minutes", "130 minutes"},
            {"n/2", "65 minutes"},
            {"@4pm to 6pm as hours", "2 hours"},
            {"ans/1.5 as minutes" , "80 minutes"},
            {"@ans + 1:00:00" , "140 minutes"},
            {"@20/10/2010 to 21/10/2010", "1,440 minutes"},
            {"ans + 4hours", "1,680 minutes"},
            {"ans as hours", "28 hours"},
            {"@21/10/2010 - 20/10/2010", "1,440 minutes"},
            {"ans/2", "720 minutes"},
            {"@(21/10/2010 - 20/10/2010)/2", "720 minutes"},
            {"@20/10/2010 to 21/10/2010 as hours", "24 hours"},
            {"@(20/10/2010 to 21/10/2010)/2 + 15minutes as hours", "12.25 hours"},
            
            {"@3:00:00", "180 minutes"},
            {"@3:00:00 as minutes", "180 minutes"},
            {"@3:00:00 as hours", "3 hours"},
             
            {"@3:00", "180 minutes"},
            {"@3:00 as minutes", "180 minutes"},
            {"@3:00 as hours", "3 hours"},
            {"180 minutes", "180 minutes"},
            {"180 minutes as hours", "3 hours"},
            {"180 seconds + 10 minutes", "13 minutes"},
            {"10 minutes + 180 seconds", "13 minutes"},
            {"100 seconds as time", "00:01:40"}
        };

        public static readonly Dictionary<string, string> hourminsecTimeUnit = new Dictionary<string, string>
        {
            {"@4pm to 6pm", "02:00:00"},
            {"ans", "02:00:00"},
            {"n = ans + 10minutes", "02:10:00"},
            {"n/2", "01:05:00"},
            {"@4pm to 6pm as hours", "2 hours"},
            {"ans/1.5 as minutes" , "80 minutes"},
            {"@ans + 1:00:00" , "02:20:00"},
            {"@(20/10/2010 to 21/10/2010)/2 + 15minutes as hours", "12.25 hours"},
            
            {"@3:00:00", "03:00:00"},
            {"@3:00:00 as minutes", "180 minutes"},
            
            {"@3:00", "03:00:00"},
            {"@3:00 as hours", "3 hours"},
            {"180 minutes", "03:00:00"},
            {"180 minutes as hours", "3 hours"},
            {"180 seconds + 10 minutes", "00:13:00"},
            {"10 minutes + 180 seconds", "00:13:00"}
        };

        /// <summary>
        /// The hour-and-minute variant of the clock-form table: it uses the same inputs and the
        /// same values, with the seconds field dropped from every clock result. 02:00:00 becomes
        /// 02:00, and 140 minutes becomes 02:20. Results converted with "as" keep their unit text
        /// unchanged, for example 12.25 hours for half of a one-day span plus 15 minutes.
        /// </summary>
        public static readonly Dictionary<string, string> hourminTimeUnit = new Dictionary<string, string>
        {
            {"@4pm to 6pm", "02:00"},
            {"ans", "02:00"},
            {"n = ans + 10minutes", "02:10"},
            {"n/2", "01:05"},
            {"@4pm to 6pm as hours", "2 hours"},
            {"ans/1.5 as minutes" , "80 minutes"},
            {"@ans + 1:00:00" , "02:20"},
            {"@(20/10/2010 to 21/10/2010)/2 + 15minutes as hours", "12.25 hours"},
            
            {"@3:00:00", "03:00"},
            {"@3:00:00 as minutes", "180 minutes"},
            
            {"@3:00", "03:00"},
            {"@3:00 as hours", "3 hours"},
            {"180 minutes", "03:00"},
            {"180 minutes as hours", "3 hours"},
            {"180 seconds + 10 minutes", "00:13"},
            {"10 minutes + 180 seconds", "00:13"}
        };


        public static readonly Dictionary<string, string> fullDatetimeformat = new Dictionary<string, string>
        {
            {"@20/10/2012", "Sat 20 Oct 2012 00:00:00"},
            {"n = ans + 4days", "Wed 24 Oct 2012 00:00:00"},
            {"n - 3 weeks", "Wed 3 Oct 2012 00:00:00"},
            {"@20/10/2012 10:20:30", "Sat 20 Oct 2012 10:20:30"},
            {"@16 oct 2011 + 30days", "Mon 14 Nov 2011 23:00:00"},
            {"ans - 1year", "Sun 14 Nov 2010 23:00:00"},
        };

        /// <summary>
        /// Short date-time format: dd/MM/yyyy HH:mm with the day zero-padded and seconds dropped.
        /// The inputs and dates match the full-format table line for line: 3 Oct expects 03/10/2012
        /// 00:00, and 10:20:30 expects 10:20. The 30-day addition again expects 23:00 on
        /// 14/11/2011, so only the layout differs between the two tables, not the arithmetic.
        /// </summary>
        public static readonly Dictionary<string, string> shortDatetimeformat = new Dictionary<string, string>
        {
            {"@20/10/2012", "20/10/2012 00:00"},
            {"n = ans + 4days", "24/10/2012 00:00"},
            {"n - 3 weeks", "03/10/2012 00:00"},
            {"@20/10/2012 10:20:30", "20/10/2012 10:20"},
            {"@16 oct 2011 + 30days", "14/11/2011 23:00"},
            {"ans - 1year", "14/11/2010 23:00"},  
        };

        public static readonly Dictionary<string, string> utcIn = new Dictionary<string, string>
        {
            {"@29/10/2012", "Mon 29 Oct 2012 00:00:00"},
            {"@28/5/2012", "Mon 28 May 2012 01:00:00"},
            {"@28/10/2012 + 1 day", "Mon 29 Oct 2012 00:00:00"},
            {"@28/5/2012 + 1 day", "Tue 29 May 2012 01:00:00"},

        };

        /// <summary>
        /// The input-side UTC table shown as a date only, dd/MM/yyyy with the month zero-padded.
        /// The one-hour shifts in the full form fall inside the same day here, so they leave no
        /// trace: 28 May 01:00 shows as 28/05/2012. These four expected values are identical, entry
        /// for entry, to utcOutShortdate and utcInOutShortdate.
        /// </summary>
        public static readonly Dictionary<string, string> utcInShortdate = new Dictionary<string, string>
        {
            {"@29/10/2012", "29/10/2012"},
            {"@28/5/2012", "28/05/2012"},
            {"@28/10/2012 + 1 day", "29/10/2012"},
            {"@28/5/2012 + 1 day", "29/05/2012"},

        };

        public static readonly Dictionary<string, string> utcOut = new Dictionary<string, string>
        {
            {"@29/10/2012", "Mon 29 Oct 2012 00:00:00"},
            {"@28/5/2012", "Sun 27 May 2012 23:00:00"},
            {"@28/10/2012 + 1 day", "Sun 28 Oct 2012 23:00:00"},
            {"@28/5/2012 + 1 day", "Mon 28 May 2012 23:00:00"},
        };

        /// <summary>
        /// The output-side UTC table in short date form, with dates only and the month zero-padded.
        /// Its four expected values match utcInShortdate and utcInOutShortdate exactly, so a change
        /// to how short dates are produced in any one of these three modes shows up in all three
        /// tables.
        /// </summary>
        public static readonly Dictionary<string, string> utcOutShortdate = new Dictionary<string, string>
        {
            {"@29/10/2012", "29/10/2012"},
            {"@28/5/2012", "28/05/2012"},
            {"@28/10/2012 + 1 day", "29/10/2012"},
            {"@28/5/2012 + 1 day", "29/05/2012"},
        };

        /// <summary>
        /// UTC applied on both input and output. No entry expects any hour shift: each date comes
        /// back at midnight as typed. Adding a day to 28 Oct expects a full 24 hours, Mon 29 Oct
        /// 2012 00:00:00, and adding a day to 28 May expects Tue 29 May 00:00:00. Compare the 23:00
        /// results in the output-only table and the 01:00 results in the input-only one.
        /// </summary>
        public static readonly Dictionary<string, string> utcInOut = new Dictionary<string, string>
        {
            {"@29/10/2012", "Mon 29 Oct 2012 00:00:00"},
            {"@28/5/2012", "Mon 28 May 2012 00:00:00"},
            {"@28/10/2012 + 1 day", "Mon 29 Oct 2012 00:00:00"},
            {"@28/5/2012 + 1 day", "Tue 29 May 2012 00:00:00"},
        };

        /// <summary>
        /// The combined UTC mode in short date form. Its four expected values are identical to the
        /// other two short-date UTC tables: 29/10/2012, 28/05/2012, 29/10/2012 and 29/05/2012.
        /// </summary>
        public static readonly Dictionary<string, string> utcInOutShortdate = new Dictionary<string, string>
        {
            {"@29/10/2012", "29/10/2012"},
            {"@28/5/2012", "28/05/2012"},
            {"@28/10/2012 + 1 day", "29/10/2012"},
            {"@28/5/2012 + 1 day", "29/05/2012"},
        };


        /// <summary>
        /// Results are shown in base 16 with the g` prefix, and inputs may mix bases and fractions.
        /// 100 expects g`64, since 6×16 + 4 = 100. 2`10000 = 16 expects g`10. 12÷8 = 1.5 expects
        /// g`1.8, as 8/16 = 0.5. 2`10.1 = 2.5 expects g`2.8. g`10.8 × 2`10.1 = 16.5 × 2.5 = 41.25,
        /// which expects g`29.4: 2×16 + 9 = 41 and 4/16 = 0.25.
        /// </summary>
        public static readonly Dictionary<string, string> numberBase = new Dictionary<string, string>
        {
            {"100", "g`64"},
            {"g`10 + g`10", "g`20"},
            {"2`10000", "g`10"},
            {"12÷8", "g`1.8"},
            {"2`10.1", "g`2.8"},
            {"g`10.8×2", "g`21"},
            {"g`10.8×2`10.1", "g`29.4"},
        };

        /// <summary>
        /// $ means usd in this table, and amounts convert at fixed rates read off the expected
        /// values: 10$ as £ expects £6.00 (1 usd = £0.60), and as cad 12.00 cad (1 usd = 1.2 cad).
        /// A bare "$" counts as one unit, giving £0.60. Mixed sums keep the left currency: £15 + 5$
        /// expects £15 + £3 = £18.00, and 5$ + £15 expects $5 + $25 = $30.00. The last entry
        /// expects a compound unit with a mixed-types warning.
        /// </summary>
        public static readonly Dictionary<string, string> auto_usd_Currency = new Dictionary<string, string>
        {
            {"$ as £", "£0.60"}, 
            {"10$ as £", "£6.00"},
            {"10$", "$10.00"},
            {"n = ans", "$10.00"},
            {"n as £", "£6.00"},
            {"n as $", "$10.00"},
            {"n as usd", "$10.00"},
            {"n as cad", "12.00 cad"},
            {"10cad", "10.00 cad"},
            {"10usd", "$10.00"},
            {"15£", "£15.00"},
            {"ans", "£15.00"},
            {"£15 + 5$", "£18.00"},
            {"5$ + £15", "$30.00"},
            {"total", "£113.60"},
            {"acre × $9 ÷ ft² as £", "235,224.00 £^2/ft2 <warning: mixed types>"},
            
        };

        /// <summary>
        /// $ means cad in this table, and results show in usd. "10$" expects 8.33 usd, "n as cad"
        /// gives $10.00, and "10cad" is again 8.33 usd. 15£ expects 25.00 usd, and 10$ as £ gives
        /// £5.00. Unlike the usd-first table, both orders of £15 + 5$ expect the same 29.17 usd: 25
        /// + 10/12 × 5 = 29.1667, rounded to two places.
        /// </summary>
        public static readonly Dictionary<string, string> usd_cad_Currency = new Dictionary<string, string>
        {
            {"10$ as £", "£5.00"},
            {"10$", "8.33 usd"},
            {"n = ans", "8.33 usd"},
            {"n as £", "£5.00"},
            {"n as $", "$10.00"},
            {"n as usd", "8.33 usd"},
            {"n as cad", "$10.00"},
            {"10cad", "8.33 usd"},
            {"10usd", "10.00 usd"},
            {"15£", "25.00 usd"},
            {"ans", "25.00 usd"},
            {"£15 + 5$", "29.17 usd"},
            {"5$ + £15", "29.17 usd"},
            {"total", "176.67 usd"},
        };


        public static readonly Dictionary<string, string> US_acid = new Dictionary<string, string>
        {
            {"5,000,000", "5,000,000"},
            {"mod(7.5,5)","2.5"},
            {"1+1","2"},
            {"1.5*1.5","2.25"},
            {"1+;1+1","2"},
            {"1+:1+1","2"},
            {"1+1'+1","2"},

            {"hello;@5:00", "05:00:00"},
            {"@10/15/90 5:5:5", "Mon 15 Oct 1990 05:05:05"},
            {"@5:5:5", "05:05:05"},
            {"@05:06:07", "05:06:07"},
            {"@5:00", "05:00:00"},

            {"@11/15/1990 05:05:05","Thu 15 Nov 1990 05:05:05"},
            {"@11/15/1990 5:5:5","Thu 15 Nov 1990 05:05:05"},
            {"@11/15/90 5:5:5","Thu 15 Nov 1990 05:05:05"},
            {"ans" , "Thu 15 Nov 1990 05:05:05"},
            

        };

        /// <summary>
        /// US short date-time and time totals. "total" expects 00:10:05, the sum of the two spans
        /// above it. The short format is month/day/year with a 12-hour clock and an unpadded hour:
        /// midnight shows as 12:00 AM. Adding 5.5 hours gives 5:30 AM, n copies ans, and n + 1
        /// minute expects 5:31 AM, so these lines depend on running in the listed order.
        /// </summary>
        public static readonly Dictionary<string, string> US2_acid = new Dictionary<string, string>
        {
            {"@0:10:00", "00:10:00"},
            {"@0:00:05", "00:00:05"},
            {"total" , "00:10:05"},

            {"@11/15/1990", "11/15/1990 12:00 AM"},
            {"ans + 5.5hours", "11/15/1990 5:30 AM"},
            {"n=ans", "11/15/1990 5:30 AM"},
            {"n+1minute", "11/15/1990 5:31 AM"},          
            
        };

        public static readonly Dictionary<string, string> china_acid = new Dictionary<string, string>
        {
            {"5,000,000", "5,000,000"},
            {"mod(7.5,5)","2.5"},
            {"1+1","2"},
            {"1.5*1.5","2.25"},
            {"1+;1+1","2"},
            {"1+:1+1","2"},
            {"1+1'+1","2"},

            {"hello;@5:00", "05:00:00"},
            {"@5:5:5", "05:05:05"},
            {"@05:06:07", "05:06:07"},
            {"@5:00", "05:00:00"},

            {"@90/10/15 5:5:5", "周一 15 10月 1990 05:05:05"},
            {"@1990/11/15 05:05:05","周四 15 11月 1990 05:05:05"},
            {"@1990/11/15 5:5:5","周四 15 11月 1990 05:05:05"},
            {"@90/11/15 5:5:5","周四 15 11月 1990 05:05:05"},
            {"ans" , "周四 15 11月 1990 05:05:05"},
            

        };

        public static readonly Dictionary<string, string> russia_acid = new Dictionary<string, string>
        {
            {"2000" , "2\u00A0000"},
            {"mod(7,5;5)","2,5"},
            {"1+1","2"},
            {"1,5*1,5","2,25"},
            {"1+:1+1","2"},
            {"1+1'+1","2"},

            {"hello 123: @5:00", "05:00:00"},
            {"@15.10.90 5:5:5", "Пн 15 окт 1990 05:05:05"},
            {"@5:6:7", "05:06:07"},
            {"@05:06:07", "05:06:07"},
            {"@5:00", "05:00:00"},

            {"@15.11.1990 05:05:05","Чт 15 ноя 1990 05:05:05"},
            {"@15.11.90 5:5:5","Чт 15 ноя 1990 05:05:05"},
            {"ans" , "Чт 15 ноя 1990 05:05:05"},
            {"ans + 5days" , "Вт 20 ноя 1990 05:05:05"},
            

        };

        /// <summary>
        /// Short date-time for the same culture: day.month.year with a 24-hour clock and an
        /// unpadded hour, so midnight expects 15.11.1990 0:00. The first three lines total two
        /// spans, 00:10:00 + 00:00:05, into 00:10:05. The ans, n and n + 1 minute chain depends on
        /// order, ending at 5:31.
        /// </summary>
        public static readonly Dictionary<string, string> russia2_acid = new Dictionary<string, string>
        {
            {"@0:10:00", "00:10:00"},
            {"@0:00:05", "00:00:05"},
            {"total" , "00:10:05"},


            {"@15.11.1990", "15.11.1990 0:00"},
            {"ans + 5.5hours", "15.11.1990 5:30"},
            {"n=ans", "15.11.1990 5:30"},
            {"n+1minute", "15.11.1990 5:31"},          
            
        };

        /// <summary>
        /// A culture with a decimal comma and a point for grouping. "2000" expects 2.000, and the
        /// input "2.000" is read as two thousand, not as 2 with decimals. Arguments are split by
        /// semicolons, as in around(...; ...; 2) and mod(7,5;5). "3600,5 seconds as time" is one
        /// hour and half a second, and it expects 01:00:00, so clock form drops the fraction. Day
        /// names are localized and abbreviated.
        /// </summary>
        public static readonly Dictionary<string, string> germany_acid = new Dictionary<string, string>
        {
             
            {"around(15 - 5%; 15 + 5%; 2)", "True"},
            {"2000" , "2.000"},
            {"2.000" , "2.000"},
            {"mod(7,5;5)", "2,5"},
            {"1+1", "2"},
            {"1,5*1,5", "2,25"},
            {"1+:1+1", "2"},
            {"1+1'+1", "2"},

            {"hello 123: @5:00", "05:00:00"},
            {"@15.10.90 5:5:5", "Mo 15 Okt 1990 05:05:05"},
            {"@5:6:7", "05:06:07"},
            {"@05:06:07", "05:06:07"},
            {"@5:00", "05:00:00"},

            {"@15.11.1990 05:05:05", "Do 15 Nov 1990 05:05:05"},
            {"@15.11.90 5:5:5", "Do 15 Nov 1990 05:05:05"},
            {"ans" , "Do 15 Nov 1990 05:05:05"},
            {"ans + 5days" , "Di 20 Nov 1990 05:05:05"},
            {"3600,5 seconds as time" , "01:00:00"},
            

        };

        /// <summary>
        /// Short date-time for the point-grouping culture: dd.MM.yyyy with a zero-padded 24-hour
        /// clock, so midnight expects 15.11.1990 00:00. The added span uses the decimal comma: "ans
        /// + 5,5hours" expects 05:30. The time total of the first two spans expects 00:10:05, as in
        /// the other second-sheet tables.
        /// </summary>
        public static readonly Dictionary<string, string> germany2_acid = new Dictionary<string, string>
        {
            {"@0:10:00", "00:10:00"},
            {"@0:00:05", "00:00:05"},
            {"total" , "00:10:05"},

            {"@15.11.1990", "15.11.1990 00:00"},
            {"ans + 5,5hours", "15.11.1990 05:30"},
            {"n=ans", "15.11.1990 05:30"},
            {"n+1minute", "15.11.1990 05:31"},          
            
        };

        public static readonly Dictionary<string, string> denmark_acid = new Dictionary<string, string>
        {
            {"2000" , "2.000"},
            {"2.000" , "2.000"},
            {"mod(7,5;5)", "2,5"},
            {"1+1", "2"},
            {"1,5*1,5", "2,25"},
            {"1+:1+1", "2"},
            {"1+1'+1", "2"},

            {"hello 123: @5:00", "05:00:00"},
            {"@15.10.90 5:5:5", "ma 15 okt 1990 05:05:05"},
            {"@5:6:7", "05:06:07"},
            {"@05:06:07", "05:06:07"},
            {"@5:00", "05:00:00"},

            {"@15-11-1990 05:05:05", "to 15 nov 1990 05:05:05"},
            {"@15-11-90 5:5:5", "to 15 nov 1990 05:05:05"},
            {"ans" , "to 15 nov 1990 05:05:05"},
            {"ans + 5days" , "ti 20 nov 1990 05:05:05"},
            

        };

        /// <summary>
        /// Short date-time with dashes, dd-MM-yyyy and a zero-padded hour. The last line subtracts
        /// a fractional day span: 15 Nov 00:00 minus 5,5 days = 5 days 12 hours earlier, which
        /// expects 09-11-1990 12:00. The ans, n and n + 1 minute chain relies on listed order,
        /// ending at 05:31.
        /// </summary>
        public static readonly Dictionary<string, string> denmark2_acid = new Dictionary<string, string>
        {
            {"@0:10:00", "00:10:00"},
            {"@0:00:05", "00:00:05"},
            {"total" , "00:10:05"},

            {"@15-11-1990", "15-11-1990 00:00"},
            {"ans + 5,5hours", "15-11-1990 05:30"},
            {"n=ans", "15-11-1990 05:30"},
            {"n+1minute", "15-11-1990 05:31"},          
            {"@15-11-1990 - 5,5days", "09-11-1990 12:00"},            
        };

        public static readonly Dictionary<string, string> spain3_acid = new Dictionary<string, string>
        {
            {"2000" , "2.000"},
            {"2.000" , "2.000"},
            {"mod(7,5;5)", "2,5"},
            {"1+1", "2"},
            {"1,5*1,5", "2,25"},
            {"1+:1+1", "2"},
            {"1+1'+1", "2"},

            {"hello 123: @5:00", "05:00:00"},
            {"@15/10/90 5:5:5", "lu. 15 oct. 1990 05:05:05"},
            {"@5:6:7", "05:06:07"},
            {"@05:06:07", "05:06:07"},
            {"@5:00", "05:00:00"},

            {"@15/11/1990 05:05:05", "ju. 15 nov. 1990 05:05:05"},
            {"@15/11/90 5:5:5", "ju. 15 nov. 1990 05:05:05"},
            {"ans" , "ju. 15 nov. 1990 05:05:05"},
            {"ans + 5days" , "ma. 20 nov. 1990 05:05:05"},
            

        };

        /// <summary>
        /// Short date-time for the slash culture: dd/MM/yyyy with an unpadded 24-hour hour, so
        /// midnight expects 15/11/1990 0:00. "ans + 5,5hours" takes the decimal comma and expects
        /// 5:30, and n + 1 minute expects 5:31. The first three lines check that "total" sums only
        /// the two spans, to 00:10:05.
        /// </summary>
        public static readonly Dictionary<string, string> spain4_acid = new Dictionary<string, string>
        {
            {"@0:10:00", "00:10:00"},
            {"@0:00:05", "00:00:05"},
            {"total" , "00:10:05"},

            {"@15/11/1990", "15/11/1990 0:00"},
            {"ans + 5,5hours", "15/11/1990 5:30"},
            {"n=ans", "15/11/1990 5:30"},
            {"n+1minute", "15/11/1990 5:31"},          
            
        };

        public static readonly Dictionary<string, string> spainDottedTime_acid = new Dictionary<string, string>
        {
            {"2000" , "2.000"},
            {"2.000" , "2.000"},
            {"mod(7,5;5)", "2,5"},
            {"1+1", "2"},
            {"1,5*1,5", "2,25"},
            {"1+:1+1", "2"},
            {"1+1'+1", "2"},

            {"hello 123: @5.00", "05.00.00"},
            {"@15/10/90 5.5.5", "lu. 15 oct. 1990 05.05.05"},
            {"@5.6.7", "05.06.07"},
            {"@05.06.07", "05.06.07"},
            {"@5.00", "05.00.00"},

            {"@15/11/1990 05.05.05", "ju. 15 nov. 1990 05.05.05"},
            {"@15/11/90 5.5.5", "ju. 15 nov. 1990 05.05.05"},
            {"ans" , "ju. 15 nov. 1990 05.05.05"},
            {"ans + 5days" , "ma. 20 nov. 1990 05.05.05"},
            

        };

        public static readonly Dictionary<string, string> spainDottedTime2_acid = new Dictionary<string, string>
        {
            {"@0:10:00", "00.10.00"},
            {"@0.10.00", "00.10.00"},
            {"@0.00.05", "00.00.05"},
            {"total" , "00.20.05"},

            {"@15/11/1990", "15/11/1990 0.00"},
            {"ans + 5,5hours", "15/11/1990 5.30"},
            {"n=ans", "15/11/1990 5.30"},
            {"n+1minute", "15/11/1990 5.31"},   
            
            {"@1,02.03.04","1,02.03.04"}
                       
            
        };

        /// <summary>
        /// The smoke set from the top of the class rewritten for a decimal-comma culture. Inputs
        /// use commas for fractions, and results come back the same way. "2*3,5" expects 7, "5/2"
        /// expects 2,5, "1m + 10cm" expects 1,1 m, "5in as cm" expects 12,7 cm, and money gets two
        /// comma decimals, £30,00. The label, the ignored word and the quoted tail behave as in the
        /// point-decimal version.
        /// </summary>
        public static readonly Dictionary<string, string> spain_citricAcid = new Dictionary<string, string>
        { 
            {"1+1", "2"},
            {"2*3,5", "7"},
            {"5/2", "2,5"},
            {"3^2", "9"},
            {"((1+4)*3)^2", "225"},
            {"n = 4 + 1", "5"},
            {"2n + n*2" , "20"},
            {"1m + 10cm", "1,1 m"},
            {"bought: £20 oranges + £10 'from tesco", "£30,00"},
            {"50 + 10%", "55"},
            {"5in as cm", "12,7 cm"},
            {"50mb / 10sec", "5 mb/sec"},       
        };


        /// <summary>
        /// A subset of the main sheet under decimal-comma, point-grouping and semicolon-argument
        /// rules. With cd = 5, "n = cd^2,2" expects 5^2.2 ≈ 34,493242. "2,5 + (4,4*5,3)m/1,2 cm" is
        /// 23,32 m = 2332 cm ÷ 1,2 = 1.943,3333, plus 2,5, giving 1.945,8333. "4,5%187,5" expects
        /// 4.5 ÷ 187.5 = 2,4%. Because ";" separates arguments, "5 + hello; 1 + 1" keeps
        /// everything, so 5 + 1 + 1 = 7. The colon still ends a label, so "5 + hello: 1 + 1"
        /// expects 2.
        /// </summary>
        public static readonly Dictionary<string, string> spain_sulphuricAcid = new Dictionary<string, string>
        {

            {"'''''''''''''''''''''Master;",""},

            //stress tests:
            {"1.000", "1.000"},
            {"$50,5","$50,50"},
            {"50,5$","$50,50"},
            {"n = cd^2,2", "34,493242"},   
            {"cd = 4 + b" , "7"},
            {"b = 3", "3"},
            {"cd = 5" , "5"},

            {"(4)cd + cd(4)cd + 2(4)2 + 2(cd)2 + cd(cd)cd + 2atan2(1;1)" , "282,5708"},
            {"ofunc(x;y) = sin(x) + log(y/2) + 5", "<function>"},
            {"2,2^5^3,3_4,4" , "8,7807145"},
            {"ofunc(3;4)^2" , "29,616997"},
            {"£50 + £20 + 40 cm + 8 oranges + 20 dingbats", "£138,00 <warning: mixed types>"},
            {"average(5; 30; 40) + floor(45;5) + atan2(1;1)/pi" , "70,25"},
            {"top level 1,0(1,1(1,2(1,3(2,0(2,1(2,2(2,3 deeply nested)2,2)2,1)2,0)1,3)1,2)1,1)1,0 top level" , "578,23762"},
            {"5E3 + 5E+3 + 5E-3" , "10.000,005"},
            {"1 + if(1>2;100;1000) + 1" , "1.002"},
            {"1 + if(1<2;100;1000) + 1" , "102"},
            

            {"'''''''''''''''''''''Filter English words;",""},
            {"5 + hello; 1 + 1" , "7"},
            {"5 + hello: 1 + 1" , "2"},
            {"20 + 40'woof" , "60"},
            {"atan2(5;6)" , "0,87605805"},
            {"2atan2(5;6)" , "1,7521161"},

            {"'''''''''''''''''''''Percentages;",""},
            {"50,5%" , "50,5%"},
            {"(50,5%)" , "0,505"},
            {"50,6 + 10%" , "55,66"},
            {"50 + 10,5%","55,25"},
            {"50 + (10,5)%" , "55,25"},
            {"10% + 50" , "50,1"},
            {"5 cm + 10%" , "5,5 cm"},
            {"5,6 cm + 10%" , "6,16 cm"},
            {"5,6cm + 10%" , "6,16 cm"},
            {"(90% + 99,1) + 10%" , "110"},
            {"10,5%*50" , "5,25"},
            {"4,5%187,5" , "2,4%"},

            
            {"'''''''''''''''''''''units;",""},
            {"(1,5 cm*1,5 cm) + (1,5 mm*1,5 mm)" , "2,2725 cm^2"},
            {"5,4 cm *(2,3 + 4,2)" , "35,1 cm"},
            {"4 cm as km" , "0,00004 km"},
            {"2,5 + (4,4*5,3)m/1,2 cm" , "1.945,8333"},
            {"4,35E4  cm" , "43.500 cm"},



//********************************** variables with units ****************************************
            {"'-----------------variables with units",""},
            {"n = 5" , "5"},
            {"£3*n" , "£15,00"},
            {"£5*6 days" , "£30,00 days"}, 

//********************************** globals ****************************************
            {"'-----------------globals",""},
            {"clear " , ""},
            {"50%" , "50%"},
            {"5" , "5"},
            {"total + 1" , "6,5"},
            {"clear" , ""},
            {"4" , "4"},
            {"5 + 1 cm" , "6 cm"},
            {"subtotal" , "10 cm"},
            {"1" , "1"},
            {"3" , "3"},
            {"25%" , "25%"},
            {"subtotal + 10" , "15"},
            {"total" , "17,5 cm"},
            {"averageall" , "3,5 cm"},
            {"count" , "5"},

//********************************** BASES ****************************************
            {"'-----------------BASES",""},
            {"g`e2a,c8 + 10" , "3.636,7813"},

//********************************** TIME ****************************************
            {"'-----------------TIME",""},
            {"clear   for datetimes A",""},
            {"@ 10:00 to 12:51" , "02:51:00"},
            {"@ 4am to 4pm" , "12:00:00"},
            {"@ 13:06 to 13:18" , "00:12:00"},
            {"total for datetimes" , "15:03:00"},
            {"total for datetimes as hours" , "15,05 hours"},
            {"workday = 25 hours" , "25 hours"},
            {"time left: workday - total" , "9,95 hours"},
            {"time left: workday - total as minutes" , "597 minutes"},
            {"@ 10:00 to 12:51 as minutes" , "171 minutes"},            
            
            {"clear   for datetimes B",""},
            {"@(2:51:00 + 00:10:00 + 00:00:10)" , "03:01:10"},
            {"@ 3pm to 5pm" , "02:00:00"},
            {"@average( 10:00:00;19:00:00 )" , "14:30:00"},
            {"@ 10:00 to 10:11" , "00:11:00"},
            {"@10:00:00 as minutes" , "600 minutes"},
            {"@10/10/10 10:00:00" , "do. 10 oct. 2010 10:00:00"},
            {"@10/10/10 10:00:00 + 1hour" , "do. 10 oct. 2010 11:00:00"},
            {"@10/10/10 10:00:00 - 1hour" , "do. 10 oct. 2010 09:00:00"},
            {"@10/10/10 - 1hour" , "sá. 9 oct. 2010 23:00:00"},
            {"@ 11/10/10 - 10/10/10" , "1,00:00:00"},
            {"@ 11/10/10 - 10/10/10 - 1hour" , "23:00:00"},
            {"@10:10:10" , "10:10:10"},
            {"@10:10:10 + 00:00:10" , "10:10:20"},
            {"@ 10/10/10" , "do. 10 oct. 2010 00:00:00"},
            {"@10:10" , "10:10:00"},
            {"@1/1/10 to 1/1/11" , "365,00:00:00"},
            {"@ 10/10/10  to  11/10/10" , "1,00:00:00"},
            {"@10/10/10 10:00:00 to 11/10/09" , "-364,10:00:00"},
            {"@10/10/10 10:00:00 to 10/10/10 11:00:00" , "01:00:00"},
            {"@10:00:00 to 12:00:00" , "02:00:00"},
            {"@1,10:00:00 + 1hour as hours" , "35 hours"},
            {"@ 10:00 - 12:51" , "-02:51:00"},
            {"@ 10:00 - 12:51 + 1minute" , "-02:50:00"},
            {"@ 10:00 + 2hours" , "12:00:00"},
            {"@ 10/10/1500" , "<error> - Year must be from 1601 to 9999"},
            {"@ average(10:00:00; 5:00:00)" , "07:30:00"},
            {"@4pm to 5pm as minutes" , "60 minutes"},
            {"@max(7:00; 10:00  ; 3:00)" , "10:00:00"},
            {"@32.000 + average(5;10)" , "32.007,5"},
            {"hourn = @1:00" , "01:00:00"},
            {"hourn + 10" , "01:00:10"},
            {"hello there: testquotevar = 10" , "10"},
            {"testquotevar" , "10"},            

//********************************** MISC ****************************************
            {"'-----------------MISC",""},
            {"tvar = 5" , "5"},
            {"tfunc(x) = x + 1" , "<function>"},
            {"tfunc = 5" , "<error> `tfunc` exists as a stored function"},
            {"bv = 1" , "1"},
            {"tfunc2(a;b) = a+b" , "<function>"},
            {"tfunc2(bv;bv)" , "2"},            
            {"4 == 4" , "True"},
            {"5 = " , "5"},
            {"$500k" , "$500.000,00"},
            {"aof = 2,5" , "2,5"},
            {"500,5of2,5" , "1.251,25"},
            {"half of aof" , "1,25"},           
            {"1/4 of 5" , "1,25"},
            {"quarter of 5" , "1,25"},
            {"$5.000" , "$5.000,00"}
                 
        };

    }
}
