using System.Collections.Generic;
using System.Windows.Forms;

namespace OpalCalc{
    public class fdata{
        public string help; // current symbol in menu
        public string doc;  // description of what the operator does in full sentence
        public string code;
        public string readableCode;
        public string header;
		public string math; // output a google charts compliant actual math markup
        public Dictionary<string, string> parameters;
        public bool showInMenu;
        public int numParams;

        /// <summary>
        /// Every field is optional and parameters may be null. numParams is set separately and is
        /// never derived from parameters, so the two can disagree.
        /// </summary>
        public fdata(string code=null, string header=null, string help=null, string doc=null, string readableCode=null, bool showInMenu=true, int numParams=0, Dictionary<string, string> parameters=null, string math=null){
            this.help = help;
            this.code = code;
            this.header = header;
            this.doc = doc;
            this.readableCode = readableCode;
            this.showInMenu = showInMenu;
            this.numParams = numParams;
            this.parameters = parameters;
			this.math = math;
        }
    }   
}
