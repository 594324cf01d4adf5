/*
 * Aggregates a credit note from an EncabezadoNC header, Informacion_Factura, a Cambio_De_Monedavp,
 * an Informacion_Adquirientevp and Valor_Nota_Creditovp totals, plus arrays of lines, taxes,
 * withholdings, surcharges and discounts.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Nota_Creditovp
    {
        public EncabezadoNC encabezado { get; set; }
        public Informacion_Factura informacion_factura { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Adquirientevp informacion_adquiriente { get; set; }
        /// <summary>
        /// Each array is null until assigned; compared with Nota_Credito, this class adds
        /// cambio_de_moneda, retenciones, recargos and descuentos.
        /// </summary>
        public Detalle_FacturaNCvp[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Nota_Creditovp valor_nota_credito { get; set; }
    }
}
