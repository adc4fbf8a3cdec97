
/*
 * Holds one unit's record: its numeric Value, the measure it belongs to, a default name, and flags
 * for default and user-defined units. Every constructor argument is optional.
 */
namespace OpalCalc
{
	public class UnitInfo{
		public string defaultName;
		public double Value;
		public measure Measure;
		public bool defaultUnit;
		public bool userUnit;

		public UnitInfo(double v=0, measure m=measure.NULL, string defaultName="", bool defaultUnit=false, bool userUnit=false){
			this.Value = v;
			this.Measure = m;
			this.defaultName = defaultName;
			this.defaultUnit = defaultUnit;
			this.userUnit = userUnit;
		}
	}
}
