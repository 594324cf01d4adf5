using RestSharp;
using System.Windows.Forms;
using Newtonsoft.Json;
using iTextSharp.text;

using belritro;
using System.Resources;
using System.Drawing.Imaging;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;

namespace belritro
{
public partial class Program
{
	private string key = "YOUR_KEY_HERE";

	/// <summary>
	/// Must stay first: static initializers run in textual order, and the separators below read it
	/// once at type load.
	/// </summary>
	public static System.Globalization.NumberFormatInfo nfi = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

	public static string SeparadorDecimal = nfi.NumberDecimalSeparator;

	public static string separadorDeMiles = nfi.NumberGroupSeparator;

	public static string signoNegativo = nfi.NegativeSign;
}

}
