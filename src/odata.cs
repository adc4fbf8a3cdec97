using System.Windows.Forms;

namespace OpalCalc{
    public class odata{
        public string help; // current symbol in menu
        public string doc;  // description of what the operator does in full sentence
        public bool showInMenu;
        public bool unaryOp;  // like negative sign
        public int precedence;
        /// <summary>
        /// true groups equal-precedence operators from the left, e.g. 2-3-4 is (2-3)-4; false
        /// groups them from the right.
        /// </summary>
        public bool leftAssociative; // -1 means right-associative (true = left associative) (associativity=which order to do ***: 3.0**2.0**2.0 => 3.0**4.0 csharp, 3.0**2.0**2.0 => 9.0, left-assoc)

        /// <summary>
        /// The dontTrimEnd argument is what sets unaryOp.
        /// </summary>
        public odata(string help=null, string doc=null, bool showInMenu=true, bool dontTrimEnd=false, int precedence=0, bool leftAssociative=true){
            this.help = help;
            this.doc = doc;           
            this.showInMenu = showInMenu;
            this.unaryOp = dontTrimEnd;
            this.precedence = precedence;
            this.leftAssociative = leftAssociative;
        }
    }   
}
