namespace OpalCalc
{
    /// <summary>Extra data carried by a token</summary>
    /// <param name="degree">The power the unit is raised to, as 2 in
    /// cm^2</param>
    /// <param name="specificType">the unit's name, as cm</param>
    public class udata
    {
        #region Fields

        public int degree;

        public string specificType;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// specificType defaults to an empty string, so callers giving only a degree get empty
        /// text, never null.
        /// </summary>
        public udata(int degree, string specificType = "")
        {
            this.degree = degree;
            this.specificType = specificType;
        }

        #endregion Constructors and Destructors
    }
}
