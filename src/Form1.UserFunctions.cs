/*
 * Holds the default text for the user functions file: a header of comment lines on how to add
 * functions, followed by three example functions written in JavaScript.
 */
using System.Windows.Forms;
using Jint;
using Jint.Native;
using System.Resources;
using System.IO.Compression;
using Microsoft.Win32;

namespace OpalCalc{
    public partial class Form1 : Form{
		/// <summary>
		/// Lines are joined with "\r\n", and the examples cover a one-argument function, a function
		/// that sums any number of arguments through the arguments object, and a loop with a local
		/// variable.
		/// </summary>
		public static string userFunctionsDefaultText = "// IMPORTANT: Instead of editing this text file, functions can be entered directly into the calculator by using something like: myfunc(x,y) = x+y\r\n// However, for more flexibility (e.g. while/for/nested loops, and local variables etc.) then edit this file, but make sure you close OpalCalc while doing so, and reopen OpalCalc at the end. Note: All functions here are written in the form of Javascript functions.\r\n//\r\n\r\nfunction exampleAddOneFunction(n) { return n+1; }\r\n\r\nfunction exampleSumFunction() { var t=0; for (var i = 0; i < arguments.length; i++) { t+=arguments[i]; } return t; }\r\n\r\nfunction exampleTrianglefunction(n) {\r\n var sum=0;\r\n for (var i = 0; i <= n; i++) { sum += i; }\r\n return sum;\r\n}\r\n";
    }
}
