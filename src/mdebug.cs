/*
 * Tracks a call nesting level for debug tracing. StartFunction raises the level and StopFunction
 * lowers it, each only when its verbosity is at least debugVerbosity, so the two must be called in
 * pairs with the same verbosity. StartFunction also sets the console text colour to red on every
 * call.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace OpalCalc{
    static class mdebug{
        public static int debugVerbosity = 10;
        private static int level = 0;

        private static void Show(){
        }

        public static void StartFunction(int verbosity){
            Console.ForegroundColor = ConsoleColor.Red;

            if (verbosity >= debugVerbosity){

                StackTrace st = new StackTrace();
                
                string s = st.GetFrame(1).GetMethod().Name;
                for (int i=0; i<level; i++){
                }

                level++;
            }
        }

        public static void StopFunction(int verbosity){
            if (verbosity >= debugVerbosity){
                level--;
                for (int i=0; i<level; i++){
                }
            }
        }
    }
}
