/*
 * Looks up a person by identification on a remote service and flattens the reply into key=value
 * pairs, fetches a PDF from a URL and opens it in two different ways, fills the font table that
 * writepdf reads through fuentes, and encrypts text with TripleDES. EncryptKey and DecryptKey
 * derive the same key from this.key with the same mode and padding, so text encrypted here can
 * only be read back by DecryptKey while key is unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using RestSharp;
using Spire.Pdf;

namespace belritro
{
	public partial class Program
	{
		/// <summary>
		/// The url argument is not used; the address is urlServicio applied to a fixed endpoint
		/// with identificacion appended. The result is either a fixed not-registered message or one
		/// pipe-separated line.
		/// </summary>
		public string sofecli(string url, string identificacion)
		{
			var client = new RestClient(urlServicio("https://api-pruebas.invoicing.example/api/v1/persona_obligado/" + identificacion));
            var request = new RestRequest(Method.GET);
            request.AddHeader("postman-token", "67ecfb9c-f1a5-ab26-b843-9c61e637ec45");
			request.AddHeader("cache-control", "no-cache");
			request.AddHeader("authorization", "Bearer <ACCESS_TOKEN>");
			request.AddHeader("accept", "application/json");
			request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            var response = client.Execute(request);
			var respuesta = response.Content.ToString();
			dynamic dynObj = JsonConvert.DeserializeObject(respuesta);
			// An empty body, from a failed request, gives no object, and so no resultado.
			dynamic resultado = dynObj?.resultado;
			string datos = "";
			if (resultado == null)
			{
				datos = "Cliente No registrado En SOFE";
			}
			else
			{
				// Pairs are joined in a fixed order with | between them, for example
				// documento=123|nombre=Ana|apellido=Ruiz|razon_social=|cant_trans_disponible=5,
				// the same key=value|key=value shape that qr and cufe split.
				datos = string.Concat(new object[]
				{
					"documento=",
					resultado.documento,
					"|nombre=",
					resultado.nombre,
					"|apellido=",
					resultado.apellido,
					"|razon_social=",
					resultado.razon_social,
					"|cant_trans_disponible=",
					resultado.cant_trans_disponible
				});
			}
			return datos;
		}

		/// <summary>
		/// Downloads the whole file into memory and loads it as a PdfDocument. It then saves it as
		/// example.pdf in the working directory and hands that path to the shell to open. Every
		/// call writes to the same file name.
		/// </summary>
		public void browser(string url)
		{
			PdfDocument document;
			using (WebClient client = new WebClient())
			{
				byte[] data = client.DownloadData(url);
				using (MemoryStream stream = new MemoryStream(data))
				{
					document = new PdfDocument(stream);
				}
			}
			document.SaveToFile("example.pdf", FileFormat.PDF);
			Process.Start("example.pdf");
		}

		/// <summary>
		/// The downloaded bytes are written unchanged to archivo plus .pdf, so archivo is passed
		/// without an extension. A failure in the download or the write is shown in a message box,
		/// and nothing is opened.
		/// </summary>
		public void browser1(string url, string archivo)
		{
			// This sets TLS 1.2 for every connection the process makes afterwards, not only for
			// this download.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
			string paths = archivo + ".pdf";
			try
			{
				using WebClient client = new WebClient();
				byte[] data = client.DownloadData(url);
				MemoryStream stream = new MemoryStream(data);
				using (FileStream file = new FileStream(paths, FileMode.Create, FileAccess.Write))
				{
					stream.WriteTo(file);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return;
			}
			Process.Start(paths);
		}

		/// <summary>
		/// Rebuilds fuentes on every call, mapping the codes 1 to 41 to font file names. writepdf
		/// turns its ft codes into names through this table, so it must be filled first; a code
		/// that is not here throws KeyNotFoundException.
		/// </summary>
		public void cargarfont()
		{
			this.fuentes = new Dictionary<int, string>();
			this.fuentes.Add(1, "ANTQUAB.TTF");
			this.fuentes.Add(2, "ANTQUABI.TTF");
			this.fuentes.Add(3, "ANTQUAI.TTF");
			this.fuentes.Add(4, "arial.ttf");
			this.fuentes.Add(5, "arialbd.ttf");
			this.fuentes.Add(6, "arialbi.ttf");
			this.fuentes.Add(7, "ariali.ttf");
			this.fuentes.Add(8, "ARIALN.TTF");
			this.fuentes.Add(9, "ARIALNB.TTF");
			this.fuentes.Add(10, "ARIALNBI.TTF");
			this.fuentes.Add(11, "ARIALNI.TTF");
			this.fuentes.Add(12, "ARIALUNI.TTF");
			this.fuentes.Add(13, "bahnschrift.ttf");
			this.fuentes.Add(14, "calibri.ttf");
			this.fuentes.Add(15, "calibrib.ttf");
			this.fuentes.Add(16, "cambriab.ttf");
			this.fuentes.Add(17, "Candara.ttf");
			this.fuentes.Add(18, "CENTURY.TTF");
			this.fuentes.Add(19, "comic.ttf");
			this.fuentes.Add(20, "consola.ttf");
			this.fuentes.Add(21, "constan.ttf");
			this.fuentes.Add(22, "corbel.ttf");
			this.fuentes.Add(23, "cour.ttf");
			this.fuentes.Add(24, "courbd.ttf");
			this.fuentes.Add(25, "ebrima.ttf");
			this.fuentes.Add(26, "framd.ttf");
			this.fuentes.Add(27, "FREESCPT.TTF");
			this.fuentes.Add(28, "Gabriola.ttf");
			this.fuentes.Add(29, "gadugi.ttf");
			this.fuentes.Add(30, "GARA.TTF");
			this.fuentes.Add(31, "georgia.ttf");
			this.fuentes.Add(32, "GOTHIC.TTF");
			this.fuentes.Add(33, "himalaya.ttf");
			this.fuentes.Add(34, "holomdl2.ttf");
			this.fuentes.Add(35, "impact.ttf");
			this.fuentes.Add(36, "pala.ttf");
			this.fuentes.Add(37, "times.ttf");
			this.fuentes.Add(38, "trebuc.ttf");
			this.fuentes.Add(39, "verdana.ttf");
			this.fuentes.Add(40, "webdings.ttf");
			this.fuentes.Add(41, "wingding.ttf");
		}

		/// <summary>
		/// The key is the 16-byte MD5 of this.key, used as a two-key TripleDES key in ECB with
		/// PKCS7 padding. Padding always adds bytes, so 5 UTF-8 bytes give one 8-byte block (12
		/// Base64 characters) and 8 bytes give two blocks (24 characters).
		/// </summary>
		public string EncryptKey(string cadena)
		{
			byte[] keyArray = null;
			byte[] toEncryptArray = Encoding.UTF8.GetBytes(cadena);
			MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
			keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(this.key));
			hashmd5.Clear();
			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
			tdes.Key = keyArray;
			tdes.Mode = CipherMode.ECB;
			tdes.Padding = PaddingMode.PKCS7;
			ICryptoTransform cTransform = tdes.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			tdes.Clear();
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}
	}
}
