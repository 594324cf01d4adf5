/*
 * Turns a JSON response body into one pipe-delimited text line of key=value pairs, chosen by the
 * numeric codigo_error field. Codes 0, 28 and 98 yield the transaction and the document links from
 * resultado. Any other code yields the error description and the property messages listed under
 * resultado.
 */
using Gma.QrCodeNet.Encoding;
using System;
using RestSharp;


namespace belritro
{
    public partial class Program
    {
        public string desrespfac(string resp){
            string x = "";
            // resp es el contenido del body
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(resp);
	                                // The JSON is read as dynamic, so each field is looked up by
	                                // name at run time.
	                                if (data.codigo_error == 0)
	                                {
                                        // The last pair has no trailing pipe, for example
                                        // "codigo_error=0|transaccion=T1|cufe=...|qr_url_imagen_base_64=...".
                                        x = "codigo_error=" + Convert.ToString(data.codigo_error) + "|transaccion=" + data.transaccion + "|";
                                        x = x + "cufe=" + data.resultado.cufe + "|url_representacion_grafica=" + data.resultado.url_representacion_grafica + "|url_representacion_xml=" + data.resultado.url_representacion_xml + "|";
                                        x = x + "url_representacion_qr_svg=" + data.resultado.url_representacion_qr_svg + "|qr_url_imagen_base_64=" + data.resultado.qr_url_imagen_base_64;

                                    }
                                    else if (data.codigo_error == 28 || data.codigo_error == 98)
                                    {
                                        // Codes 28 and 98 are formatted the same way as code 0.
                                        x = "codigo_error=" + Convert.ToString(data.codigo_error) + "|transaccion=" + data.transaccion + "|";
                                        x = x + "cufe=" + data.resultado.cufe + "|url_representacion_grafica=" + data.resultado.url_representacion_grafica + "|url_representacion_xml=" + data.resultado.url_representacion_xml + "|";
                                        x = x + "url_representacion_qr_svg=" + data.resultado.url_representacion_qr_svg + "|qr_url_imagen_base_64=" + data.resultado.qr_url_imagen_base_64;
	                                }else{
                                        x = "codigo_error=" + Convert.ToString(data.codigo_error) + "|descripcion_error=" + data.descripcion_error + "|";
                                        x = x + "resultado=";
                                        // Only the first element of resultado is enumerated, and
                                        // each of its items adds "propiedad: p descripcion:d ",
                                        // separated by spaces.
                                        foreach ( dynamic item in data.resultado[0]){
                                            x = x + "propiedad: " + item.propiedad + " ";
                                            x = x + "descripcion:" + item.descripcion + " ";
                                        }
	                                }
            return x;
        }
    }
}
