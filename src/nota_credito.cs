/*
 * Credit note built from an EncabezadoNC header, Informacion_Factura, Informacion_Adquiriente,
 * Detalle_FacturaNC lines, Impuestos and Valor_Nota_Credito totals; it has no currency,
 * withholding, surcharge or discount sections.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Nota_Credito
    {
        public EncabezadoNC encabezado { get; set; }
        public Informacion_Factura informacion_factura { get; set; }
        public Informacion_Adquiriente informacion_adquiriente { get; set; }
        public Detalle_FacturaNC[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Valor_Nota_Credito valor_nota_credito { get; set; }
    }
}
