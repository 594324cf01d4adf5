/*
 * Debit note holding an EncabezadoND header, Informacion_Factura and Informacion_Adquiriente
 * sections, Detalle_FacturaND lines, Impuestos and Valor_Nota_Debito totals.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Nota_Debito
    {
        public EncabezadoND encabezado { get; set; }
        public Informacion_Factura informacion_factura { get; set; }
        public Informacion_Adquiriente informacion_adquiriente { get; set; }
        public Detalle_FacturaND[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Valor_Nota_Debito valor_nota_debito { get; set; }
        /// <summary>
        /// Of the note classes here, only this one has a Generalidades section.
        /// </summary>
        public Generalidades generalidades { get; set; }
    }
}
