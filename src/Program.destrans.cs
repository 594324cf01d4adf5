/*
 * Turns a JSON array response into one pipe-separated string of key=value pairs, read from the
 * first element.
 */
using RestSharp;
using Spire.Pdf;
using Newtonsoft.Json;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Drawing.Imaging;
using Spire.Pdf.Graphics;


namespace belritro
{
    public partial class Program 
    {
        public string destrans(string resp)
        {
            string x = "";
           
            dynamic resultj = JsonConvert.DeserializeObject<object>(resp); 
            // Only element zero is used, and an empty array throws when it is indexed. The output
            // looks like "cufe=...|url_representacion_pdf=...|...|uniqid=...".
            x = "cufe=" + resultj[0].cufe + "|url_representacion_pdf=" + resultj[0].url_representacion_pdf + "|url_representacion_xml=" + resultj[0].url_representacion_xml + "|milseg_ejecucion=" + resultj[0].milseg_ejecucion + "|tipo_documento=" + resultj[0].tipo_documento + "|uniqid=" + resultj[0].uniqid;
            return x;
        }
    }
}
