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
        public bool leftAssociative;

        public odata(string help=null, string doc=null, bool showInMenu=true, bool unaryOp=false, int precedence=0, bool leftAssociative=true){
            this.help = help;
            this.doc = doc;           
            this.showInMenu = showInMenu;
            this.unaryOp = unaryOp;
            this.precedence = precedence;
            this.leftAssociative = leftAssociative;
        }
    }   
}
