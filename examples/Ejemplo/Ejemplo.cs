/*
 * Drives the belritro library end to end from a console. It gets a token, posts one national
 * invoice built from delimited sections, prints the decoded reply, computes a CUFE locally, draws
 * a QR image into a fresh temp folder, asks the service for its CUFE and prints an amount in
 * words. The QR text uses the CUFE from the service's reply, not the one computed locally.
 */
using System;
using System.Globalization;
using System.IO;
using belritro;
using Newtonsoft.Json.Linq;

namespace Ejemplo
{
    /// <summary>
    /// Uses belritro.dll as a host application would: signs in, sends one national invoice, reads
    /// the reply, computes the invoice's CUFE and QR image, asks the service for the CUFE and
    /// writes the total in words. The service's address is the first argument; BELRITRO_URL must
    /// point the library's fixed addresses at the same place.
    /// </summary>
    public static class Ejemplo
    {
        public static void Main(string[] args)
        {
            // TrimEnd('/') lets the base address end with or without a slash before the endpoint
            // paths are appended. With no arguments, args[0] throws IndexOutOfRangeException.
            string url = args[0].TrimEnd('/');
            var p = new Program();
            string obligado = "900123456";
            // The GUID in the folder name gives each run its own directory under the temp path.
            // FullName is the absolute path that the library and the QR step write into.
            string ruta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "belritro-ejemplo-" + Guid.NewGuid().ToString("N"))).FullName;

            string token = p.gettoken(obligado, "Andina#2024");
            Console.WriteLine("token=" + token);

            // Single-object sections are key=value pairs ending in '|'. List sections are records
            // ending in ';'. "N/A" marks a section as left out, and an empty string is not treated
            // as "N/A".
            string respuesta = p.factura_nacionalvp(url + "/api/vp/factura_nacional", token, obligado,
                "id_factura=1001|fecha=2025-06-10|hora=10:15:30|moneda=COP|tipo_factura=1|metodo_de_pago=1|tipo_de_pago=10|identificador_de_pago=2025-06-10|numero_resolucion_facturacion=18764000001234|fecha_vencimiento=2025-06-10|numero_orden=OC-5501|prefijo=SETP|",
                "vendedor:Carlos Ruiz|;observaciones:Entrega en bodega<pyc> turno 2|;",
                "tipo_contribuyente=1|tipo_regimen=49|tipo_identificacion=31|identificacion=800199436|correo_electronico=compras@valle.example|numero_movil=3001234567|nombre_ciudad=Cali|nombre_departamento=Valle del Cauca|nombre_pais=Colombia|departamento=76|zona=760001|ciudad=76001|direccion=Calle 5 # 38-25|pais=CO|",
                "razon_social=Distribuidora del Valle Ltda.|primer_nombre=|segundo_nombre=|apellido=|",
                "numero_linea=1|cantidad=2|unidad_de_cantidad=94|valor_unitario=50000.00|descripcion=Cafe tostado 500 g|valor_total_detalle_con_cargo_descuento=100000.00|valores_unitarios_valor_impuesto_1=9500.00|valores_unitarios_valor_a_pagar=59500.00|impuestos_detalle_codigo_impuesto=1|impuestos_detalle_porcentaje_impuesto=19.00|impuestos_detalle_valor_base_impuesto=100000.00|impuestos_detalle_valor_impuesto=19000.00|valor_total_detalle=100000.00|;",
                "N/A", "N/A", "N/A", "N/A",
                "codigo_impuesto=1|porcentaje_impuesto=19.00|valor_base_calculo_impuesto=100000.00|valor_total_impuesto=19000.00|;",
                "valor_base=100000.00|valor_base_calculo_impuestos=100000.00|valor_base_mas_impuestos=119000.00|valor_total_impuesto_1=19000.00|total_factura=119000.00|valor_total_a_pagar=119000.00|",
                "tipo_ambiente_dian=2|identificador_transmision=TX-20250610-0001|rg_tipo=PDF|notificacion_es_automatico=true|notificacion_correo_obligado=facturacion@andina.example|",
                "O-13|", "N/A", "", "N/A", "N/A", ruta);
            Console.WriteLine(p.desrespfac(respuesta));
            // A reply that is not JSON makes JObject.Parse throw. A reply without "resultado"
            // makes the second indexer throw NullReferenceException.
            string cufe_servicio = (string)JObject.Parse(respuesta)["resultado"]["cufe"];

            // The number, totals and identifiers in this CUFE input repeat the invoice sent above,
            // so the two must be changed together.
            string cufe = p.cufe("1", "NumFac=SETP1001|FecFac=2025-06-10|valor_factura=100000.00|ValImp1=19000.00|ValImp2=0.00|ValImp3=0.00|ValImp=119000.00|NitOFE=900123456|TipAdq=31|NumAdq=800199436|ClTec=fc8eac422eba16e22ffd8c6f94b3f40a6e38162c");
            Console.WriteLine("cufe=" + cufe);

            string imagen = Path.Combine(ruta, "qr_SETP1001.png");
            p.qr("NumFac=SETP1001|FecFac=2025-06-10|NitFac=900123456|DocAdq=800199436|valor_factura=100000.00|ValIva=19000.00|ValOtroIm=0.00|valor_facturaIm=119000.00|CUFE=" + cufe_servicio, imagen, 0);
            Console.WriteLine("qr=" + imagen + " (" + new FileInfo(imagen).Length + " bytes)");

            Console.WriteLine(p.getcufe(url + "/api/getcufe", token, obligado, "1001", "SETP"));
            // The invariant culture reads '.' as the decimal point on any machine, so the value is
            // 119000.00 whatever the local settings are.
            Console.WriteLine(p.montoletra(decimal.Parse("119000.00", CultureInfo.InvariantCulture)));
        }
    }
}
