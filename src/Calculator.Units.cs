using System;
using System.Collections.Generic;
using System.IO;

namespace OpalCalc
{
    public partial class Calculator
    {
        public void updateCurrencies(bool showResult) { }
    }
}
