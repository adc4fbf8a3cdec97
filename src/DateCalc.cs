namespace OpalCalc
{
    /// <summary>Dates, times and spans: the part of a line after '@'.</summary>
    public class DateCalc
    {
    }
}
