/*
 * Members that post hand-built multipart bodies to remote services, putting argument values in
 * place of placeholder words. Also here: amounts turned into words, TripleDES decryption matching
 * EncryptKey, and file helpers that log failures to log.txt. It also stamps text and images onto
 * one page of an existing PDF, draws QR codes, and hashes invoice fields with SHA-1 to lowercase
 * hex. qr and cufe read the same pipe-separated key=value input. cufe also calls cargarfont, which
 * fills the fuentes table that writepdf needs, so one of them must run before writepdf.
 */
using RestSharp;
using Newtonsoft.Json;
using iTextSharp;
using iTextSharp.text;
using Spire.Pdf;
using iTextSharp.text.pdf;
using System;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Gma.QrCodeNet.Encoding;
 
namespace belritro {
    public partial class Program
    {
            
     /// <summary>
     /// Posts monto as the numero form field with the caller's bearer token and returns
     /// resultado.valor from the JSON reply.
     /// </summary>
     public string montoletras(string url, string token, string monto)
        {
            string monedaletras = "";

            var client = new RestClient(url);
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "ba977c22-a654-f79d-0d73-685190e839ba");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", "Bearer token".Replace("token", token));
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // Replace swaps every occurrence of the word monto in the fixed template, and that
            // word appears only as the field value, so monto 1500 sends a numero field of 1500.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"numero\"\r\n\r\nmonto\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("monto", monto), ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
             dynamic json = JsonConvert.DeserializeObject(response.Content.ToString());
            // An empty body from a failed request, or an error reply, has no resultado and gives "".
            if (json?.resultado != null) monedaletras = json.resultado.valor;

            return monedaletras;
        }
     /// <summary>
     /// Returns the raw response body without parsing it, so the caller has to read the JSON or the
     /// error text itself.
     /// </summary>
     public string consulta_correo_adquiriente(string documento, string usuario, string pass)
     {
        string datos = "";
        var client = new RestClient(urlServicio("https://servicios.belritro.example/api/otros/consulta_correo_electronico"));
        var request = new RestRequest(Method.POST);
        request.AddHeader("postman-token", "34328e5f-59ae-a7cd-5e4b-9251519c6cdf");
        request.AddHeader("cache-control", "no-cache");
        request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
        // Placeholders are replaced in the order NIT, PASSWORD, USUARIO, each on the text left by
        // the one before. A documento or pass value holding one of the later upper-case words is
        // therefore rewritten too. Replace is case-sensitive, so the lower-case field names are
        // left untouched.
        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"usuario\"\r\n\r\nUSUARIO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"contrasena\"\r\n\r\nPASSWORD\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("NIT", documento).Replace("PASSWORD", pass).Replace("USUARIO", usuario), ParameterType.RequestBody);
        IRestResponse response = client.Execute(request);
        datos = response.Content.ToString();
        return datos;
     }
        /// <summary>
        /// Reverses EncryptKey with the same MD5 of key, ECB mode and PKCS7 padding. clave must be
        /// Base64: other text throws FormatException, and ciphertext whose length is not a multiple
        /// of 8 bytes throws CryptographicException.
        /// </summary>
        public String DecryptKey(string clave)
        {
            byte[] keyArray;
            byte[] encriptar = Convert.FromBase64String(clave);

            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
            hashmd5.Clear();

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform Dec = tdes.CreateDecryptor();
            byte[] resultArray = Dec.TransformFinalBlock(encriptar, 0, encriptar.Length);
            tdes.Clear();

            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Converts the amount with Numalet.ToCustomCardinal locally; unlike montoletras, it makes
        /// no network call.
        /// </summary>
        public string montoletra(decimal valor)
        {
            string letramoneda = "";
            Numalet letras = new Numalet();
            letramoneda = letras.ToCustomCardinal(valor);


            return letramoneda;
        }
        /// <summary>
        /// Returns the whole file as text, or an empty string if the read fails. The exception goes
        /// to log.txt in the working directory, which is overwritten each time, so only the latest
        /// failure is kept.
        /// </summary>
        public string rfilekey(string path)
        {
            string texto="";

            try
            {
               texto = System.IO.File.ReadAllText(path);

            }
            catch (Exception e)
            {

                using (StreamWriter sw = new StreamWriter("log.txt", false))
                {
                    sw.WriteLine(e);
                }
            }

            return texto;
        }


        /// <summary>
        /// Creates or truncates path and writes encrip followed by a line break, so rfilekey later
        /// returns the text with that trailing newline. Returns Archivo Creado on success, or an
        /// empty string after logging the failure as rfilekey does.
        /// </summary>
        public string Wfilekey(string path, string encrip)
        {

            string texto = "";
            try
            {
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine(encrip);

                }
                texto = "Archivo Creado";
            }
            catch (Exception e)
            {

                using (StreamWriter sw = new StreamWriter("log.txt", false))
                {
                    sw.WriteLine(e);
                }
            }

            return texto;
        }
      
