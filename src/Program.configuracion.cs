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

	/// <summary>
	/// The service's fixed addresses: when the environment variable BELRITRO_URL is set (e.g.
	/// http://127.0.0.1:8080), its value replaces the scheme and host of url; otherwise url stays.
	/// </summary>
	static string urlServicio(string url)
	{
		string servicio = System.Environment.GetEnvironmentVariable("BELRITRO_URL");
		if (string.IsNullOrEmpty(servicio))
		{
			return url;
		}
		return servicio.TrimEnd('/') + new System.Uri(url).PathAndQuery;
	}
}

}
