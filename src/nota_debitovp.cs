/*
 * Debit note counterpart of Nota_Creditovp, where EncabezadoNDvp, Detalle_FacturaNDvp and
 * Valor_Nota_Debitovp replace the credit types, while the invoice, currency, buyer, tax,
 * surcharge, withholding and discount sections use the same classes.
 */
using RestSharp;
using belritro;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Nota_Debitovp
    {
        public EncabezadoNDvp encabezado { get; set; }
        public Informacion_Factura informacion_factura { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Adquirientevp informacion_adquiriente { get; set; }
        public Detalle_FacturaNDvp[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Recargos[] recargos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Nota_Debitovp valor_nota_debito { get; set; }
    }
}
