/*
 * Reads a whole file into one string with a StreamReader and closes the reader after the read.
 */
using System.IO;

namespace OpalCalc{
    public static class zfile{
        public static string readFromFile(string file){
            StreamReader sr = new StreamReader(file);
            string str = sr.ReadToEnd();
            sr.Close();
            return str;
        }
        
    }
}
