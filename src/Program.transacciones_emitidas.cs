/*
 * Queries a remote invoicing service for issued transactions that match an issuer document, prefix
 * and number, and returns the matches as a JSON string. transacciones_emitidas builds a
 * bearer-authorized multipart POST and sends it synchronously through RestSharp. It reads the
 * reply as dynamic JSON, copies each result into a Registro, and serializes that list back to
 * text.
 */
using System;
using System.Collections.Generic;


using Newtonsoft.Json;
using RestSharp;
using System.Windows.Forms;
using Spire.Pdf;
using Gma.QrCodeNet.Encoding;





namespace belritro
{
	public partial class Program
	{
		
		#region metodos
		
		public string transacciones_emitidas(string documento_obligado, string token, string desde, string hasta, string prefijo, string numero, string cufe) {
			
			var tk="Bearer " + token;
			// The endpoint address goes through urlServicio from the rest of the partial Program
			// class before the client is built.
			var client = new RestClient(urlServicio("https://servicios.invoicing.example/api/v2/transacciones_emitidas_v3"));
			var request = new RestRequest(Method.POST);
			request.AddHeader("postman-token", "c10fd3fe-799d-958a-c7db-cecbf116e209");
			request.AddHeader("cache-control", "no-cache");
			request.AddHeader("authorization", tk);
			request.AddHeader("accept", "application/json");
			// The boundary in this header must match the delimiter written in the body below, or
			// the server cannot split the form fields.
			request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
			
			// The form is written out by hand: offset and row count are sent as 0, the search is
			// fixed to PRODUCCION, and results are ordered by fc ascending. The placeholders are
			// replaced one after another over the whole text, so a value containing a later
			// placeholder word is replaced too. For example, prefijo "FE" and numero "100" give
			// "prefijo": "FE" and "numero_documento": "100".
			request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", 
			                     "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"offset\"\r\n\r\n0\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cantidad_filas_por_consulta\"\r\n\r\n0\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"ordenado_por\"\r\n\r\nfc\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"opcion_busqueda\"\r\n\r\n{\n\t\"fecha_recepcion_desde\": \"\",\n\t\"fecha_recepcion_hasta\": \"\",\n\t\"fecha_documento_desde\": \"\",\n\t\"fecha_documento_hasta\": \"\",\n\t\"tipo_factura_electronica\": \"\",\n\t\"entorno\": \"PRODUCCION\",\n\t\"tipo_documento\": \"\",\n\t\"numero_documento\": \"NUMERO\",\n\t\"uniqid\": \"\",\n\t\"prefijo\": \"PREFIJO\",\n\"adquiriente_documento\":\"\",\n\"adquiriente_nombre\":\"\"\n}\n\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"tipo_orden\"\r\n\r\nASC\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--"
			                     .Replace("NIT",documento_obligado)
			                     .Replace("NUMERO",numero)
			                     .Replace("PREFIJO",prefijo), 
			                     ParameterType.RequestBody);
			
			IRestResponse response =null;
			
			String result="";
			List<Registro> info= new List<Registro>();

			response = client.Execute(request);
			result = response.Content.ToString();
			
			
			
			
			// The reply is parsed without a fixed type, so each field is read by name below.
			dynamic stuff = JsonConvert.DeserializeObject(result);
			// An empty reply, from a failed request, is returned as it is.
			if(stuff == null) return result;

			// Records are built only when the service reports codigo_error "0".
			if(stuff["codigo_error"] == "0"){

				// Each field of every element of resultado is copied onto a new Registro.
				foreach(var i in stuff["resultado"]){
					
					Registro r = new Registro();

					r.fc = i["fc"];
					r.ip = i["ip"];
					r.milseg_ejecucion = i["milseg_ejecucion"];
					r.tipo_documento = i["tipo_documento"];
					r.uniqid = i["uniqid"];
					r.prefijo = i["prefijo"];
					r.numero_documento = i["numero_documento"];
					r.adquiriente_nombre = i["adquiriente_nombre"];
					r.adquiriente_documento = i["adquiriente_documento"];
					r.fecha_documento= i["fecha_documento"];	
					r.url_representacion_xml= i["url_representacion_xml"];	
					r.url_representacion_pdf= i["url_representacion_pdf"];	
					r.correo_adquiriente =	i["correo_adquiriente"];						
					r.cufe =	i["cufe"];	
					r.entorno =	i["entorno"];	
					r.tipo_factura_electronica = i["tipo_factura_electronica"];
					r.valor_total = i["valor_total"];
					r.aceptacion_rechazo_estado = i["aceptacion_rechazo_estado"];
					r.aceptacion_rechazo_fecha =i["aceptacion_rechazo_fecha"];
					r.aceptacion_rechazo_observaciones = i["aceptacion_rechazo_observaciones"];
					r.aceptacion_rechazo_causal = i["aceptacion_rechazo_causal"];
					r.acuse_recibo = i["acuse_recibo"];
					r.correos_enviados = i["correos_enviados"];
					
						
				
						info.Add(r);




				}
			}

			if(info == null){
				  
				MessageBox.Show("No se encontraron registros");
					
			
					
			}else{
				
				// The raw reply is replaced by the collected list, so a reply with a non-zero
				// codigo_error comes back as an empty JSON array "[]".
				result = JsonConvert.SerializeObject(info);
			}
			return result;


		} 
		#endregion


	
	}

}
