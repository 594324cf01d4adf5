/*
 * An invoice with a header, a Documento_Referencia, a Cambio_De_Monedavp, a buyer and
 * Detalle_Facturavp lines, plus invoice-level Impuestos, Retencion_Detalle, Recargos and
 * Descuentos arrays before the Valor_Facturavp totals.
 */
namespace belritro
{
    class Facturasvp
    {
        public Encabezadovp encabezado { get; set; }
        public Documento_Referencia documento_referencia { get; set; }
        public Cambio_De_Monedavp cambio_de_moneda { get; set; }
        public Informacion_Adquirientevp informacion_adquiriente { get; set; }
        public Detalle_Facturavp[] detalle_factura { get; set; }
        public Impuestos[] impuestos { get; set; }
        public Retencion_Detalle[] retenciones { get; set; }
        public Recargos[] recargos { get; set; }
        public Descuentos[] descuentos { get; set; }
        public Valor_Facturavp valor_factura { get; set; }
    }
}
