/*
 * Pairs a type string with a value string; both default to null.
 */
using System.Windows.Forms;

namespace OpalCalc{
    public class vdata{
        public string type, value;

        public vdata(string type=null, string value=null){
            this.value = value;
            this.type = type;
        }
    }   
}
