namespace OpalCalc
{
    /// <summary>The OpInfo</summary>
    public class opinfo
    {
        #region Fields

        /// <summary>Is the op precedence considered left associative</summary>
        public bool leftAssociative;

        /// <summary>
        /// This is the rank compared between operators while parsing. Its scale is set by the
        /// callers.
        /// </summary>
        public int precedence;

        /// <summary>Whether the operator is binary</summary>
        public bool binaryOp;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// Arguments are precedence, associativity and arity, and each is stored unchanged.
        /// </summary>
        public opinfo(int precedence, bool leftAssociative, bool binaryOp)
        {
            this.precedence = precedence;
            this.leftAssociative = leftAssociative;
            this.binaryOp = binaryOp;
        }

        #endregion Constructors and Destructors
    }
}
