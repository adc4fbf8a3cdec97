/*
 * Holds one set of interface and syntax-highlighting colours and fills them from a named scheme.
 * The public set method assigns fixed System.Drawing colours for window areas and Col triples for
 * token kinds. It then adjusts saturation in three passes: a per-scheme tweak on the interface
 * colours, the caller's GUI saturation on those same colours, and the caller's text saturation on
 * the token colours. Both saturate overloads share one formula: the Color overload converts to the
 * 0–1 range, delegates to the Col overload and converts back. ToDrawingColor turns a Col into a
 * Color for drawing. Fields are public and changed in place, so wherever a scheme leaves a field
 * unassigned, the value from the previous set call carries over.
 */
using System;
using System.Drawing;

namespace OpalCalc
{
	public class ColourProfile
	{
		/// <summary>
		/// Window and menu colours, which set adjusts with the scheme tweak and GUISaturation;
		/// menuText is assigned but never saturated.
		/// </summary>
		public Color inputBackground;
		public Color outputBackground;
		public Color buttonBackground;
		public Color windowsBackground;
		public Color menuBackground;
		public Color menuBackground2;
		public Color menuText;
		public Color outputFontColor;
		/// <summary>
		/// Token colours held as Red, Green and Blue doubles; most lie in 0–1, but some schemes use
		/// values above 1, and saturate clamps only the lower bound.
		/// </summary>
		public Col number;
		public Col units;
		public Col englishWord;
		public Col englishLine;
		public Col variable;
		public Col function;
		public Col functionCreate;
		public Col functionVariable;
		public Col operators;
		public Col operatorWord;
		public Col Enum;
		public Col nbase;
		public Col specialWord;
		public Col globalWord;
		public Col quoted;
		public Col highlightedBracket;
		/// <summary>
		/// Scales each channel by 255 and casts to byte, which truncates: 0.3 gives 76.5 and so 76.
		/// Alpha is left at full.
		/// </summary>
		public Color ToDrawingColor(Col c)
		{
			return Color.FromArgb((byte)(c.Red*255),(byte)(c.Green*255),(byte)(c.Blue*255));
		}
		/// <summary>
		/// Moves each channel away from luminance by saturation times its distance from it.
		/// Positive values saturate, negative values pull towards grey, and -1 gives the luminance
		/// itself in all three channels. The weights sum to 1, so a grey such as (2,2,2) has
		/// luminance 2 and no saturation changes it. Worked: (0.0,0.3,0.8) has luminance 0.265;
		/// with 0.5, red becomes -0.1325 and is clamped to 0, green becomes 0.3175 and blue 1.0675.
		/// </summary>
		void saturate(ref Col c,double saturation)
		{
			Col result;
			double luminance=c.Red*0.3+c.Green*0.59+c.Blue*0.11;
			result.Red=c.Red-((luminance-c.Red)*saturation);
			result.Green=c.Green-((luminance-c.Green)*saturation);
			result.Blue=c.Blue-((luminance-c.Blue)*saturation);
			// Only negative results are clamped; values above 1 pass through to the caller.
			if(result.Red<0) result.Red=0;
			if(result.Green<0) result.Green=0;
			if(result.Blue<0) result.Blue=0;
			c.Red=result.Red;
			c.Green=result.Green;
			c.Blue=result.Blue;
		}
		/// <summary>
		/// Bridges a Color into the Col formula: channels are divided by 255, adjusted, multiplied
		/// back and capped at 255, the Col overload having already floored them at 0. The result is
		/// rebuilt from red, green and blue only, so any alpha in the input becomes full opacity.
		/// </summary>
		void saturate(ref Color c,double saturation)
		{
			Col x;
			x.Red=(double)c.R/255;
			x.Green=(double)c.G/255.0;
			x.Blue=(double)c.B/255.0;
			saturate(ref x,saturation);
			// The cast truncates rather than rounds.
			int red=(int)(x.Red*255);
			// For the blue of 1.0675 from the worked example, 272.2 truncates to 272 and is capped
			// to 255.
			if(red>255) red=255;
			int green=(int)(x.Green*255);
			if(green>255) green=255;
			int blue=(int)(x.Blue*255);
			if(blue>255) blue=255;
			c=Color.FromArgb(red,green, blue);
		}	
		/// <summary>
		/// Picks a scheme by exact, case-sensitive string match. An unmatched name assigns nothing,
		/// so every field keeps its previous value and the saturation passes below still run on it,
		/// compounding with each repeated call. A saturation of 0 leaves colours as the scheme
		/// defines them.
		/// </summary>
		public void set(string scheme, double textSaturation, double GUISaturation)
		{
			if (scheme=="Black and white")
			{
				inputBackground=Color.FromArgb(0,0,0);
				outputBackground=Color.FromArgb(0,0,0);
				buttonBackground=Color.FromArgb(30,30,30);
				windowsBackground=Color.FromArgb(60,60,60);
				menuBackground=Color.FromArgb(30,30,30);
				menuBackground2=Color.FromArgb(30,30,30);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(255,255,255);
				
				// All token colours here are the same grey, which saturation cannot change, so
				// only highlightedBracket responds to textSaturation in this scheme.
				number = new Col(2,2,2);
				units = new Col(2,2,2);
				Enum = new Col(2,2,2);
				specialWord = new Col(2,2,2);
				operatorWord = new Col(2,2,2);
				globalWord = new Col(2,2,2);
				nbase = new Col(2,2,2);
				operators = new Col(2,2,2);
				function = new Col(2,2,2);
				functionCreate = new Col(2,2,2);
				functionVariable = new Col(2,2,2);
				variable = new Col(2,2,2);
				englishWord = new Col(2,2,2);
				quoted = new Col(2,2,2);
				englishLine = new Col(2,2,2);
				highlightedBracket = new Col(1.0,0.25,0.0);

			}
			else if (scheme=="Comment day")
			{
				inputBackground=Color.FromArgb(255,255,255);
				outputBackground=Color.FromArgb(210,215,233);
				buttonBackground=Color.FromArgb(151,165,189);
				windowsBackground=Color.FromArgb(120,133,162);
				menuBackground=Color.FromArgb(160,175,200);
				menuBackground2=Color.FromArgb(120,133,162);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(0,0,0);
				// These three locals are shared across several token kinds; operators gets a
				// separate Col with the same values as blue.
				Col blue=new Col(0.0,0.3,0.8);
				Col black=new Col(0.0,0.0,0.0);
				Col green=new Col(0.0,0.6,0.0);

				number=black;
				Enum=black;
				specialWord=blue;
				operatorWord = blue;
				globalWord = black;
				nbase=black;
				variable=blue;
				units=blue;
				operators=new Col(0.0,0.3,0.8);
				function=blue;
				functionCreate=blue;
				functionVariable=blue;
				quoted=green;
				englishWord=quoted;
				englishLine=green;
				highlightedBracket=new Col(1.0,0.0,0.0);
			}
			else if (scheme=="Comment night")
			{
				// Window colours match Midnight; only the token colours differ.
				inputBackground=Color.FromArgb(36,36,56);
				outputBackground=Color.FromArgb(94,110,148);
				buttonBackground=Color.FromArgb(62,80,110);
				windowsBackground=Color.FromArgb(77,91,130);
				menuBackground=Color.FromArgb(50,70,100);
				menuBackground2=Color.FromArgb(50,70,100);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(255,255,255);

				Col blue1=new Col(0.5,0.75,1.0);
				Col white=new Col(1.0,1.0,1.0);
				Col green1=new Col(0.0,1.0,0.0);

				
				number = white;
				Enum = white;
				specialWord = blue1;
				operatorWord = blue1;
				globalWord = white;
				nbase = white;
				variable = blue1;
				units = blue1;
				operators = new Col(0.7,0.85,1.0);
				function = blue1;
				functionCreate = blue1;
				functionVariable = blue1;
				quoted = green1;
				englishWord = quoted;
				englishLine = green1;
				highlightedBracket = new Col(1.0,0.0,0.0);
			}
			else if (scheme=="High contrast")
			{
				inputBackground=Color.FromArgb(0,0,0);
				outputBackground=Color.FromArgb(26,26,36);
				buttonBackground=Color.FromArgb(18,18,28);
				windowsBackground=Color.FromArgb(45,50,65);
				menuBackground=Color.FromArgb(25,35,40);
				menuBackground2=Color.FromArgb(25,35,40);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(255,255,255);
				

				// Channels of 1.25 lie above the 0–1 range and nothing in this file caps them.
				number=new Col(1.25,1.25,1.25);
				units=new Col(0.25,1.25,0.25);
				Enum=new Col(1.25,1.25,0.0);
				specialWord=new Col(0.0,1.25,1.25);
				operatorWord=new Col(1.25,1.25,0.5);
				globalWord=new Col(0.0,1.25,1.25);
				nbase=new Col(0.5,1.25,1.25);
				operators=new Col(1.25,1.25,0.25);
				function=new Col(1.25,0.8,0.5);
				functionCreate=new Col(0.0,0.8,0.0);
				functionVariable=new Col(0.0,1.25,0.0);
				variable=new Col(0.25,1.25,0.5);
				englishWord=new Col(1.25,0.75,0.0);
				quoted=new Col(1.25,0.75,0.0);
				englishLine=new Col(1.25,0.75,0.0);
				highlightedBracket=new Col(1.0,0.25,1.0);
			}
			else if (scheme=="Midnight")
			{
				inputBackground=Color.FromArgb(36,36,56);
				outputBackground=Color.FromArgb(94,110,148);
				buttonBackground=Color.FromArgb(62,80,110);
				windowsBackground=Color.FromArgb(77,91,130);
				menuBackground=Color.FromArgb(50,70,100);
				menuBackground2=Color.FromArgb(50,70,100);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(255,255,255);
				number=new Col(1.0,1.0,0.7);
				units=new Col(0.625,0.77,1.4);
				Enum=new Col(0.75,0.75,0.85);
				specialWord=new Col(0.9,0.5,0.7);
				operatorWord=new Col(0.8,0.6,1.0);
				globalWord=new Col(0.0,0.7,0.7);
				nbase=new Col(0.5,1.0,0.35);
				operators=new Col(1.0,0.65,0.47);
				function=new Col(0.5,0.9,0.7);
				functionCreate=new Col(0.2,0.7,0.3);
				functionVariable=new Col(0.3,0.9,0.4);
				variable=new Col(0.625,0.77,1.4);
				englishWord=new Col(1.0,0.4,0.5);
				quoted=new Col(1.0,0.4,0.5);
				englishLine=new Col(0.9,0.8,0.8);
				highlightedBracket=new Col(1.0,0.0,0.0);
			}
			else if (scheme=="Volcano")
			{
				inputBackground=Color.FromArgb(56,36,36);
				outputBackground=Color.FromArgb(148,110,94);
				buttonBackground=Color.FromArgb(110,70,62);
				windowsBackground=Color.FromArgb(130,91,77);
				menuBackground=Color.FromArgb(95,62,52);
				menuBackground2=Color.FromArgb(95,62,52);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(255,255,255);
				number=new Col(1.0,1.0,0.7);
				units=new Col(0.625,0.77,1.4);
				Enum=new Col(0.75,0.75,0.85);
				specialWord=new Col(0.9,0.5,0.7);
				operatorWord=new Col(0.8,0.6,1.0);
				globalWord=new Col(1.0,0.7,0.2);
				nbase=new Col(0.5,1.0,0.35);
				operators=new Col(1.0,0.65,0.47);
				function=new Col(1.0,0.3,0.0);
				functionCreate=new Col(0.2,0.7,0.3);
				functionVariable=new Col(0.3,0.9,0.4);
				variable=new Col(0.625,0.77,1.4);
				englishWord=new Col(1.0,0.5,0.4);
				quoted=new Col(1.0,0.9,0.3);
				englishLine=new Col(0.9,0.8,0.8);
				highlightedBracket=new Col(1.0,0.0,0.0);
			}
			else if ((scheme=="Snow") || (scheme=="Debug"))
			{
				// Snow and Debug share these colours. They then differ only in Debug's
				// windowsBackground override and in the scheme tweak, which applies to Snow alone.
				inputBackground=Color.FromArgb(255,255,255);
				outputBackground=Color.FromArgb(210,215,233);
				buttonBackground=Color.FromArgb(151,165,189);
				windowsBackground=Color.FromArgb(120,133,162);
				menuBackground=Color.FromArgb(160,175,200);
				menuBackground2=Color.FromArgb(120,133,162);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(0,0,0);

				number=new Col(0.0,0.0,0.7);
				Enum=new Col(0.45,0.45,0.35);
				specialWord=new Col(0.9,0.0,0.5);
				operatorWord=new Col(0.23,0.6,0.6);
				globalWord=new Col(0.0,0.6,0.6);
				nbase=new Col(0.3,0.8,0.15);
				variable=new Col(0.0,0.5,0.0);
				units=new Col(0.8,0.3,0.0);
				operators=new Col(0.0,0.4,1.0);
				function=new Col(0.4,0.4,0.0);
				functionCreate=new Col(0.6,0.0,0.0);
				functionVariable=new Col(0.8,0.0,0.0);
				quoted=new Col(0.0,0.0,0.0);
				englishWord=quoted;
				englishLine=new Col(0.4,0.0,0.0);
				highlightedBracket=new Col(1.0,0.0,0.0);
			}
			else if (scheme=="Peachy")
			{
				inputBackground=Color.FromArgb(255,245,250);
				outputBackground=Color.FromArgb(240,215,233);
				buttonBackground=Color.FromArgb(181,155,189);
				windowsBackground=Color.FromArgb(165,133,162);
				menuBackground=Color.FromArgb(200,165,200);
				menuBackground2=Color.FromArgb(190,155,190);
				menuText=Color.FromArgb(255,245,252);
				outputFontColor=Color.FromArgb(0,0,0);

				number=new Col(0.3,0.0,0.6);
				Enum=new Col(0.45,0.45,0.35);
				specialWord=new Col(0.9,0.0,0.5);
				operatorWord=new Col(0.23,0.6,0.6);
				globalWord=new Col(0.8,0.3,1.0);
				nbase=new Col(0.3,0.8,0.15);
				variable=new Col(1.0,0.3,0.8);
				units=new Col(0.8,0.3,0.0);
				operators=new Col(0.0,0.4,1.0);
				function=new Col(0.7,0.4,0.0);
				functionCreate=new Col(0.6,0.0,0.0);
				functionVariable=new Col(0.8,0.0,0.0);
				quoted=new Col(0.0,0.0,0.0);
				englishWord=quoted;
				englishLine=new Col(0.9,0.0,0.4);
				highlightedBracket=new Col(1.0,0.0,0.0);
			}
			else if (scheme=="Gunmetal")
			{
				// Gunmetal assigns no highlightedBracket, so that field keeps whatever the
				// previous set call left and is saturated again by textSaturation.
				inputBackground=Color.FromArgb(205,215,230);
				outputBackground=Color.FromArgb(137,150,170);
				buttonBackground=Color.FromArgb(97,100,125);
				windowsBackground=Color.FromArgb(107,120,141);
				menuBackground=Color.FromArgb(90,100,115);
				menuBackground2=Color.FromArgb(90,100,115);
				menuText=Color.FromArgb(255,255,255);
				outputFontColor=Color.FromArgb(255,255,255);
				number=new Col(0.0,0.0,0.1);
				units=new Col(0.35,0.35,0.0);
				Enum=new Col(0.75,0.75,0.85);
				specialWord=new Col(0.67,0.0,0.7);
				operatorWord=new Col(0.5,0.0,0.7);
				globalWord=new Col(0.0,0.5,0.5);
				nbase=new Col(0.4,0.6,0.0);
				operators=new Col(0.3,0.3,0.6);
				function=new Col(0.0,0.4,0.0);
				functionCreate=new Col(0.0,0.6,0.0);
				functionVariable=new Col(0.0,0.6,0.0);
				variable=new Col(0.0,0.2,1.0);
				englishLine=new Col(0.4,0.3,0.3);
				quoted=new Col(0.0,0.3,0.7);
				englishWord=quoted;
			}

			// set colours to debug mode if selected
			if (scheme=="Debug")
			{
				// This runs after the branch above, so it overrides the Snow windowsBackground.
				// Because x stays 0 for Debug, only GUISaturation touches it.
				windowsBackground=Color.FromArgb(255,128,0);
			}

			// set saturation according to colour scheme
			double x=0.0;
			// Snow and Volcano are pulled towards grey and Peachy is pushed away from it; every
			// other scheme, Debug included, keeps x at 0 and skips the pass.
			if (scheme=="Snow") x=-0.2;
			if(scheme=="Volcano") x=-0.1;
			if(scheme=="Peachy") x=0.2;

			// The tweak runs before GUISaturation, and since the formula keeps luminance when
			// nothing is clamped, the two multiply: Snow at -0.2 followed by a GUISaturation of
			// -0.5 leaves each channel 0.8 × 0.5 = 0.4 of its original distance from luminance,
			// before clamping and truncation.
			if (x!=0.0)
			{
				saturate(ref inputBackground,x);
				saturate(ref outputBackground,x);
				saturate(ref buttonBackground,x);
				saturate(ref windowsBackground,x);
				saturate(ref menuBackground,x);
				saturate(ref menuBackground2,x);
				saturate(ref outputFontColor,x);
			}
			// set GUI saturation
			saturate(ref inputBackground,GUISaturation);
			// The same window colours as the tweak above are adjusted again here, and menuText is
			// again left out.
			saturate(ref outputBackground,GUISaturation);
			saturate(ref buttonBackground,GUISaturation);
			saturate(ref windowsBackground,GUISaturation);
			saturate(ref menuBackground,GUISaturation);
			saturate(ref menuBackground2,GUISaturation);
			saturate(ref outputFontColor,GUISaturation);
			// set text saturation
			saturate(ref number,textSaturation);
			// Token colours get only textSaturation, never the scheme tweak, so a scheme's x does
			// not change its syntax colours.
			saturate(ref units,textSaturation);
			saturate(ref Enum,textSaturation);
			saturate(ref specialWord,textSaturation);
			saturate(ref operatorWord,textSaturation);
			saturate(ref globalWord,textSaturation);
			saturate(ref nbase,textSaturation);
			saturate(ref operators,textSaturation);
			saturate(ref function,textSaturation);
			saturate(ref functionCreate,textSaturation);
			saturate(ref functionVariable,textSaturation);
			saturate(ref variable,textSaturation);
			saturate(ref englishWord,textSaturation);
			saturate(ref quoted,textSaturation);
			saturate(ref englishLine,textSaturation);
			// highlightedBracket is included, so for Gunmetal it is saturated again on top of the
			// value it carried over.
			saturate(ref highlightedBracket,textSaturation);
		}
	}
}