        /// <summary>
        /// Copies page pagina of entrada into a new one-page document at salida and draws text and
        /// images over it. texto, ft, at, tx, ty and st are parallel pipe-separated lists read by
        /// the same index, as are imagen, ix and iy. Any of them shorter than its texto or imagen
        /// list throws IndexOutOfRangeException.
        /// </summary>
        public void writepdf(string entrada,string salida,string texto, string ft, string at, string tx, string ty, string st,string imagen,string ix,string iy,int pagina)
        {

            using (PdfReader reader = new PdfReader(entrada))
            {
                
                using (FileStream fs = new FileStream(salida, FileMode.Create, FileAccess.Write))
                {
                    // The page size always comes from page 1 with its rotation, whatever pagina is
                    // chosen.
                    Document document = new Document(reader.GetPageSizeWithRotation(1));
                    
                
                    PdfWriter writer = PdfWriter.GetInstance(document, fs);
                    document.Open();
                    document.NewPage();

                    PdfImportedPage page = writer.GetImportedPage(reader, pagina);
                    PdfContentByte cb = writer.DirectContent;
                    string[] nombrefuente = ft.Split('|');
                    string[] texto_pdf = texto.Split('|');
                    string[] pos_tx = tx.Split('|');
                    string[] alineacion = at.Split('|');
                    string[] pos_ty = ty.Split('|');
                    string[] tamfuente = st.Split('|');
                    string[] imagen_pdf = imagen.Split('|');
                    string[] dix = ix.Split('|');
                    string[] diy = iy.Split('|');
                    // The imported page is drawn first, at the origin, so the text and images
                    // added later lie on top of it.
                    cb.AddTemplate(page, 0, 0);
                    // The literal N/A turns off all text. Otherwise empty items are skipped by
                    // index, so texto A||B with ft 4||5 draws A in arial.ttf and B in arialbd.ttf
                    // and leaves slot 2 unused.
                    if (texto!="N/A"){
                        cb.BeginText();




                        for (int i = 0; i < texto_pdf.Length; i++)
                        {
                            if (texto_pdf[i] != "")
                            {
                                // Each ft item is a fuentes key, loaded from the Windows fonts
                                // folder with Identity-H encoding and not embedded. st gives the
                                // point size, at the iText alignment code, and tx, ty the anchor
                                // point measured from the lower-left corner of the page.
                                string font = fuentes[Convert.ToInt32(nombrefuente[i])];
                                 BaseFont bf = BaseFont.CreateFont(@"c:\windows\fonts\" + font, BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED);
                                cb.SetFontAndSize(bf, Convert.ToInt32(tamfuente[i]));

                                cb.ShowTextAligned(Convert.ToInt32(alineacion[i]), texto_pdf[i], Convert.ToInt32(pos_tx[i]), Convert.ToInt32(pos_ty[i]), 0);

                            }
                        }

                        cb.EndText();

                    }

                    // Each image is scaled to half size and placed with its lower-left corner at
                    // the matching ix, iy. Images go onto the current page through the document,
                    // not through the content byte.
                    if (imagen != "N/A")
                    {


                        for (int i = 0; i < imagen_pdf.Length; i++)
                        {
                            if (imagen_pdf[i] != "")
                            {

                                iTextSharp.text.Image image = null;
                                image = iTextSharp.text.Image.GetInstance(imagen_pdf[i]);
                                image.ScalePercent(50f);

                                image.SetAbsolutePosition(Convert.ToInt32(dix[i]), Convert.ToInt32(diy[i]));
                                document.Add(image);
                            }
                        }

                    }

                    // Closing the document finishes the page and writes the PDF into fs, so it has
                    // to happen while the FileStream is still open.
                    document.Close();
                    writer.Close();

                }




            }




        }


        /// <summary>
        /// Only the listed keys go into the QR text, one Key: value line each in input order; other
        /// keys are dropped. NumFac=1|CUFE=ab|X=9 gives the two lines NumFac: 1 and CUFE: ab. A
        /// known key with no = throws, and a value is cut at its next =.
        /// </summary>
        public void qr(string valores, string archivo,int tp)
        {

            string content_qr = "";

            string[] listado = valores.Split('|');

            for (int i = 0; i < listado.Length; i++)
            {

                string[] campo = listado[i].Split('=');

                if (campo[0] == "NumFac")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "FecFac")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "NitFac")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "DocAdq")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "valor_factura")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "ValIva")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "ValOtroIm")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "valor_facturaIm")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }
                else if (campo[0] == "CUFE")
                {
                    content_qr += campo[0] + ": " + campo[1] + Environment.NewLine;
                }


            }


            // Uses error correction level H, 2 pixels per module and no quiet zone, so the image
            // has no white border. archivo is created or overwritten; tp 0 writes PNG and any
            // other value writes JPEG.
            Gma.QrCodeNet.Encoding.QrEncoder qe = new Gma.QrCodeNet.Encoding.QrEncoder(Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.H);
            Gma.QrCodeNet.Encoding.QrCode qc = qe.Encode(content_qr);
            Gma.QrCodeNet.Encoding.Windows.Render.GraphicsRenderer renderer = new Gma.QrCodeNet.Encoding.Windows.Render.GraphicsRenderer(new Gma.QrCodeNet.Encoding.Windows.Render.FixedModuleSize(2, QuietZoneModules.Zero), System.Drawing.Brushes.Black, Brushes.White);
            using (FileStream ms = new FileStream(archivo, FileMode.Create))
            {
                if (tp == 0)
                {
                    renderer.WriteToStream(qc.Matrix, ImageFormat.Png, ms);
                }
                else
                {
                    renderer.WriteToStream(qc.Matrix, ImageFormat.Jpeg, ms);
                }

            }   
        }
        /// <summary>
        /// Writes two lowercase hex digits per byte, so bytes 0x0A, 0xFF give 0aff and a 20-byte
        /// SHA-1 hash gives 40 characters.
        /// </summary>
        public static string HexStringFromBytes(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                string hex = b.ToString("x2");
                sb.Append(hex);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of cadena with SHA-1, so the result is always 40 lowercase hex
        /// characters.
        /// </summary>
        public string convsha1(string cadena)
        {
            string conv = "";

            byte[] bytes = Encoding.UTF8.GetBytes(cadena);
            MemoryStream ms = new MemoryStream(bytes);

            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(ms);
                conv = HexStringFromBytes(hash);
            }
            return conv;
        }
        /// <summary>
        /// Values are joined in the order the keys appear in valores, not in a fixed field order,
        /// so the caller must list fields in the order the hash needs. Unknown keys are ignored,
        /// and a tipo other than 1 to 4 hashes an empty string. A known key without = throws.
        /// </summary>
        public string cufe(string tipo, string valores)
        {
            string resultado = "";

            if (tipo=="1" || tipo == "2")
            {
                string[] listado = valores.Split('|');
                for (int i=0;i<listado.Length;i++)
                {
                    string[] campo = listado[i].Split('=');
                    if (campo[0]=="NumFac")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0]=="FecFac")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0]=="valor_factura")
                    {
                        resultado += campo[1] + ";";

                    }
                    else if (campo[0]=="ValImp1")
                    {
                        resultado += "01;" + campo[1] + ";";

                    }
                    else if (campo[0]=="ValImp2" )
                    {
                        resultado += "02;" + campo[1] + ";";

                    }
                    else if (campo[0]=="ValImp3")
                    {
                        resultado += "03;" + campo[1] + ";";

                    }
                    else if (campo[0]=="ValImp")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0]=="NitOFE")
                    {
                        resultado += campo[1];

                    }
                    else if (campo[0]=="TipAdq")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0]=="NumAdq")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0] == "ClTec")
                    {
                        resultado += campo[1];

                    }

                }

            }
            else if (tipo == "3")
            {
                string[] listado = valores.Split('|');
                for (int i = 0; i < listado.Length; i++)
                {
                    string[] campo = listado[i].Split('=');
                    if (campo[0] == "NumFac")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0] == "FecFac")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0] == "valor_factura")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0] == "ValImp1")
                    {
                        resultado += "01;" + campo[1] + ";";

                    }
                    else if (campo[0] == "ValImp2")
                    {
                        resultado += "02;" + campo[1] + ";";
                    }
                    else if (campo[0] == "ValImp3")
                    {
                        resultado += "03;" + campo[1] + ";";

                    }
                    
                    else if (campo[0] == "ValPag")
                    {
                        resultado += campo[1] + ";";

                    }
                    else if (campo[0] == "NitOFE")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0] == "TipAdq")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0] == "NumAdq")
                    {
                        resultado += campo[1]+ ";";

                    }
                    else if (campo[0] == "ClTec")
                    {
                        resultado += campo[1];

                    }

                }


            }


            // This is a separate if rather than an else if. Its tipo cannot match the branches
            // above, so at most one branch runs.
            if (tipo == "4")
            {
                string[] listado = valores.Split('|');
                for (int i = 0; i < listado.Length; i++)
                {
                    string[] campo = listado[i].Split('=');
                    // Type 4 reads NumCr, FecCr and ValCr where the other types read NumFac,
                    // FecFac and valor_factura.
                    if (campo[0] == "NumCr")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0] == "FecCr")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0] == "ValCr")
                    {
                        resultado += campo[1] + ";";
                    }
                    else if (campo[0] == "ValImp1")
                    {
                        resultado += "01;" + campo[1] + ";";

                    }
                    else if (campo[0] == "ValImp2")
                    {
                        resultado += "02;" + campo[1] + ";";
                    }
                    else if (campo[0] == "ValImp3")
                    {
                        resultado += "03;" + campo[1] + ";";

                    }

                    else if (campo[0] == "ValPag")
                    {
                        resultado += campo[1];

                    }
                    else if (campo[0] == "NitOFE")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0] == "TipAdq")
                    {
                        resultado += campo[1];

                    }
                    else if (campo[0] == "NumAdq")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0] == "NumAdq")
                    {
                        resultado +=  campo[1] + ";";

                    }
                    else if (campo[0] == "ClTec")
                    {
                        resultado += campo[1];

                    }

                }


            }

            // Hashes the joined string the same way convsha1 does: UTF-8 bytes, SHA-1, 40
            // lowercase hex characters.
            string retorno = "";
            byte[] bytes = Encoding.UTF8.GetBytes(resultado);
            MemoryStream ms = new MemoryStream(bytes);

            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(ms);
                retorno = HexStringFromBytes(hash);
            }

            // Refills fuentes as a side effect for writepdf; the returned hash does not depend on
            // it.
            cargarfont();

            return retorno;
        }
        /// <summary>
        /// Reads the whole file into memory and returns it as Base64, so a 3-byte file gives 4
        /// characters. A missing path throws.
        /// </summary>
        public string base64(string pdfPath)
        {

            Byte[] bytes = File.ReadAllBytes(pdfPath);
            string base64 = Convert.ToBase64String(bytes);

            return base64;
        }

        /// <summary>
        /// Always returns SI without contacting any service.
        /// </summary>
        public string conectar()
        {
            return "SI";
        }
        /// <summary>
        /// Posts every field to urlp as one multipart body and returns the raw response text.
        /// </summary>
        public string cliente_comercial(string nombre,string cod_tipo_documento,string identificacion, string cod_nivel_uno, string cod_nivel_dos, string cod_nivel_tres, string cod_nivel_cuatro,string direccion,string primer_nombre, string segundo_nombre,string apellidos,string correo_electronico,string usuario,string contrasena,string cod_tipo_contribuyente,string cod_tipo_regimen,string cod_portafolio,string telefono,string movil, string web, string cod_sector_industrial,string urlp)
        {
            string resultado = "";
           
            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "a7ca774b-1e3d-3eda-f958-54beb84442e6");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // Each key is a placeholder word in the template below and each value is the text that
            // replaces it. The field order in the body is fixed by the template, not by the
            // parameter order.
            var valores = new System.Collections.Generic.Dictionary<string, string> { { "N1", nombre }, { "COD_TIPO_DOCUMENTO", cod_tipo_documento }, { "IDENTIFICACION", identificacion }, { "COD_NIVEL_UNO", cod_nivel_uno }, { "COD_NIVEL_DOS", cod_nivel_dos }, { "COD_NIVEL_TRES", cod_nivel_tres }, { "COD_NIVEL_CUATRO", cod_nivel_cuatro }, { "DIRECCION", direccion }, { "P1", primer_nombre }, { "S1", segundo_nombre }, { "A1", apellidos }, { "CORREO_ELECTRONICO", correo_electronico }, { "COD_TIPO_CONTRIBUYENTE", cod_tipo_contribuyente }, { "COD_TIPO_REGIMEN", cod_tipo_regimen }, { "COD_PORTAFOLIO", cod_portafolio }, { "TELEFONO", telefono }, { "MOVIL", movil }, { "WEB", web }, { "COD_SECTOR_INDUSTRIAL", cod_sector_industrial }, { "USUARIO", usuario }, { "CONTRASENA", contrasena } };
            // The keys joined by | form one regex alternation, and the evaluator looks up each
            // match in valores. All placeholders are replaced in one pass, so inserted values are
            // never scanned again. The keys have no regex metacharacters, and the matching is
            // case-sensitive, so the lower-case field names stay as they are.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", System.Text.RegularExpressions.Regex.Replace("------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"nombre\"\r\n\r\nN1\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_tipo_documento\"\r\n\r\nCOD_TIPO_DOCUMENTO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"identificacion\"\r\n\r\nIDENTIFICACION\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_nivel_uno\"\r\n\r\nCOD_NIVEL_UNO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_nivel_dos\"\r\n\r\nCOD_NIVEL_DOS\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_nivel_tres\"\r\n\r\nCOD_NIVEL_TRES\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_nivel_cuatro\"\r\n\r\nCOD_NIVEL_CUATRO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"direccion\"\r\n\r\nDIRECCION\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"primer_nombre\"\r\n\r\nP1\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"segundo_nombre\"\r\n\r\nS1\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"apellidos\"\r\n\r\nA1\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"correo_electronico\"\r\n\r\nCORREO_ELECTRONICO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"usuario\"\r\n\r\nUSUARIO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"contrasena\"\r\n\r\nCONTRASENA\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_tipo_contribuyente\"\r\n\r\nCOD_TIPO_CONTRIBUYENTE\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_tipo_regimen\"\r\n\r\nCOD_TIPO_REGIMEN\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_portafolio\"\r\n\r\nCOD_PORTAFOLIO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"telefono\"\r\n\r\nTELEFONO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"movil\"\r\n\r\nMOVIL\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"web\"\r\n\r\nWEB\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cod_sector_industrial\"\r\n\r\nCOD_SECTOR_INDUSTRIAL\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--", string.Join("|", valores.Keys), m => valores[m.Value]), ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);

            resultado = response.Content.ToString();
            return resultado;
        }

        /// <summary>
        /// Posts nit as documento_obligado with the caller's bearer token to the address from
        /// urlServicio and returns the raw response text.
        /// </summary>
        public string datos_obligados(string token, string nit)
        {
            string resultado = "";


            string tok = "Bearer token_obligado".Replace("token_obligado", token);

            var client = new RestClient(urlServicio("https://servicios.belritro.example/api/v2/datos_obligado"));
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "fe61cd9b-afa1-3980-c23a-7dcf82fa639d");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", tok);
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nOBLIGADO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("OBLIGADO",nit), ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
            resultado = response.Content.ToString();

            return resultado;
        }

    }
}
