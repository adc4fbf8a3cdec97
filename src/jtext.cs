namespace OpalCalc
{
    /// <summary>The texts of the sheet: the tutorial, the example sheets and the user variables header.</summary>
    public static class jtext
    {
        public static string tutorial = "OpalCalc QuickStart\n";
        public static string shopping = "";
        public static string shoppingandroom = "";
        public static string complexsums = "";
        public static string workday = "";
        public static string datesandtimes = "";
        public static string varhelp = "";
    }
}
